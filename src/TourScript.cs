/*
 * Gives a boss part health that counts down on player-attack triggers or SendMessage calls. The
 * Animator sits on this same object and gets the pattern number on each enable. A non-lethal hit
 * flashes the shared blinker material and reports damage to the boss. The last hit plays the
 * destruction sound, spawns the death prefab, lowers the boss's part count and destroys only this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TourScript : MonoBehaviour
{
    public MarchandageBoss boss;
    private Animator anim;
    [Range(1, 2)]
    public int patern;
    public int hp;
    public SpriteRenderer renderer;
    public Material blinker;
    public GameObject tourDeath;
    // Start is called before the first frame update
    void Start()
    {
        renderer = GetComponentInChildren<SpriteRenderer>();
    }

    private void OnEnable()
    {
        anim = GetComponent<Animator>();
        anim.SetInteger("patern", patern);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "playerAttack")
        {
            BossTakeDamage();
        }
    }
    private void BossTakeDamage()
    {
        Audiomanager.audioManager.PlayImpact();
            // With hp 3, two hits blink and damage the boss, and the third, at hp 1, destroys the
            // part.
            if (hp > 1)
            {
                StartCoroutine(Blink());
                hp--;
            boss.TakeDamage();
            }
            else
            {
            Audiomanager.audioManager.Play(boss.destructionSon);
            Instantiate(tourDeath, transform.position, Quaternion.identity);
            boss.count--;
                // A blink cut off by the destroy would leave the shared material lit.
                blinker.SetFloat("_Blink", 0f);
                Destroy(this.gameObject);
                
            }
        
    }
    /// <summary>
    /// The material is shared, so the flash shows on every renderer that uses it.
    /// </summary>
    IEnumerator Blink()
    {

        blinker.SetFloat("_Blink", 1f);
        yield return new WaitForSeconds(0.1f);
        blinker.SetFloat("_Blink", 0f);
    }
}
