/*
 * Drives one fragment of the boss: it drifts toward the boss body and becomes vulnerable for a
 * random window when BossTakeDamage is called. If a player attack touches it while vulnerable, it
 * dies and reports a hit to the body's DepressionFocusPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DepressionBossFragment : MonoBehaviour
{

    [Header("Movement")]
    public GameObject bossFather;
    public float moveSpeed;

    [Header("Death")]
    public float coolDown;
    public GameObject repulsionZone;
    public GameObject particleDeath;
    public float repulsionScale;
    public SoundPlayerBossPart hitSoundComp;

    public SpriteRenderer spriteRenderer;
    public SpriteRenderer SpriteRenderer { get => spriteRenderer; set => spriteRenderer = value; }

    public Rigidbody2D body;
    public Rigidbody2D Body { get => body; set => body = value; }

    public GameObject player;
    public GameObject Player { get => player; set => player = value; }

    public Animator anim;
    public Animator Anim { get => anim; set => anim = value; }

    private IEnumerator shield;
    public bool hitByLaser;
    public float volume;

    // Start is called before the first frame update
    void Start()
    {
        shield = CoolDownShield();
        // Integer Random.Range excludes 14, so the animator gets a value from 1 to 13.
        Anim.SetInteger("Random", Random.Range(1, 14));

        moveSpeed += 0.01f * Difficulty.difficulty;

        StartCoroutine(StartBoss());
    }

    void FixedUpdate()
    {
        // MoveTowards moves at most moveSpeed per physics step, not per second.
        Vector3 newPos = Vector3.MoveTowards(transform.position, bossFather.transform.position, moveSpeed);
        Vector2 newPos2 = new Vector2(newPos.x, newPos.y);

        Body.MovePosition(newPos2);
    }

    private void OnTriggerStay2D(Collider2D other)
    {

        if (other.tag == "playerAttack" && hitByLaser)
        {
            print("a");
            deathFragment();
        }
    }

    /// <summary>
    /// Restarting the cooldown makes each new hit extend vulnerability from now rather than from
    /// the earlier timer.
    /// </summary>
    void BossTakeDamage()
    {
        hitByLaser = true;
        StopCoroutine(shield);
        shield = CoolDownShield();
        StartCoroutine(shield);
        Anim.SetBool("Vulnerable", true);

        hitSoundComp.PlayHitSound();
        

    }

    public IEnumerator CoolDownShield()
    {
        // The window is coolDown ± 1 s, minus 2 s per difficulty level: coolDown 3 gives 2–4 s at
        // difficulty 0 and 0–2 s at difficulty 1.
        yield return new WaitForSeconds(Random.Range(coolDown - 1f - Difficulty.difficulty*2, coolDown + 1f - Difficulty.difficulty*2));

        hitByLaser = false;
        Anim.SetBool("Vulnerable", false);
    }

    public void deathFragment()
    {

        // Destroy takes effect at the end of the frame, so the calls below still run.
        Destroy(this.gameObject);

        bossFather.GetComponent<DepressionFocusPlayer>().TakeDamage();

        GameObject repulse = Instantiate(repulsionZone, transform.position, Quaternion.identity);

        GameObject particles = Instantiate(particleDeath, transform.position, Quaternion.identity);
        repulse.transform.localScale = Vector3.one * repulsionScale;

        // The repulsion zone lasts 0.15 s and the particles 0.5 s.
        Destroy(repulse, 0.15f);
        Destroy(particles, 0.5f);
        
    }

    /// <summary>
    /// Holds the fragment still for 2 s after spawning, then restores the difficulty-adjusted
    /// speed.
    /// </summary>
    IEnumerator StartBoss()
    {

        float _tempMoveSpeed = moveSpeed;

        moveSpeed = 0;

        yield return new WaitForSeconds(2f);

        moveSpeed = _tempMoveSpeed;

    }

}
