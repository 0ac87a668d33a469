/*
 * Drives a minion that aims a laser, kills the player if the beam reaches them, and forwards its
 * damage to the MarchandageBoss. While isLasering is set, Update turns the laser and its mask
 * toward this object each frame; otherwise both are hidden. Hits count only once invincible is
 * cleared: each hit above the last one blinks and damages the boss, and the final hit sets the
 * boss to 1 HP and destroys the minion together with its laser objects.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class DameScript : MonoBehaviour {

    public MarchandageBoss boss;

    public GameObject laser;
    public GameObject laserMask;
    public GameObject player;

    public bool isLasering;

    public int hp;

    public SpriteRenderer renderer;

    Animator anim;

    public BoxCollider2D col;

    public Material blinker;

    public GameObject DameDeath;

    public bool invincible = true;
    // Use this for initialization
    void Start ()
    {
        anim = laser.GetComponentInChildren<Animator>();
        // Each difficulty level adds one hit: base 3 at difficulty 1 takes four hits, three of
        // them damaging the boss.
        hp += Difficulty.difficulty;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            // Pressing M sets hp to 1, so the next landed hit takes the destroy branch.
            hp = 1;
        }

        if (isLasering)
        {
            Quaternion rotation = Quaternion.LookRotation(transform.position - laser.transform.position, Vector3.forward);

            // Zeroing x and y keeps only the z and w parts, so the laser turns about the Z axis
            // only.
            rotation.x = 0;
            rotation.y = 0;

            laser.transform.rotation = rotation;
            laserMask.transform.rotation = rotation;
            laserMask.transform.position = transform.position;
        }
        else
        {
            laser.SetActive(false);
            laserMask.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "playerAttack")
        {
            BossTakeDamage();
        }
    }

    public void LaserTouched()
    {
        // The beam reaches only as far as this object, so with the minion 5 units from the laser
        // origin a player 6 units away is ignored.
        if(Vector2.Distance(player.transform.position, laser.transform.position) <= Vector2.Distance(transform.position, laser.transform.position))
        {
            player.SendMessage("Die");
        }
    }

    IEnumerator Laser(float time)
    {
        col.enabled = false;
        
        isLasering = true;
        laserMask.SetActive(true);
        laser.SetActive(true);
        anim.SetBool("end", false);
        anim.SetBool("start", true);
        yield return new WaitForSeconds(1);
        // The collider stays off for the first second of the start animation, so the warning beam
        // cannot damage.
        col.enabled = true;
        yield return new WaitForSeconds(time -0.6f);
        anim.SetBool("end", true);
        anim.SetBool("start", false);
        // Total run is time + 0.7 s: with time 2 the collider is live for 1.4 s; Update hides the
        // objects once isLasering drops.
        yield return new WaitForSeconds(0.3f);
        col.enabled = false;
        isLasering = false;
    }

    void BossTakeDamage()
    {
        if (!invincible)
        {
            if (hp > 1)
            {
                Audiomanager.audioManager.PlayImpact();
                StartCoroutine(Blink());

                hp -= 1;
            
                boss.TakeDamage();
            }
            else
            {
                // The final hit does not call TakeDamage; it sets the boss straight to 1 HP.
                boss.bossHP = 1;
                Audiomanager.audioManager.Play(boss.destructionSon);
                Instantiate(DameDeath, transform.position, Quaternion.identity);
                // A blink cut off by the destroy would leave the shared material lit.
                blinker.SetFloat("_Blink", 0);
                Destroy(gameObject);
                Destroy(laser);
                Destroy(laserMask);
            }
        }
    }

    IEnumerator Blink()
    {
        blinker.SetFloat("_Blink", 1);
        yield return new WaitForSeconds(0.1f);
        blinker.SetFloat("_Blink", 0);
    }
}
