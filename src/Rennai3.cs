/*
 * Runs the final boss, whose falling HP unlocks four sub-bosses one at a time. Update starts a
 * triggered attack chosen by the player's clicked node, limited by a 2.5 s cooldown, and rewrites
 * the active state of four node groups from their dispo flags every frame. Each hit lowers bossHP;
 * crossing the threshold for the current phase activates the next sub-boss, opens its door and
 * unlocks its nodes, with phase 3 also starting a pawn spawner. At zero HP everything is hidden,
 * the game is paused and endManager takes over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rennai3 : MonoBehaviour
{
    public Animator anim;
    public List<Animator> doorAnims = new List<Animator>();
    public List<GameObject> allDisponiblesNodes = new List<GameObject>();
    public List<GameObject> nodes1 = new List<GameObject>();
    public List<GameObject> nodes2 = new List<GameObject>();
    public List<GameObject> nodes3 = new List<GameObject>();
    public List<GameObject> nodes4 = new List<GameObject>();
    public EndManager endManager;
    public GameObject rennaiDeath;
    private bool canAttack = true;
    public bool nodes1dispo;
    public bool nodes2dispo;
    public bool nodes3dispo;
    public bool nodes4dispo;
    [Header("Vie")]
    public Material blinker;
    public int bossHP;
    public bool invincible;
    private int fightStart;
    public int phase;
    public GameObject deni;
    public GameObject colere;
    public GameObject marchandage;
    public GameObject depression;
    [Space]
    public int hpDeni;
    public int hpColere;
    public int hpMarchandage;
    public int hpDepression;
    [Space]
    public PlayerController playerControl;
    public LanternFantomeScript lantern;

    public List<GameObject> Pawns = new List<GameObject>();

    bool canInvokeBoss = false;

    IEnumerator spawn;
    void Start () {
        // The spawner is only created here; the phase 3 branch starts this stored instance.
        spawn = SpawnPawns();
    }

    IEnumerator Attack (string attack)
    {
        print("a");
        canAttack = false;
        anim.SetTrigger(attack);
        yield return new WaitForSeconds(1);
        // The two waits give a 2.5 s cooldown, so a player who stays on an attack node draws a new
        // attack each 2.5 s.
        yield return new WaitForSeconds(1.5f);
        canAttack = true;
    }
	
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            BossTakeDamage();
        }

        if (canAttack)
        {
            // Nodes 0 and 2 both trigger attack1 and node 1 triggers attack2; any other node
            // starts nothing.
            if (playerControl.clickedNode == allDisponiblesNodes[0])
            {
                StartCoroutine(Attack("attack1")); 
            }
            else if (playerControl.clickedNode == allDisponiblesNodes[1])
            {
                StartCoroutine(Attack("attack2"));
            }
            else if (playerControl.clickedNode == allDisponiblesNodes[2])
            {
                StartCoroutine(Attack("attack1"));
            }
        }

        // The flags are applied every frame, so enabling or disabling these nodes elsewhere is
        // overridden on the next Update.
        if (nodes1dispo)
        {
            for (int i = 0; i < nodes1.Count; i++)
            {
                nodes1[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < nodes1.Count; i++)
            {
                nodes1[i].SetActive(false);
            }
        }

        if (nodes2dispo)
        {
            for (int i = 0; i < nodes2.Count; i++)
            {
                nodes2[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < nodes2.Count; i++)
            {
                nodes2[i].SetActive(false);
            }
        }

        if (nodes3dispo)
        {
            for (int i = 0; i < nodes3.Count; i++)
            {
                nodes3[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < nodes3.Count; i++)
            {
                nodes3[i].SetActive(false);
            }
        }

        if (nodes4dispo)
        {
            for (int i = 0; i < nodes4.Count; i++)
            {
                nodes4[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < nodes4.Count; i++)
            {
                nodes4[i].SetActive(false);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "playerAttack")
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

            // Marks the current player attack as used, as the other bosses do.
            playerControl.hasAtk = true;

            StartCoroutine(Camera.main.GetComponent<RunCameraShake>().CameraShake(0.15f, 0.2f, 1f));
            Audiomanager.audioManager.PlayImpactChair();

            bossHP = bossHP - 1;
            print(bossHP);

            if (bossHP == 0)
            {
                // Hides every player node, the player and all four sub-bosses before the end
                // sequence is handed the boss, player and death objects.
                for(int i = 0; i < playerControl.allNodes.Count; i++)
                {
                    playerControl.allNodes[i].SetActive(false);
                }

                rennaiDeath.SetActive(true);
                playerControl.gameObject.SetActive(false);

                deni.SetActive(false);
                colere.SetActive(false);
                marchandage.SetActive(false);
                depression.SetActive(false);

                playerControl.bossState = BossState.FinishHim;
                // The global game state is paused before Ender is called.
                GameManager.gameState = GameState.paused;
                endManager.Ender(gameObject, playerControl.gameObject, rennaiDeath);
            }
        }

        // These checks run on every call, whether or not the hit landed. Each branch requires its
        // own phase value, so a single call advances one phase at most: with hpDeni 20 and
        // hpColere 15, a drop to 14 from phase 0 only reaches phase 1, and the next hit moves to
        // phase 2.
        if (hpDepression > bossHP && phase == 3)
        {
            phase = 4;

            depression.SetActive(true);
            nodes4dispo = true;
            canInvokeBoss = true;
            doorAnims[3].SetTrigger("open");
        }
        else if (hpMarchandage > bossHP && phase == 2)
        {
            phase = 3;

            marchandage.SetActive(true);
            // The pawn spawner starts only when the bargaining sub-boss appears.
            StartCoroutine(spawn);
            nodes3dispo = true;
            // The lantern cap rises to 4 in phase 2 and to 6 in phase 3.
            lantern.lanternMax = 6;
            canInvokeBoss = true;
            doorAnims[2].SetTrigger("open");
        }
        else if (hpColere > bossHP && phase == 1)
        {
            phase = 2;

            colere.SetActive(true);
            nodes2dispo = true;
            lantern.lanternMax = 4;
            canInvokeBoss = true;
            doorAnims[1].SetTrigger("open");
        }
        else if (hpDeni > bossHP && phase == 0)
        {
            phase = 1;

            deni.SetActive(true);
            nodes1dispo = true;
            canInvokeBoss = true;
            doorAnims[0].SetTrigger("open");
        }
    }

    IEnumerator Blink()
    {
        blinker.SetFloat("_Blink", 1);
        yield return new WaitForSeconds(0.1f);
        blinker.SetFloat("_Blink", 0);
    }

    IEnumerator SpawnPawns()
    {
        // Each pass waits 3 s, then activates one random remaining pawn and removes it from the
        // list.
        yield return new WaitForSeconds(3);

        if (Pawns.Count == 0)
        {
            yield break;
        }

        // The integer Random.Range excludes its upper bound, so the index stays between 0 and
        // Count - 1.
        GameObject thisPawn = Pawns[Random.Range(0, Pawns.Count)];
        thisPawn.SetActive(true);
        Pawns.Remove(thisPawn);
        // A fresh instance is stored in spawn and started, so the chain continues until the list
        // is empty.
        spawn = SpawnPawns();
        StartCoroutine(spawn);
    }
}
