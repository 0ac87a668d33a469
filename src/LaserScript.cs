/*
 * Runs a laser that a caller starts and stops through two coroutines. Starter clears "end", raises
 * "start" and turns the hitbox on after 0.4 s. Ender raises "end" and turns the hitbox off at
 * once. While the hitbox is on, layer-16 triggers become SendMessage calls, with no receiver
 * required. Totem-tagged objects get "Hit", and anything else gets "BossTakeDamage" with the
 * argument "laser".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserScript : MonoBehaviour
{
    public Animator anim;
    public bool isLasering;
    public BoxCollider2D hitbox;
    public GameObject laserPivot;
    public GameObject player;
    public List<GameObject> alreadyHitted;
    private bool alreadyHittedBool;
    public List<GameObject> hit;

    private void OnEnable()
    {

    }

    public IEnumerator Ender()
    {
        

        anim.SetBool("end", true);
        hitbox.enabled = false;
        // Nothing runs after this wait, so it only delays a caller that yields on Ender.
        yield return new WaitForSeconds(.7f);
        
    }

    public IEnumerator Starter()
    {
        anim.SetBool("end", false);
        anim.SetBool("start", true);

        yield return new WaitForSeconds(0.4f); // delay pour que le laser ait bien démaré
        hitbox.enabled = true;
        anim.SetBool("start", false);
    }

    private void OnDisable()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Hits count only between the pivot and the player. With the player 4 units from the
        // pivot, a layer-16 collider 5 units away is ignored, and one 3 units away is hit.
        if (collision.gameObject.layer == 16 && Vector2.Distance(collision.transform.position, laserPivot.transform.position) <= Vector2.Distance(player.transform.position, laserPivot.transform.position))
        {
            if(collision.tag == "Enemy")
            {
                collision.gameObject.SendMessage("BossTakeDamage", "laser", SendMessageOptions.DontRequireReceiver);
            }
            else if(collision.tag == "Totem")
            {
                collision.gameObject.SendMessage("Hit", SendMessageOptions.DontRequireReceiver);
            }
            else if (collision.gameObject.layer == 16)
            {
                collision.gameObject.SendMessage("BossTakeDamage", "laser", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void FixedUpdate()
    {
        if (isLasering)
        {
            
        }
    }
}
