/*
 * Runs a tutorial boss fight as a per-frame state machine. When attackNB is 0 and the timer passes
 * one second, Update picks an attack. Each attack runs in two steps: a telegraph method marks
 * nodes, starts an animation and shows a faint zone, and after the charge time a strike method
 * shows the zone, plays a sound and sets attackNB back to 0. The timer runs only after the
 * player's first landed hit sets fightStart to 1. Each hit lowers bossHP and advances the lantern
 * fire's state; at 0 HP the boss is flagged FinishHim for BossEndCinematicManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RennaiTutoBossFight : MonoBehaviour
{
    /// <summary>
    /// Material whose _Blink value is set to 1 for 0.1 seconds on each hit.
    /// </summary>
    [SerializeField] public Material blinker;
    public List<AvailableNodes> allNodes;
    public BossEndCinematicManager bossEndManager;

    [Header("Fire")] public LanternFireManager fireManager;
    public Gerbe gerbe;

    [Header("Quelques variables Générales")]
        
    public int attackNB;
    public bool invincible;
    public float bossHP;
    public GameObject target;

    [Header("Attack 1")]
    public float attack1Rythm;
    public float attack1Charge;
    public GameObject attack1Zone;
    public GameObject Trig1;

    [Header("Attack 2")]
    public float attack2Rythm;
    public float attack2Charge;
    public GameObject attack2Zone;
    public GameObject attack2Pivot;

    [Header("Attack 3")]
    
    public float attack3Rythm;
    public float attack3Charge;
    public GameObject attack3Zone;
    public GameObject attack3Pivot;
    public GameObject target1;
    public GameObject target2;
    
    public GameObject Trig3;
    public GameObject Trig4;
    public Animator bossAnimator;

     [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip musicAfterBoss;
    public AudioClip hit;
    public AudioClip firstAttak;
    public AudioClip secondtAttak;
    public AudioClip thirdAttak;

    /// <summary>
    /// True between a telegraph and its strike; it decides which of the two timer thresholds Update
    /// checks.
    /// </summary>
    private bool tgOn = false;
    /// <summary>
    /// Seconds counted while the fight runs; every telegraph and strike resets it, so each
    /// threshold is measured from the previous step.
    /// </summary>
    private float timer = 0;
    /// <summary>
    /// Holds 0 at start, 0.5 after the player first dashes, 0.9 after attacking from 0.5, and 1
    /// once a hit lands; only 1 lets the attack timer run.
    /// </summary>
    private float fightStart = 0f;
    private Color zoneColor;
    /// <summary>
    /// Makes the default pick alternate between attack 3 and attack 2.
    /// </summary>
    private int attackCount = 0;
    private bool onceOnly = true;


    

    /// <summary>
    /// Makes all three zones transparent red and hides them before any attack runs.
    /// </summary>
    private void Awake()
    {
        Color alpha = Color.red;
        alpha.a = 0;
        attack2Zone.GetComponent<SpriteRenderer>().color = alpha;
        attack2Zone.SetActive(false);
        attack1Zone.SetActive(false);
        attack1Zone.GetComponent<SpriteRenderer>().color = alpha;
        attack3Zone.GetComponent<SpriteRenderer>().color = alpha;
        attack3Zone.SetActive(false);
    }

    void Start()
    {
        // bossHP is rounded to set the number of fire states, which BossTakeDamage indexes as HP
        // falls.
        fireManager.InitializeBossStates(Mathf.RoundToInt(bossHP));
        fireManager.StartBossFight();
    
    }
    
    public GameObject player;
    public GameObject fxCoup;
    

    void Update()
    {
        // mort is set further down, so this check fires from the frame after HP reaches 0, once
        // the player's clicked node is the first lantern node.
        if (player.GetComponent<PlayerController>().clickedNode == player.GetComponent<PlayerController>().lanternNode[0] && mort)
        {
            End();
        }
        
        if (bossHP <= 0)
        {
            mort = true;
        }

        if (fightStart==0 && player.GetComponent<PlayerController>().isDashing)
        {
            fightStart = 0.5f;
        }

        // The exact float comparisons hold because fightStart only ever takes these assigned
        // constants.
        if (fightStart == 0.5f && player.GetComponent<PlayerController>().isAttacking)
        {
            fightStart = 0.9f;   
        }

        if (fightStart == 1 && target.GetComponent<PlayerController>().bossState !=  BossState.BossDead && GameManager.gameState == GameState.playing)
        {
            timer += Time.deltaTime;
        }
        
        if (attackNB == 0 && !mort)
        {
            // AtkReset is started on each frame the boss is idle, and each run clears telegraphs
            // and zones after 0.2 seconds.
            StartCoroutine("AtkReset");
            if (timer >= 1f)
            {
                timer = 0;
                
                
                
                // Attack 1 is chosen if the player's clicked node is Trig1. Otherwise, attack 3 is
                // chosen while attackCount is 0 or less, else attack 2 with the count reset. Away
                // from Trig1, the picks run 3, 2, 3, 2.
                if(target.GetComponent<PlayerController>().clickedNode == Trig1)
                {
                    attackNB = 1;
                    attackCount++;
                    
                }
                else if (attackCount <= 0)
                {
                    attackNB = 3;
                    attackCount++;
                    
                }
                else 
                {
                    attackCount = 0;
                    attackNB = 2;
                    
                }

                
                
            }
        }

        if (attackNB == 1 && !mort)
        {
            // Each attack waits its Rythm time for the telegraph, then its Charge time, counted
            // from the telegraph's timer reset, for the strike.
            if (timer >= attack1Rythm && !tgOn &&!mort)
            {
                Attack1TG();
            }
            if (timer >= attack1Charge && tgOn && !mort)
            {
                Attack1();
                
            }
           
        }
        
      if (attackNB == 2 && !mort)
      {
          if (timer >= attack2Rythm && !tgOn &&!mort)
          {
              Attack2TG();
          }
          if (timer >= attack2Charge && tgOn && !mort)
          {
              Attack2();
          }
      }
          
      if (attackNB == 3 && !mort)
      {
          if (timer >= attack3Rythm && !tgOn &&!mort)
          {
              Attack3TG();
          }

          if (timer >= attack3Charge && tgOn && !mort)
          {
              Attack3();
          }
      }
         
    }

    void Attack1TG()
    {
        // Attack 1 marks nodes 1 and 2; allNodes needs at least four entries because the other
        // attacks and AtkReset use indices 0 to 3.
        allNodes[1].telegraph = true;
        allNodes[2].telegraph = true;
        bossAnimator.ResetTrigger("Idle");
        bossAnimator.SetTrigger("AtkBoomerang");
                        
        // zoneColor is never given RGB here, so only its alpha changes between the warning (0.3)
        // and the strike (0).
        zoneColor.a = 0.3f;
        attack1Zone.GetComponent<SpriteRenderer>().color = zoneColor;
        timer = 0;
        tgOn = true;
    }
    
    void Attack1()
        {

          audioSource.clip = firstAttak;
          audioSource.Play();

            bossAnimator.ResetTrigger("Idle");
            bossAnimator.SetTrigger("LanceAtk");

        zoneColor.a = 0f;
        attack1Zone.GetComponent<SpriteRenderer>().color = zoneColor;
        // The zone is activated while fully transparent; AtkReset deactivates it 0.2 seconds after
        // the boss returns to attackNB 0.
        attack1Zone.SetActive(true);

        
        timer = 0;
        tgOn = false;
        onceOnly = true;
        attackNB = 0;

    }
    
    void Attack2TG()
    {
        
        // Attack 2 marks nodes 0, 1 and 3.
        allNodes[1].telegraph = true;
        allNodes[0].telegraph = true;
        allNodes[3].telegraph = true;
        
        
        
        bossAnimator.ResetTrigger("Idle");
        bossAnimator.SetTrigger("AtkZone");

      
        zoneColor.a = 0.3f;
        attack2Zone.GetComponent<SpriteRenderer>().color = zoneColor;
        timer = 0;
        tgOn = true;
    }
    
    void Attack2()
    {
        
            audioSource.clip = secondtAttak;
            audioSource.Play();
            StartCoroutine(Camera.main.GetComponent<RunCameraShake>().CameraShake(0.15f,0.2f,1f));
            bossAnimator.ResetTrigger("Idle");
            bossAnimator.SetTrigger("LanceAtk");


            zoneColor.a = 0f;
            attack2Zone.GetComponent<SpriteRenderer>().color = zoneColor;
            attack2Zone.SetActive(true);
                    
            timer = 0;
            tgOn = false;
            onceOnly = true;
            attackNB = 0;

    }
    


    void Attack3TG()
    {
        
        

        bossAnimator.ResetTrigger("Idle");
        zoneColor.a = 0.3f;
        attack3Zone.GetComponent<SpriteRenderer>().color = zoneColor;
        timer = 0;
        tgOn = true;
        // Int Random.Range excludes its upper bound, so rndAttack is 1 or 2; it is used only when
        // the player is on neither Trig3 nor Trig4.
        int rndAttack = Random.Range(1, 3);

        // On Trig3, the pivot aims at target2 with Blend 1 and marks nodes 0 and 3; on Trig4, it
        // aims at target1 with Blend 0 and marks nodes 0 and 1. The random branch picks one of the
        // same two setups.
        if (target.GetComponent<PlayerController>().clickedNode == Trig3)
        {
            allNodes[0].telegraph = true;
            allNodes[3].telegraph = true;    
            // Assigning transform.right rotates the pivot so its x axis points from the pivot
            // toward the target.
            attack3Pivot.transform.right = target2.transform.position - attack3Pivot.transform.position;
            bossAnimator.SetFloat("Blend",1);
            
        }
        else if (target.GetComponent<PlayerController>().clickedNode == Trig4)
        {
            allNodes[0].telegraph = true;
            allNodes[1].telegraph = true;
            attack3Pivot.transform.right = target1.transform.position - attack3Pivot.transform.position;
            bossAnimator.SetFloat("Blend",0);


        }
        
        else if (rndAttack == 1)
        {
            allNodes[0].telegraph = true;
            allNodes[1].telegraph = true;
            attack3Pivot.transform.right = target1.transform.position - attack3Pivot.transform.position;
            bossAnimator.SetFloat("Blend",0);


        }
        else
        {
            allNodes[0].telegraph = true;
            allNodes[3].telegraph = true;
            attack3Pivot.transform.right = target2.transform.position - attack3Pivot.transform.position;
            bossAnimator.SetFloat("Blend",1);

        }
        bossAnimator.SetTrigger("AtkSimple");
        
    
    }

    void Attack3()
    {
        
        
        
        audioSource.clip = thirdAttak;
        audioSource.Play();
        StartCoroutine(Camera.main.GetComponent<RunCameraShake>().CameraShake(0.15f,0.2f,1f));
        bossAnimator.ResetTrigger("Idle");
        bossAnimator.SetTrigger("LanceAtk");

        zoneColor.a = 0f;
        attack3Zone.GetComponent<SpriteRenderer>().color = zoneColor;
        attack3Zone.SetActive(true);
        timer = 0;
        tgOn = false;
        onceOnly = true;
        attackNB = 0;

    }
    
    private void OnTriggerStay2D(Collider2D other)
    {
        // A hit counts while an attack collider overlaps the boss, the player is attacking and
        // hasAtk is false; BossTakeDamage sets hasAtk, so one attack deals at most one point until
        // hasAtk is false again.
        if (other.tag == "playerAttack" && target.GetComponent<PlayerController>().isAttacking && !target.GetComponent<PlayerController>().hasAtk)
          {
             BossTakeDamage();
          } 
    }
    void BossTakeDamage()
    { 
        if (invincible == false)
        {
            // The first landed hit sets fightStart to 1, which lets Update run the attack timer.
            if (fightStart != 1)
            {
                fightStart = 1; 
            }
            target.GetComponent<PlayerController>().hasAtk = true;
            StartCoroutine(Blink());
     
            audioSource.clip = hit;
            audioSource.Play();
            StartCoroutine(Camera.main.GetComponent<RunCameraShake>().CameraShake(0.15f,0.2f,1f));


            bossHP = bossHP - 1;
            print(bossHP);
            // At 0 HP, all zones are hidden, both the player and BossEndCinematicManager switch to
            // FinishHim, the music changes and the fire goes out.
            if (bossHP <= 0)
            {
                attack3Zone.SetActive(false);
                attack2Zone.SetActive(false);
                attack1Zone.SetActive(false);
                target.GetComponent<PlayerController>().bossState = BossState.FinishHim;
                bossEndManager.bossState = BossState.FinishHim;
                Audiomanager. audioManager.ChangeMusic(musicAfterBoss);
               fireManager.Extinguish();
            }
            else
            {
                // The state index is statesCount minus the remaining HP. For example, with
                // statesCount 5, HP falling from 5 to 4 selects state 1, and HP 1 selects state 4.
                fireManager.ChangeState(fireManager.states[fireManager.statesCount - Mathf.RoundToInt(bossHP)]);
                gerbe.Burst();

            }
        }
        
        
    }

    IEnumerator Blink()
    {
        blinker.SetFloat("_Blink", 1);
        yield return new WaitForSeconds(0.1f);
        blinker.SetFloat("_Blink", 0);
    }

    

    /// <summary>
    /// Set once bossHP is 0 or less; it stops attack selection and every attack step in Update.
    /// </summary>
    public bool mort;

    public void End()
    {
       StartCoroutine("Ender");
    }
    
    
    
    IEnumerator Ender()
    {
        yield return new WaitForSeconds(1f);
        print("ending");
    }
    
    /// <summary>
    /// After 0.2 seconds, clears the telegraph on nodes 0 to 3 and hides all zones. After another
    /// 0.2 seconds, it returns the animator to Idle unless the boss has no HP left.
    /// </summary>
    IEnumerator AtkReset()
    {
        yield return new WaitForSeconds(.2f);
            
            allNodes[0].telegraph = false;
            allNodes[1].telegraph = false;
            allNodes[2].telegraph = false;
            allNodes[3].telegraph = false;
            
            zoneColor.a = 0f;
            
            attack2Zone.GetComponent<SpriteRenderer>().color = zoneColor;
            attack2Zone.SetActive(false);
            attack1Zone.SetActive(false);

            attack1Zone.GetComponent<SpriteRenderer>().color = zoneColor;
            
            attack3Zone.GetComponent<SpriteRenderer>().color = zoneColor;
            
            attack3Zone.SetActive(false);

            yield return new WaitForSeconds(.2f);
        if (bossHP > 0)
        {
            bossAnimator.SetTrigger("Idle");
        }
    }
    
}
