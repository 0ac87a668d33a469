/*
 * While an object tagged MeditationObject overlaps this trigger, it moves up to 0.35 units toward
 * target each physics step with gravity off; leaving zeroes its velocity.
 */
using UnityEngine;

public class BlocksObjects : MonoBehaviour
{
    public Transform target;
    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "MeditationObject")
        {
            collision.transform.position = Vector3.MoveTowards(collision.transform.position, target.position, .35f);
            collision.GetComponent<Rigidbody2D>().gravityScale = 0;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "MeditationObject")
        {
            collision.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
    }
}
