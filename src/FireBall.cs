/*
 * Fires a projectile that plays a sound on spawn, flies along its local up axis and, on its first
 * qualifying trigger, delivers a hit by message and explodes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireBall : MonoBehaviour
{
    public GameObject explosion;
    public float movementSpeed;
    public AudioClip fireballSound;
    public float volume;
    bool hasHit;

    // Start is called before the first frame update
    void Start()
    {
        Audiomanager.audioManager.Play(fireballSound,volume);
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by deltaTime, so movementSpeed is in units per second.
        transform.position += transform.up * Time.deltaTime * movementSpeed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Fireballs tagged Attack ignore every hit, and a fireball hits once.
        if (transform.tag != "Attack" && !hasHit)
        {
            // Objects tagged Enemy or on layer 16 receive BossTakeDamage with the argument
            // "fireball", and Totem objects receive Hit; no receiver is required.
            if (collision.tag == "Enemy")
            {
                collision.gameObject.SendMessage("BossTakeDamage", "fireball", SendMessageOptions.DontRequireReceiver);
                StartCoroutine(DestroyFireball());
            }

            else if (collision.tag == "Totem")
            {
                collision.gameObject.SendMessage("Hit", SendMessageOptions.DontRequireReceiver);
                StartCoroutine(DestroyFireball());
            }

            else if (collision.gameObject.layer == 16)
            {
                collision.gameObject.SendMessage("BossTakeDamage", "fireball", SendMessageOptions.DontRequireReceiver);
                StartCoroutine(DestroyFireball());
            }
        }
    }

    /// <summary>
    /// Sets hasHit at once so further triggers are ignored, waits for the frame's end, then
    /// destroys the fireball and leaves an explosion that lasts 1.2 s.
    /// </summary>
    IEnumerator DestroyFireball()
    {
        hasHit = true;
        yield return new WaitForEndOfFrame();

        GameObject expl = Instantiate(explosion, this.transform.position, Quaternion.identity);
        Destroy(this.gameObject);
        Destroy(expl, 1.2f);

    }
}
