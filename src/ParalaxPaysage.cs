using UnityEngine;

public class ParalaxPaysage : MonoBehaviour
{
    Vector3 originalPos;
    public Transform referencePoint;
    public Transform cameraPos;
    public float intensity = 0.2f;

    // Start is called before the first frame update
    void Start()
    {
        originalPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // z offset is always 0. With intensity 0.2, a camera 10 units right of the reference point
        // shifts this 2 units right.
        transform.position = originalPos + new Vector3(cameraPos.position.x - referencePoint.position.x, cameraPos.position.y - referencePoint.position.y) * intensity;
    }
}
