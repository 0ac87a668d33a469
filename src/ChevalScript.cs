/*
 * Gives one destructible boss part health that drops on each hit. Hits come from OnTriggerEnter2D
 * with player attacks, or by name through SendMessage from the laser. A non-lethal hit flashes the
 * shared blinker material and forwards damage to the boss. The last hit plays the boss's
 * destruction sound, lowers the boss's part count, spawns the death prefab and destroys the parent
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChevalScript : MonoBehaviour
{
    public int hp;
    public SpriteRenderer renderer;
    public MarchandageBoss boss;
    private Animator anim;
    public Material blinker;
    [Range(1, 2)]
    public int patern;
    private bool invincible;
    public GameObject chevalDeath;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// The Animator lives on the parent, so it is looked up each time the object is enabled.
    /// </summary>
    private void OnEnable() { anim = GetComponentInParent<Animator>();
        anim.SetInteger("patern", patern);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
            hp = 1;
    }
    private void BossTakeDamage()
    {
        Audiomanager.audioManager.PlayImpact();
        // With hp 2, the first hit blinks and drops hp to 1, and the second one destroys the part.
        if (hp > 1)
        {
            StartCoroutine(Blink());
            hp--;
            boss.TakeDamage();
        }
        else
        {
            Audiomanager.audioManager.Play(boss.destructionSon);
            boss.count--;
            Instantiate(chevalDeath, transform.position, Quaternion.identity);
            // A blink cut off by the destroy would leave the shared material lit.
            blinker.SetFloat("_Blink", 0f);
            Destroy(transform.parent.gameObject);
            
        }

    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "playerAttack")
        {
            
            BossTakeDamage();
            
        }
    }
    IEnumerator Blink()
    {

        blinker.SetFloat("_Blink", 1f);
        yield return new WaitForSeconds(0.1f);
        blinker.SetFloat("_Blink", 0f);
    }
}
