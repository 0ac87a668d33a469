/*
 * Runs the anger boss fight: the boss head eases toward a scaled copy of the target's position,
 * and the fight advances through a pool of fireballs, node telegraphs and damage hits. When the
 * player stands on lantern node 0 and the boss is alive and not telegraphing, all player nodes are
 * re-enabled and, if armed, a sneeze attack fires three pooled fireballs. The sneeze re-arms only
 * after the player leaves that node. Each hit lowers bossHP, moves fireManager to the matching
 * state and, at zero, switches the player and the end manager to FinishHim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColereBossScript : MonoBehaviour {

    public Animator anim;
    public GameObject tete;
    public List<AvailableNodes> allNodes = new List<AvailableNodes>();
    public RunCameraShake cameraShake;
    public GameObject fireBall;
    public bool invincible;
    public GameObject target;
    public int fightStart;
    public int bossHP;
    private bool canSneeze;
    public LanternFireManager fireManager;
    public BossEndCinematicManager bossEndManager;
    public GameObject fxCoup;
    public PlayerController playerController;
    public Material blinker;

    private Vector3 intialHead;

    private List<GameObject> _actualFireBalls = new List<GameObject>();

    public bool angry = false;

    void Start ()
    {
        // Each difficulty level adds two hit points, e.g. 10 base at difficulty 2 gives 14, and
        // fireManager is initialised with this raised total.
        bossHP += Difficulty.difficulty*2;

        intialHead = tete.transform.position;

        for (int i = 0; i < 5; i++)
        {
            _actualFireBalls.Add(Instantiate(fireBall));
            // Five fireballs are pooled once and parked out of view at y = 50; the sneeze reuses
            // the first three instead of instantiating new ones.
            _actualFireBalls[i].transform.position = new Vector3(0, 50, 0);
        }

        fireManager.InitializeBossStates(bossHP);
        fireManager.StartBossFight();
    }
	
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            BossTakeDamage();
        }

        // A target at (20, 40) gives an aim point of (2, initialY + 2); z stays the head's own, so
        // the head only slides in its plane.
        Vector3 targetPos= new Vector3(target.transform.position.x/10, intialHead.y + target.transform.position.y/20, tete.transform.position.z);

        // A fixed factor of 0.05 per frame closes 5% of the remaining gap each frame, so the speed
        // depends on frame rate.
        tete.transform.position = Vector3.Lerp(tete.transform.position, targetPos, 0.05f);

        // Re-arming only once the player is off lantern node 0 limits the boss to one sneeze per
        // visit to that node.
        if (playerController.clickedNode != playerController.lanternNode[0] && !canSneeze && bossHP > 0 && !allNodes[0].telegraph)
        {
            canSneeze = true;
        }

        if (playerController.clickedNode == playerController.lanternNode[0] && bossHP > 0 && !allNodes[0].telegraph)
        {
            foreach(GameObject node in playerController.allNodes)
            {
                node.SetActive(true);
            }

            if (canSneeze)
            {
                StartCoroutine(FireBallSneeze());
            }
        }
    }

    IEnumerator FireBallSneeze()
    {
        anim.Play("Attack");
        // Cleared before the first yield so the next Update cannot start a second coroutine while
        // this one waits.
        canSneeze = false;

        allNodes[0].telegraph = true;
        allNodes[3].telegraph = true;
        allNodes[4].telegraph = true;
        allNodes[5].telegraph = true;
        allNodes[6].telegraph = true;

        yield return new WaitForSeconds(0.7f);

        for (int i = 0; i < 3; i++)
        {
            _actualFireBalls[i].transform.position = transform.position;
            // Angles 140, 180 and 220 degrees spread the three fireballs into a fan.
            _actualFireBalls[i].transform.rotation = Quaternion.Euler(0, 0, 140 + i * 40);
        }

        yield return new WaitForSeconds(1f);
        
        allNodes[0].telegraph = false;
        allNodes[3].telegraph = false;
        allNodes[4].telegraph = false;
        allNodes[5].telegraph = false;
        allNodes[6].telegraph = false;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // OnTriggerStay2D fires every physics step, and BossTakeDamage sets hasAtk, so one attack
        // lands a single hit.
        if(other.tag == "playerAttack" && target.GetComponent<PlayerController>().isAttacking && !target.GetComponent<PlayerController>().hasAtk)
        {
            BossTakeDamage();
        }
    }

    void BossTakeDamage()
    {
        if (!invincible && bossHP > 0)
        {
            if (fightStart != 1) { fightStart = 1; }

            StartCoroutine(Blink());

            target.GetComponent<PlayerController>().hasAtk = true;
            Instantiate(fxCoup, gameObject.transform);
            Audiomanager.audioManager.PlayImpact();

            StartCoroutine(Camera.main.GetComponent<RunCameraShake>().CameraShake(0.15f, 0.2f, 1f));

            bossHP = bossHP - 1;

            if (bossHP >= 1)
            {
                // The state index counts hits taken: with statesCount 12 and bossHP now 9 this
                // selects states[3]. At zero the Extinguish call below applies instead.
                fireManager.ChangeState(fireManager.states[fireManager.statesCount - bossHP]);
            }

            print(bossHP);

            if (bossHP == 0)
            {
                target.GetComponent<PlayerController>().bossState = BossState.FinishHim;
                bossEndManager.bossState = BossState.FinishHim;
                fireManager.Extinguish();
            }
            else if (bossHP == 5 + Difficulty.difficulty)
            {
                // Anger turns on when HP reaches exactly 5 + difficulty and is never cleared here;
                // MainScript reads it to speed up its slam.
                angry = true;
            }
        }
    }

    IEnumerator Blink()
    {
        blinker.SetFloat("_Blink", 1);
        yield return new WaitForSeconds(0.1f);
        blinker.SetFloat("_Blink", 0);
    }

    public void End()
    {
        // Started by name, so it can be stopped with StopCoroutine("Ender").
        StartCoroutine("Ender");
    }
    IEnumerator Ender()
    {
        yield return new WaitForSeconds(1);
        print("ending");
    }
}
