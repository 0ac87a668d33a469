/*
 * Drags a player caught by this fist back to a starting point and shakes the camera when the
 * player is close. A Player-tagged trigger contact sets a flag that FixedUpdate reads each physics
 * step. While the flag is set, FixedUpdate turns the wall collider off and moves the player's
 * transform until it is within 0.1 of the start, then turns the collider back on. The shook flag
 * allows one shake each time the fist's collider is enabled with the player in range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FistBehavior : MonoBehaviour
{
    public Transform startingPoint;
    public Rigidbody2D playerRb;
    public Collider2D wallCollider;
    public Collider2D thisCollider;
    public RunCameraShake shake;
    public Animator anim;

    public float delay;
    bool crushedPlayer;
    public float playerSpeed;
    public float minDistance;
    public float distanceMultiplier;
    public float shakeForce;
    public float distanceWithPlayer;
    public float maxShake;
    public float shakeDuration;

    bool shook;
   

    // Start is called before the first frame update
    void Start()
    {
        shake = FindObjectOfType<RunCameraShake>();
        // A delay of zero or less leaves the animator running from the first frame.
        if (delay > 0)
        {
            StartCoroutine("AnimDelay");
        }
    }

    IEnumerator AnimDelay()
    {
        anim.speed = 0;
        yield return new WaitForSeconds(delay);
        anim.speed = 1;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            print("Crushed !");
            crushedPlayer = true;
        }
    }

    void FixedUpdate()
    {
        if (crushedPlayer)
        {
            if (wallCollider.isActiveAndEnabled)
            {
                wallCollider.enabled = false;
            }
            // playerSpeed is a distance per physics step, not per second, because MoveTowards gets
            // no deltaTime here.
            playerRb.transform.position = Vector3.MoveTowards(playerRb.transform.position, startingPoint.position, playerSpeed);
            if (Vector3.Distance(playerRb.transform.position, startingPoint.position) < 0.1f)
            {
                crushedPlayer = false;
                wallCollider.enabled = true;
            }
        }

        distanceWithPlayer = Vector2.Distance(transform.position, playerRb.transform.position);
        if (distanceWithPlayer < minDistance)
        {
            if (thisCollider.enabled)
            {
                print("Collider enabled");
                if (!shook)
                {
                    print("Shaking");
                    // The shake grows as the player gets nearer: maxShake 0.5, distance 2 and
                    // multiplier 0.2 give 0.5 - 0.4 = 0.1, and any negative result is clamped to
                    // 0.
                    shakeForce = maxShake - (distanceWithPlayer * distanceMultiplier);
                    if(shakeForce<0)
                    {
                        shakeForce = 0;
                    }
                    shake.Shake(shakeDuration, shakeForce, 1);
                    shook = true;
                }
            }
            else
            {
                shook = false;
            }
            
        }
        else
        {
            if (shook)
            {
                shook = false;
            }
        }
    }
}
