using UnityEngine;

public class Nuages : MonoBehaviour
{

    public Transform startPoint;
    public Transform endPoint;

    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        // Varies speed by up to ±0.003 so the clouds do not move in step.
        speed += Random.Range(-0.003f, 0.003f);
    }

    // Update is called once per frame
    void Update()
    {

        // Speed is a distance per frame, not scaled by time, so drift varies with frame rate.
        transform.position = Vector3.MoveTowards(transform.position, endPoint.position, speed);

        // MoveTowards lands exactly on the target, so this equality check will match and wrap the
        // cloud to startPoint.
        if(transform.position == endPoint.position)
        {
            transform.position = startPoint.position;
        }
        
    }
}
