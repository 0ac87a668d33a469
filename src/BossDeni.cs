/*
 * Runs a three-phase boss fight in which this transform is a heart that drifts between preset
 * points and takes hits, while three statues dash across the arena after telegraphing on floor
 * nodes. Start scales HP by difficulty and, after a delay, launches a self-restarting attack
 * coroutine. BossTakeDamage lowers HP and moves the heart; at each threshold it stops the current
 * chain, runs a transition coroutine and starts the next phase's chain. The handles pickStatue and
 * moveStatues are shared state: each chain overwrites them so a phase change can stop the newest
 * instance. At zero HP every coroutine stops and FixedUpdate eases all pieces back to their start
 * positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global difficulty level read by the boss scripts to add HP, shorten waits and speed up movement;
/// 0 keeps the inspector values.
/// </summary>
public static class Difficulty { public static int difficulty =0; }

public class BossDeni : MonoBehaviour
{
    /// <summary>
    /// Floor nodes used to telegraph dashes; the phase patterns index entries 0 to 4, so the list
    /// needs at least five.
    /// </summary>
    public List<AvailableNodes> allNodes;
    /// <summary>
    /// Current phase, 1 to 3; each attack chain checks it before a cycle, and Dash2 moves only
    /// while it is 2.
    /// </summary>
    public int gamePhase = 1;
    [Header("Gameplay")]
    public Vector3 hearthDest;
    public int bossHP;
    /// <summary>
    /// Phase 2 begins on the hit that brings bossHP to this value or lower. Start raises it by the
    /// same amount as bossHP, so phase 1 lasts the same number of hits: 10 HP and threshold 6 give
    /// 4 hits, and at difficulty 1 the values 12 and 8 also give 4.
    /// </summary>
    public int seuilPhase2;
    /// <summary>
    /// Start does not scale this threshold, so phase 2 gains two hits per difficulty level.
    /// </summary>
    public int seuilPhase3;
    /// <summary>
    /// Index into the current phase's heart positions; starting at 1, the first hit sends the heart
    /// to entry 2, then it cycles through 3, 0, 1 and 2.
    /// </summary>
    private int hearthIndex = 1;
    /// <summary>
    /// Only entry 0 is used, as the heart's destination during both phase transitions.
    /// </summary>
    public List<GameObject> hearthTransition;

    [Header("Pour la prog")]
    public List<GameObject> masks;
    public List<GameObject> statues;
    /// <summary>
    /// Player object: its PlayerController gates hits, and its PlayerDeath gets shieldUp at 0 HP.
    /// </summary>
    public GameObject target;
    public GameObject fxCoup;
    public Material blinker;

    [Header("Phase 1")]
    public List<GameObject> destinations;
    public List<GameObject> destinations2;
    /// <summary>
    /// Indexed by hearthIndex, so this list and heartPosition2 and heartPosition3 each need four
    /// entries.
    /// </summary>
    public List<GameObject> heartPosition;

    [Header("Phase 2")]
    public List<GameObject> destinationTransition;
    /// <summary>
    /// Phase-2 points for statue 0 (entry 0) and statue 2 (entry 1) that Dash2 reaches second;
    /// destinations4 holds the ones it reaches first.
    /// </summary>
    public List<GameObject> destinations3;
    public List<GameObject> destinations4;
    public List<GameObject> heartPosition2;

    [Header("Phase 3")]
    public List<GameObject> destinationTransition3;
    public List<GameObject> heartPosition3;
    public BossEndCinematicManager bossEndManager;

    [Header("Les Sons")]
    public AudioClip transiSon;
    /// <summary>
    /// Index 1 plays at the start of each dash leg and index 2 on each hit.
    /// </summary>
    public List<AudioSource> audioSources;
    public List<AudioClip> audioClips;

    private bool invincible;
    /// <summary>
    /// Lets FixedUpdate pull the heart toward hearthDest; it stays false during the opening delay.
    /// </summary>
    private bool goToHisPosition;
    private Vector3 StartPos, StartPos2, StartPos3, StartPos4;
    /// <summary>
    /// Handles to the latest dash and attack-chain coroutines, kept so BossTakeDamage can stop them
    /// on a phase change.
    /// </summary>
    private IEnumerator moveStatues, pickStatue;

    [Header("Lantern Health Management")]
    public LanternFireManager fireManager;
    public Gerbe gerbe;

    /// <summary>
    /// Collapses all masks to zero height when a phase ends or the boss dies, so no telegraph mask
    /// stays raised.
    /// </summary>
    void ResetMasks()
    {
        masks[0].transform.localScale = new Vector3(masks[0].transform.localScale.x, 0, 1);
        masks[1].transform.localScale = new Vector3(masks[0].transform.localScale.x, 0, 1);
        masks[2].transform.localScale = new Vector3(masks[0].transform.localScale.x, 0, 1);
    }

    /// <summary>
    /// Raises the mask by 0.05 per frame for 24 frames, adding 1.2 to its height; any object other
    /// than statues 0 and 1 gets mask 2.
    /// </summary>
    IEnumerator MaskUp(GameObject boss)
    {
        GameObject mask;

        if (boss == statues[0]) { mask = masks[0]; }
        else if(boss == statues[1]) { mask = masks[1]; }
        else { mask = masks[2]; }
       

        for(int i=0; i<24; i++)
        {
            yield return new WaitForEndOfFrame();
            mask.transform.localScale = new Vector3(mask.transform.localScale.x, mask.transform.localScale.y+0.05f, 1);
        }
    }

    /// <summary>
    /// Waits 0.7 s, then lowers the mask by 0.07 for 16 frames (1.12 in all). The final line forces
    /// height 0, which clears the 0.08 left after a full 24-step rise.
    /// </summary>
    IEnumerator MaskDown(GameObject boss)
    {

        yield return new WaitForSeconds(0.7f);

        GameObject mask;

        if (boss == statues[0]) { mask = masks[0]; }
        else if (boss == statues[1]) { mask = masks[1]; }
        else { mask = masks[2]; }


        for (int i = 0; i < 16; i++)
        {
            yield return new WaitForEndOfFrame();
            mask.transform.localScale = new Vector3(mask.transform.localScale.x, mask.transform.localScale.y - 0.07f, 1);
        }

        mask.transform.localScale = new Vector3(mask.transform.localScale.x, 0, 1);
    }

    void Start()
    {

        // Both values grow by 2 per level; at difficulty 2, bossHP and seuilPhase2 each gain 4.
        bossHP += (2 * Difficulty.difficulty);
        seuilPhase2 += (2 * Difficulty.difficulty);

        // Loads clips into sources by matching index, so audioSources needs at least as many
        // entries as audioClips.
        for(int a =0; a< audioClips.Count; a++)
        {
            audioSources[a].clip = audioClips[a];
        }


        // Saved before any movement so FixedUpdate can return everything here at 0 HP.
        StartPos = statues[0].transform.position;
        StartPos2 = statues[1].transform.position;
        StartPos3 = statues[2].transform.position;
        StartPos4 = transform.position;

        // Created here but started by Starting after the opening delay.
        pickStatue = PickRandomStatue();


        StartCoroutine(Starting());

        // Called after the difficulty scaling, so the lantern manager receives the final HP count.
        fireManager.InitializeBossStates(bossHP);
        fireManager.StartBossFight();
    }

    /// <summary>
    /// Holds the heart still for 2.3 s, then starts phase 1; with PickRandomStatue's own 2 s wait,
    /// the first telegraph comes about 4.3 s in.
    /// </summary>
    IEnumerator Starting()
    {

        goToHisPosition = false;

        yield return new WaitForSeconds(2.3f);

        StartCoroutine(pickStatue);

        goToHisPosition = true;

    }

    /// <summary>
    /// Each step moves the statue by t = 0.1 + 0.05 × difficulty of the remaining gap and waits at
    /// least one frame. At difficulty 0, the 60 steps leave 0.9^60, about 0.2 %, of the gap to the
    /// first target. The second leg runs 65 steps toward destination2, and on its 11th step every
    /// node's stay flag is cleared, so the telegraph animation ends mid-dash.
    /// </summary>
    IEnumerator Dash(GameObject boss, Transform destination, Transform destination2)
    {
        audioSources[1].Play();

        for (int i = 0; i < 60; i++)
        {
            boss.transform.position = Vector3.Lerp(boss.transform.position, destination.transform.position, 0.1f + 0.05f*Difficulty.difficulty);
            yield return new WaitForSeconds(0.01f);
        }


        audioSources[1].Play();

        for (int i = 0; i < 65; i++)
        {
            boss.transform.position = Vector3.LerpUnclamped(boss.transform.position, destination2.transform.position, 0.1f + 0.05f * Difficulty.difficulty);
            yield return new WaitForSeconds(0.01f);
            if (i == 10) { for (int a = 0; a < allNodes.Count; a++) { allNodes[a].animTG.SetBool("stay", false); } }
        }
    }

    IEnumerator PickRandomStatue()
    {
        // A new cycle starts only in phase 1 with bossHP at least two above the phase-2 threshold;
        // otherwise the chain ends, so the last hit before phase 2 meets no new dash.
        if (gamePhase == 1 && bossHP >= seuilPhase2+2)
        {
            yield return new WaitForSeconds(2f);
            // Integer Random.Range excludes 3, so one of the three statues is picked along with
            // its destination pair.
            int randomizer = Random.Range(0, 3);
            GameObject _boss = statues[randomizer];
            GameObject _destination = destinations[randomizer];
            GameObject _destination2 = destinations2[randomizer];

            // Each statue lights its own nodes: statue 0 uses nodes 0 and 3, statue 2 uses nodes 1
            // and 4, and statue 1 uses node 2.
            if(randomizer == 0) 
            {
                allNodes[0].telegraph = true;
                allNodes[3].telegraph = true;
                allNodes[0].animTG.SetBool("stay", true);
                allNodes[3].animTG.SetBool("stay", true);
            }
            else if(randomizer == 2)
            {
                allNodes[1].telegraph = true;
                allNodes[4].telegraph = true;
                allNodes[1].animTG.SetBool("stay", true);
                allNodes[4].animTG.SetBool("stay", true);
            }
            else
            {
                allNodes[2].telegraph = true;
                allNodes[2].animTG.SetBool("stay", true);
            }

            StartCoroutine(MaskUp(_boss));


            // Telegraph time shrinks by 0.1 s per level: 1 s at difficulty 0, 0.7 s at 3.
            yield return new WaitForSeconds(1-0.1f*Difficulty.difficulty);

            moveStatues = Dash(_boss, _destination.transform, _destination2.transform);
            StartCoroutine(moveStatues);
            yield return new WaitForSeconds(1);
            // MaskDown adds its own 0.7 s wait, so the mask drops about 1.7 s after the dash
            // begins.
            StartCoroutine(MaskDown(_boss));

            for(int a =0; a<allNodes.Count; a++)
            {
                allNodes[a].telegraph = false;
            }

            // A fresh instance replaces the handle before starting, so StopCoroutine(pickStatue)
            // reaches the newest cycle; at difficulty 0 one cycle takes 4 s (2 + 1 + 1).
            pickStatue = PickRandomStatue();
            StartCoroutine(pickStatue);

            
        }
    }

    /// <summary>
    /// BossTakeDamage has already set gamePhase to 2 when this runs, which the phase-2 chain
    /// started at the end needs. Over 100 steps of at least 0.02 s each, statues 0 and 2 move to
    /// the transition points and statue 1 to destinations2[1].
    /// </summary>
    IEnumerator TransitionToPhase2()
    {
        for(int a=0; a<allNodes.Count; a++)
        {
            allNodes[a].animTG.SetBool("stay", false);
            allNodes[a].telegraph = false; 
        }

        Audiomanager.audioManager.Play(transiSon);
        for (int i = 0; i < 100; i++)
        {
            statues[0].transform.position = Vector3.LerpUnclamped(statues[0].transform.position, destinationTransition[0].transform.position, 0.1f);
            statues[1].transform.position = Vector3.LerpUnclamped(statues[1].transform.position, destinations2[1].transform.position, 0.1f);
            statues[2].transform.position = Vector3.LerpUnclamped(statues[2].transform.position, destinationTransition[1].transform.position, 0.1f);

            yield return new WaitForSeconds(0.02f);
        }

        pickStatue = PickThe2Statue2();
        StartCoroutine(pickStatue);
    }

    /// <summary>
    /// Goes out to destination2 in 70 steps, pauses 0.3 s, then returns to destination over 100
    /// steps. Movement and per-step waits happen only while gamePhase is 2; after a phase change
    /// the loops finish without yielding.
    /// </summary>
    IEnumerator Dash2(GameObject boss, Transform destination, Transform destination2)
    {
        audioSources[1].Play();

        for (int i = 0; i < 70; i++)
        {
            if (gamePhase == 2)
            {
                boss.transform.position = Vector3.Lerp(boss.transform.position, destination2.transform.position, 0.1f);
                yield return new WaitForSeconds(0.01f);
            }

        }

        yield return new WaitForSeconds(0.3f);

        audioSources[1].Play();

        for (int i = 0; i < 100; i++)
        {
            if (gamePhase == 2)
            {
                boss.transform.position = Vector3.LerpUnclamped(boss.transform.position, destination.transform.position, 0.1f);
                yield return new WaitForSeconds(0.01f);
            }
            // Lowers the mask early in the return leg, even when the phase has changed.
            if (i == 5) { StartCoroutine(MaskDown(boss)); }

        }


    }

    /// <summary>
    /// Statue 0 telegraphs on nodes 0, 2 and 4 and dashes, then statue 2 telegraphs on nodes 1, 2
    /// and 3 and dashes. The waits add up to 7 − 0.6 × difficulty seconds (6.4 s at difficulty 1)
    /// before the cycle restarts, and the chain ends once gamePhase is no longer 2.
    /// </summary>
    IEnumerator PickThe2Statue2()
    {
        if (gamePhase == 2)
        {
            GameObject _boss = statues[0];
            GameObject _destination = destinations3[0];
            GameObject _destination2 = destinations4[0];
            allNodes[0].telegraph = true;
            allNodes[2].telegraph = true;
            allNodes[4].telegraph = true;
            allNodes[0].animTG.SetBool("stay", true);
            allNodes[2].animTG.SetBool("stay", true);
            allNodes[4].animTG.SetBool("stay", true);

            StartCoroutine(MaskUp(_boss));

            yield return new WaitForSeconds(1 - 0.1f * Difficulty.difficulty);

            // This dash is not stored in moveStatues, so a phase change does not stop it, but its
            // movement halts because Dash2 checks gamePhase.
            StartCoroutine(Dash2(_boss, _destination.transform, _destination2.transform));

            _boss = statues[2];
            _destination = destinations3[1];
            _destination2 = destinations4[1];
            yield return new WaitForSeconds(1-0.1f*Difficulty.difficulty);
            for(int a=0; a<allNodes.Count; a++) 
            { 
                allNodes[a].telegraph = false; 
                allNodes[a].animTG.SetBool("stay", false);
            }

            yield return new WaitForSeconds(1f);

            allNodes[1].telegraph = true;
            allNodes[2].telegraph = true;
            allNodes[3].telegraph = true;
            allNodes[1].animTG.SetBool("stay", true);
            allNodes[2].animTG.SetBool("stay", true);
            allNodes[3].animTG.SetBool("stay", true);


            StartCoroutine(MaskUp(_boss));

            yield return new WaitForSeconds(1 - 0.1f * Difficulty.difficulty);

            moveStatues = Dash2(_boss, _destination.transform, _destination2.transform);
            StartCoroutine(moveStatues);
            yield return new WaitForSeconds(1f);

            for (int a = 0; a < allNodes.Count; a++) 
            { 
                allNodes[a].telegraph = false;
                allNodes[a].animTG.SetBool("stay", false);
            }

            // Rest between cycles: 2 s at difficulty 0, 1.7 s at difficulty 1.
            yield return new WaitForSeconds(2-0.3f*Difficulty.difficulty);
            pickStatue = PickThe2Statue2();
            StartCoroutine(pickStatue);

        }
    }

    /// <summary>
    /// The 100 steps leave 0.9^100, about 0.003 %, of each gap, so the statues are then snapped
    /// exactly into place. Control passes to each statue's DeniPhase3 component, which all three
    /// statues need.
    /// </summary>
    IEnumerator TransitionToPhase3()
    {
        for(int a =0; a< allNodes.Count; a++)
        {
            allNodes[a].animTG.SetBool("stay", false);
            allNodes[a].telegraph = false;
        }

        for (int i = 0; i < 100; i++)
        {
            statues[0].transform.position = Vector3.LerpUnclamped(statues[0].transform.position, destinationTransition3[0].transform.position, 0.1f);
            statues[1].transform.position = Vector3.LerpUnclamped(statues[1].transform.position, destinationTransition3[1].transform.position, 0.1f);
            statues[2].transform.position = Vector3.LerpUnclamped(statues[2].transform.position, destinationTransition3[2].transform.position, 0.1f);

            yield return new WaitForSeconds(0.02f);
        }

        statues[0].transform.position = destinationTransition3[0].transform.position;
        statues[1].transform.position = destinationTransition3[1].transform.position;
        statues[2].transform.position = destinationTransition3[2].transform.position;
        gamePhase = 3;

        statues[0].GetComponent<DeniPhase3>().phase3 = true;
        statues[1].GetComponent<DeniPhase3>().phase3 = true;
        statues[2].GetComponent<DeniPhase3>().phase3 = true;
    }

    /// <summary>
    /// The heart closes 15 % of its gap to hearthDest each physics step while alive; at 0 HP the
    /// statues and the heart each close 10 % of the gap to their start positions per step.
    /// </summary>
    private void FixedUpdate()
    {
        if (goToHisPosition && bossHP>0)
        {
            transform.position = Vector3.Lerp(transform.position, hearthDest, 0.15f);
        }

        if(bossHP <= 0)
        {
            statues[0].transform.position = Vector3.Lerp(statues[0].transform.position, StartPos, 0.1f);
            statues[1].transform.position = Vector3.Lerp(statues[1].transform.position, StartPos2, 0.1f);
            statues[2].transform.position = Vector3.Lerp(statues[2].transform.position, StartPos3, 0.1f);
            transform.position = Vector3.Lerp(transform.position, StartPos4, 0.1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing M deals a hit directly, bypassing the player-attack checks.
        if (Input.GetKeyDown(KeyCode.M))
        {
            BossTakeDamage();
        }

    }



    /// <summary>
    /// A hit counts only while the player is attacking and hasAtk is false; BossTakeDamage sets
    /// hasAtk, so one swing that overlaps for many physics steps scores once.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "playerAttack" && target.GetComponent<PlayerController>().isAttacking && !target.GetComponent<PlayerController>().hasAtk)
        {
            BossTakeDamage();
        }

    }

    IEnumerator Blink()
    {
        // Sets the material's _Blink value to 1 for 0.1 s to flash the boss.
        blinker.SetFloat("_Blink", 1.0f);
        yield return new WaitForSeconds(.1f);
        blinker.SetFloat("_Blink", 0.0f);
    }

    void BossTakeDamage()
    {
        if (!invincible)
        {
            Audiomanager.audioManager.PlayImpact();
            StartCoroutine(Blink());

            target.GetComponent<PlayerController>().hasAtk = true;
                Instantiate(fxCoup, this.gameObject.transform);
                // Runs on the camera, so the boss's StopAllCoroutines at 0 HP leaves it to end.
                Camera.main.GetComponent<RunCameraShake>().Shake(0.15f, 0.2f, 1f);

                bossHP = bossHP - 1;
                audioSources[2].Play();

            if (bossHP >= 1) { 
                // The state index counts hits taken: with statesCount 12 and bossHP now 11 it
                // selects states[1], and at 1 HP states[11]. The guard keeps the index below
                // statesCount.
                fireManager.ChangeState(fireManager.states[fireManager.statesCount - bossHP]);
                gerbe.Burst();
            }

            

            hearthIndex += 1;
            if (hearthIndex == 4) { hearthIndex = 0; }
            int randomizer = Random.Range(0, 4);

            print(bossHP);
            // Set from the current phase's list first; a threshold check below may replace it with
            // the transition point.
            if (gamePhase == 1 ) { hearthDest = heartPosition[hearthIndex].transform.position;}
            if (gamePhase == 2) { hearthDest = heartPosition2[hearthIndex].transform.position; }
            if (gamePhase == 3) { hearthDest = heartPosition3[hearthIndex].transform.position; }


            // Stops the phase-1 chain and its last dash, then switches the phase before the
            // transition starts so the phase-2 chain's check passes.
            if(bossHP <= seuilPhase2 && gamePhase == 1)
            {
                ResetMasks();
                hearthDest = hearthTransition[0].transform.position;
                StopCoroutine(pickStatue);
                StopCoroutine(moveStatues);
                gamePhase = 2;
                StartCoroutine(TransitionToPhase2());

            }


            // Same switch for phase 3, which also raises the masks of all three statues as they
            // move to their final spots.
            if (bossHP <= seuilPhase3 && gamePhase == 2)
            {
                ResetMasks();
                hearthDest = hearthTransition[0].transform.position;
                StopCoroutine(pickStatue);
                StopCoroutine(moveStatues);
                gamePhase = 3;
                StartCoroutine(TransitionToPhase3());

                for(int a =0; a<3; a++)
                {
                    StartCoroutine(MaskUp(statues[a]));
                }
            }

            // On the final hit, clears telegraphs, shields the player, halts every coroutine, puts
            // out the lantern, and turns off the statues' phase-3 behaviour and colliders before
            // setting the end manager's state.
            if(bossHP <= 0)
            {
                for(int a=0; a<allNodes.Count; a++)
                {
                    allNodes[a].animTG.SetBool("stay", false);
                    allNodes[a].telegraph = false; 
                }

                target.GetComponent<PlayerDeath>().shieldUp = true;

                ResetMasks();

                for(int a = 0; a< allNodes.Count; a++){ allNodes[a].telegraph = false; }

                // This also ends any transition, mask or dash still running; FixedUpdate then
                // handles the return to start positions. The hit's blink starts again so it resets.
                StopAllCoroutines();
                StartCoroutine(Blink());

                fireManager.Extinguish();

                statues[0].GetComponent<DeniPhase3>().phase3 = false;
                statues[1].GetComponent<DeniPhase3>().phase3 = false;
                statues[2].GetComponent<DeniPhase3>().phase3 = false;
                statues[0].GetComponent<BoxCollider2D>().enabled = false;
                statues[1].GetComponent<BoxCollider2D>().enabled = false;
                statues[2].GetComponent<BoxCollider2D>().enabled = false;

                bossEndManager.bossState = BossState.FinishHim;
            }
        }
    }
}
