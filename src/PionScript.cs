/*
 * Acts as one pawn of the boss fight. Trigger contact with a player attack, a pawn destroyer or a
 * layer 20 object plays an impact sound and a short death effect. It then hides its parent and
 * hands that parent back to the boss's pawn pool.
 */
using UnityEngine;
public class PionScript : MonoBehaviour
{
    public MarchandageBoss boss;

    [Range(0, 5)]
    public int hisTic;

    public GameObject pawnDeath;
    
    public bool instantFall;
    public Animator anim;
    private void Start()
    {
        if(instantFall == true)
        {
            anim.Play("InstantFall");
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "playerAttack")
        {
            BossTakeDamage();
        }
        else if(other.tag == "pawnDestroyer")
        {
            BossTakeDamage();
        }
        else if(other.gameObject.layer == 20)
        {
            BossTakeDamage();
        }

    }

    private void FixedUpdate()
    {
    }

    private void BossTakeDamage()
    {
        
        Audiomanager.audioManager.PlayImpact();

        // The effect is cloned at the template's own position, not the pawn's, and removed after
        // 0.4 s.
        GameObject deathEffect = Instantiate(pawnDeath, pawnDeath.transform.position, Quaternion.identity);
        deathEffect.SetActive(true);
        Destroy(deathEffect, 0.4f);

        gameObject.transform.parent.gameObject.SetActive(false);

        if (boss != null)
        {
            // SpawnPawns reactivates the parent object, not this one, so the parent is what goes
            // back into the pool.
            boss.Pawns.Add(gameObject.transform.parent.gameObject);
            Audiomanager.audioManager.Play(boss.destructionSon);
        }
    }
}
