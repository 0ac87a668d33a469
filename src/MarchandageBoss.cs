/*
 * Runs a boss fight made of three pawn waves followed by a final phase. Start launches separate
 * coroutines: a self-restarting pawn spawner keyed to the player's clicked node, a repeating dash,
 * a half-second tick clock and the first wave. Update advances phase each time count reaches zero,
 * activating the next wave and finally stopping the spawner and releasing the Dame. TakeDamage
 * steps the lantern fire through its states until bossHP reaches zero, which ends the fight. The
 * spawn and dash fields hold the latest coroutine instance so that instance can be stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarchandageBoss : MonoBehaviour
{

    //======== Damage =========//
    public Animator anim;
    public AudioClip destructionSon;
    /// <summary>
    /// Its starting value is passed to the fire manager in Start, and TakeDamage counts it down to
    /// zero.
    /// </summary>
    public int bossHP;
    public AudioClip musicBoss;

    [Header("End")]
    public BossEndCinematicManager bossEndManager;
    public AudioClip musicAfterBoss;

    [Header("Fire")]
    public LanternFireManager fireManager;
    public Gerbe gerbe;


    //=========== Dash ==========//
    public List<AvailableNodes> allNodes;
    public Animator animDame;
    private IEnumerator dash;


    //========= Pawns ==========//
    public GameObject fireball;
    public GameObject player;
    private PlayerController playerControl;
    /// <summary>
    /// True for a single physics step every half second, as set by Clock.
    /// </summary>
    public bool clock;
    [Range(0, 3)]
    public int ticNumber;
    public List<GameObject> wave1;
    public List<GameObject> wave2;
    public List<GameObject> wave3;
    private GameObject lol;
    /// <summary>
    /// Pawns still to clear before Update moves to the next phase; Update resets it to the size of
    /// the next wave.
    /// </summary>
    public int count = 1;
    [Range(0, 3)]
    public int phase;

    //========= Place ==========//
    private Vector3 initialPlace;
    public Transform dashSpot;

    //========= Spawn ==========//
    private IEnumerator spawn;
    /// <summary>
    /// Pool of inactive pawns that SpawnPawns draws from; PionScript puts a pawn back when it is
    /// destroyed.
    /// </summary>
    public List<GameObject> Pawns;



    void Start()
    {
        playerControl = player.GetComponent<PlayerController>();
        initialPlace = transform.position;

        spawn = SpawnPawns();
        StartCoroutine(spawn);

        dash = Dash();
        StartCoroutine(dash);

        StartCoroutine(Clock());

        StartCoroutine(SpawnWave1());

        // The fire manager gets the starting health before the fight begins so that TakeDamage can
        // map the remaining health to a fire state.
        fireManager.InitializeBossStates(bossHP);
        fireManager.StartBossFight();
    }
 
    void Update()
    {
        // The checks run one after another in the same frame, but each sets count to a nonzero
        // value first, so only one phase advances per frame unless the next wave list is empty.
        if(count == 0 && phase == 0)
        {
            count = wave2.Count;
            phase++;
            StartCoroutine(SpawnWave2());
        }
        if (count == 0 && phase == 1)
        {
            count = wave3.Count;
            phase++;
            StartCoroutine(SpawnWave3());
        }
        if (count == 0 && phase == 2)
        {
            // This stops the latest SpawnPawns instance, which is why SpawnPawns stores each new
            // instance in this field.
            StopCoroutine(spawn);

            count = 1;
            animDame.SetTrigger("go");
            animDame.gameObject.GetComponent<DameScript>().invincible = false;

            phase++;
        }

        if (count == 0 && phase == 3)
        {
            // A bossHP of 1 or less is the condition OnTriggerEnter2D requires before a player
            // attack calls TakeDamage. Setting phase to 42 keeps this branch from repeating.
            bossHP = 1;
            phase = 42;
        }
            
    }

    public void TakeDamage()
    {
        bossHP--;

        if (bossHP >= 1)
        {
            // The index grows as health falls. With statesCount 5, bossHP dropping from 5 to 4
            // applies states[1], and bossHP 1 applies states[4].
            fireManager.ChangeState(fireManager.states[fireManager.statesCount - bossHP]);
            gerbe.Burst();
        }

        // This is reached only by a hit at 1. Later hits make bossHP negative and skip both
        // branches.
        if (bossHP == 0)
        {
            Audiomanager.audioManager.Play(destructionSon);

            anim.Play("KingDeath");
            fireManager.Extinguish();

            player.GetComponent<PlayerController>().bossState = BossState.FinishHim;
            bossEndManager.bossState = BossState.FinishHim;

            Audiomanager.audioManager.ChangeMusic(musicAfterBoss);

            fireManager.ExtinguishBack();
        }

    }
 
    private void FixedUpdate()
    {
        // Pressing M applies a hit directly, bypassing the health check in OnTriggerEnter2D.
        if (Input.GetKeyDown(KeyCode.M))
        {
            TakeDamage();
        }
    }
    
    IEnumerator SpawnWave1()
    {
        for (int i = 0; i < wave1.Count; i++)
        {
            wave1[i].SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
    }
    IEnumerator SpawnWave2()
    {
        for (int i = 0; i < wave2.Count; i++)
        {
            wave2[i].SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
    }
    IEnumerator SpawnWave3()
    {
        for (int i = 0; i < wave3.Count; i++)
        {
            wave3[i].SetActive(true);
            yield return new WaitForSeconds(0.7f);
        }
    }
    IEnumerator Clock()
    {
        // Loops by starting a new copy of itself. Every 0.5 s, clock is raised for one physics
        // step and ticNumber steps through 0 to 5, wrapping from 5 back to 0.
        yield return new WaitForSeconds(0.5f);
        clock = true;

        yield return new WaitForFixedUpdate();
        clock = false;

        ticNumber++;
        if (ticNumber > 5)
        {
            ticNumber = 0;
        }

        StartCoroutine(Clock());
    }

    private void OnDrawGizmosSelected() {
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "playerAttack" && bossHP <= 1)
        {
            TakeDamage();
        }
        else if (collision.gameObject.layer == 14)
        {
            Destroy(collision.gameObject);
        }  
    }

    IEnumerator SpawnPawns()
    {
        // The delay shrinks with difficulty: at difficulty 2 it is 3 - 0.8 = 2.2 s.
        yield return new WaitForSeconds(3 - 0.4f * Difficulty.difficulty);
        for (int i = 0; i < playerControl.allNodes.Count; i++)
        {
            if(playerControl.clickedNode == playerControl.allNodes[i])
            {
                // Integer Random.Range excludes the upper bound, so im is a valid index whenever
                // Pawns is not empty.
                int im = Random.Range(0, Pawns.Count);
                print(i);
                print(im);

                // No pawn appears when the random pick equals the clicked node's index, or when none
                // is left. A spawned pawn leaves the list, so it cannot be picked again until
                // PionScript re-adds it.
                if (i != im && Pawns.Count > 0)
                {
                    GameObject pion = Pawns[im];
                    pion.SetActive(true);

                    Pawns.Remove(pion);
                }

                    
                break;
            }
        }

        // Stores the new instance so that StopCoroutine(spawn) in Update reaches the one actually
        // running.
        spawn = SpawnPawns();
        StartCoroutine(spawn);
    }

    //======== Dash ========//
    IEnumerator Dash()
    {
        // At difficulty 2 this wait is 6.8 s. The fixed indices below need allNodes to hold at
        // least 13 entries.
        yield return new WaitForSeconds(8 - 0.6f * Difficulty.difficulty);
        allNodes[11].telegraph = true;
        allNodes[12].telegraph = true;
        allNodes[9].telegraph = true;
        allNodes[6].telegraph = true;
        allNodes[7].telegraph = true;
        allNodes[3].telegraph = true;
        allNodes[1].telegraph = true;
        allNodes[2].telegraph = true;

        allNodes[11].animTG.SetBool("stay", true);
        allNodes[12].animTG.SetBool("stay", true);
        allNodes[9].animTG.SetBool("stay", true);
        allNodes[6].animTG.SetBool("stay", true);
        allNodes[7].animTG.SetBool("stay", true);
        allNodes[3].animTG.SetBool("stay", true);
        allNodes[1].animTG.SetBool("stay", true);
        allNodes[2].animTG.SetBool("stay", true);

        yield return new WaitForSeconds(1.7f);

        // Each step covers 7% of the remaining gap, so about 1.3% of the distance to dashSpot is
        // left after 60 steps; the return covers 9% per frame over 80 frames.
        for (int i = 0; i < 60; i++)
        {
            transform.position = Vector3.Lerp(transform.position, dashSpot.position, 0.07f);
            yield return new WaitForSeconds(0.01f);
        }
        for (int i = 0; i < 80; i++)
        {
            transform.position = Vector3.Lerp(transform.position, initialPlace, 0.09f);
            yield return null;
        }

        // Clears every node, not only the eight that were telegraphed.
        for (int i = 0; i < allNodes.Count; i++)
        {
            allNodes[i].animTG.SetBool("stay", false);
            allNodes[i].telegraph = false;
        }
        // Dashing repeats unless phase is exactly 3 at this point.
        if(phase != 3)
        {
            dash = Dash();
            StartCoroutine(dash);
        }
        else
        {
            StopCoroutine(dash);
        }
        
    }  
}
