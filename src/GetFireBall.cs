/*
 * Tracks whether a fireball is stored, refilling it CD seconds after it is used.
 */
using UnityEngine;

public class GetFireBall : MonoBehaviour
{

    public GameObject target;
    public float CD;
    float timer;
    public bool isStoringFireBall = true;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The timer runs only while empty; on reaching CD it resets and the fireball is stored
        // again, so with CD 2 it returns 2 s later.
        if(!isStoringFireBall)
        {
            timer += Time.deltaTime;
        }

        if(timer >= CD)
        {
            timer = 0;
            isStoringFireBall = true;
        }

    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "playerAttack" && target.GetComponent<PlayerController>().isAttacking && !target.GetComponent<PlayerController>().hasAtk && isStoringFireBall)
        {
            
        }
    }

}
