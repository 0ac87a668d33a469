/*
 * Drives a boss that fires a projectile every atkCD seconds and slides sideways between three
 * marker points. Update keeps separate timers for firing and for movement. Each player hit lowers
 * bossHP by one, and at 0 HP the player is set to BossDead and the run scene is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SupervisorChainSaw : MonoBehaviour
{
    public bool invincible;
    public GameObject target;
    public int bossHP;
    public float atkCD;
    private float timerATK;
    private float timerMvt;
    public float MovementsCD;
    public GameObject projectile;
    public GameObject Move1;
    public GameObject Move2;
    public GameObject Move3;
    /// <summary>
    /// Index of the marker being approached, cycling 1, 2, 3 and back to 1.
    /// </summary>
    int nextMove = 1;

    private void FixedUpdate()
    {
        
    }

    void Update()
    {
        timerATK+= Time.deltaTime;
        timerMvt += Time.deltaTime;

      if (timerATK >= atkCD)
        {
            // Projectiles spawn at the boss, rotated 180 degrees around z.
            Instantiate(projectile, transform.position,
                Quaternion.Euler(0,0,180));
            timerATK = 0;
        }

      // Between MovementsCD and 1.5 times MovementsCD, the boss eases toward the marker's x by 20
      // percent of the remaining gap each frame, with y and z unchanged. With MovementsCD 2, it
      // moves between 2 and 3 seconds.
      if (timerMvt >= MovementsCD)
      {
          if (nextMove == 1)
              transform.position = new Vector3(Mathf.Lerp(transform.position.x, Move1.transform.position.x, .2f),
                  transform.position.y, transform.position.z);
          if (nextMove == 2)
              transform.position = new Vector3(Mathf.Lerp(transform.position.x, Move2.transform.position.x, .2f),
                  transform.position.y, transform.position.z);
          if (nextMove == 3)
              transform.position = new Vector3(Mathf.Lerp(transform.position.x, Move3.transform.position.x, .2f),
                  transform.position.y, transform.position.z);
      }
      
        
        
        // At 1.5 times MovementsCD, the timer resets and the target advances; nextMove 4 wraps to
        // 1 below.
        if (timerMvt >= (MovementsCD*1.5))
        {
            timerMvt = 0;
            nextMove += 1;
        }

        if (nextMove >= 4)
        {
            nextMove = 1;
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        print("1");
        // A hit counts only while the player is attacking and hasAtk is false; BossTakeDamage sets
        // hasAtk, so one attack removes at most one point.
        if (other.tag == "playerAttack" && target.GetComponent<PlayerController>().isAttacking && !target.GetComponent<PlayerController>().hasAtk)
        {
           BossTakeDamage(); 
        }
    }
    void BossTakeDamage()
    { print("2");
        if (invincible == false)
        {print("3");
            target.GetComponent<PlayerController>().hasAtk = true;
            

            bossHP = bossHP - 1;
            print(bossHP);
            if (bossHP <= 0)
            {
                // At 0 HP, the player is marked BossDead and End immediately loads 0_3_Run.
                target.GetComponent<PlayerController>().bossState = BossState.BossDead;
                End(); 
            }
        }
    }
    
    
    public void End()
    {
        SceneManager.LoadScene("0_3_Run");
    }
}
