/*
 * Runs the ending of a boss fight once bossState becomes FinishHim. Update starts
 * WaitThenStartEndCinematic, which fades the music, waits endDelay and plays the defeat. It then
 * either opens the Rennai dialogue, or shakes the camera, pauses the game and calls
 * LightLanternNode. LightLanternNode shows startingNode and sets isWaitingForNode. Update then
 * takes the listed nodes out of play once, and when the player stands on startingNode, it runs
 * EndBossFight. That coroutine destroys the listed objects, moves the player to the end point and
 * replaces the player's lantern with the cinematic lantern, which blackens the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossEndCinematicManager : MonoBehaviour
{
    public Animator bossAnim; 
    public BossState bossState;
    public bool hasStarted;



    [Header("CinematicLantern")]

    public CinematicLanternManager cinematicLantern;
    public float lanternRaisingAnimationDelay;
    public float lanternDisappearDelay;
    public Transform lanternUpPoint;

    [Header("Rennai Parameters")]
    public bool isRennai;
    public Dialogue rennaiDialogue;

    [Header("Objects")]

    public Animator playerAnim;
    public LanternBehavior lantern;
    public PlayerController player;
    public DialogueManager dialogueManager;
    public StartingNode startingNode;
    public bool isWaitingForNode;
    public GameObject nodeToRemove;
    public SpriteRenderer playerSR;

    [Header("ObjectsToDeactivate")]

    public List<AvailableNodes> nodesToDeactivate;
    public List<GameObject> objectsToDestroy;
    public GameObject boss;
    public bool hasText;
    public TutorialText text;

    [Header("Death Shake")]

    public RunCameraShake shake;
    public float shakeStrength;
    public float shakeDuration;
    public Transform playerEndPoint;

    public float endDelay;


    /// <summary>
    /// Starts true and is never set back, so the node removal below happens once for the life of
    /// this component.
    /// </summary>
    private bool triggerOnce = true;
    void Update()
    {
        // hasStarted is set before the coroutine's first wait, so the coroutine starts only on the
        // first frame that sees FinishHim.
        if (bossState == BossState.FinishHim && !hasStarted)
        {
            StartCoroutine("WaitThenStartEndCinematic");
        }

        if(isWaitingForNode)
        {
            
            if (triggerOnce)
            {
                
                triggerOnce = false;
                foreach (var node in nodesToDeactivate)
                {
                    // Each listed node is marked unavailable, dropped from the player's
                    // nodeScripts, moved to layer 1 and told to play its unavailable state.
                    node.isDisponible = false;
                    player.nodeScripts.Remove(node);
                    node.gameObject.layer = 1;
                    node.anim.SetBool("isDisponible", false);
                }
            }

            // EndBossFight clears isWaitingForNode before its first wait, so this starts the
            // coroutine on a single frame.
            if (startingNode.playerIsOnPoint)
            {

                StartCoroutine("EndBossFight");
            }
        }
    }

    public void LightLanternNode()
    {
        startingNode.gameObject.SetActive(true);
        nodeToRemove.SetActive(false);
        isWaitingForNode = true;

        // Only assigns 1000 when the component has a tutorial text; the comparison skips an
        // assignment that would change nothing.
        if (hasText && text.distanceMultiplier != 1000f)
        {
            text.distanceMultiplier = 1000f;
        }
    }

    IEnumerator WaitThenStartEndCinematic()
    {
        hasStarted = true;
        Audiomanager.audioManager.StartFadeOut(0.3f);

        yield return new WaitForSeconds(endDelay);
        // Rennai keeps its object and only has the pending Idle trigger cleared; for other bosses,
        // the boss object is hidden when one is assigned.
        if (isRennai)
        {
            bossAnim.ResetTrigger("Idle");
        }else if (boss != null)
        {
            boss.SetActive(false);
        }
        // bossAnim is checked because it may be left unassigned.
        if(bossAnim != null)
        {
            bossAnim.SetTrigger("defeat");
        }

        if (isRennai)
        {
            yield return new WaitForSeconds(1);
            dialogueManager.StartDialogue(rennaiDialogue);
        }
        else
        {
            if(shake != null)
            {
                shake.Shake(shakeDuration, shakeStrength,1);
            }

            
            // The game is paused before the lantern node is shown.
            GameManager.gameState = GameState.paused;
            LightLanternNode();

        }
    }

    IEnumerator EndBossFight()
    {
        if (bossAnim != null)
        {
            bossAnim.SetTrigger("dead");
        }

        isWaitingForNode = false;

        foreach (var item in objectsToDestroy)
        {
            Destroy(item);
        }
        // The player is placed directly at playerEndPoint, and the dashing flag is cleared as the
        // raising pose starts.
        player.transform.position = playerEndPoint.position;
        playerAnim.SetBool("isRaisingLantern", true);
        playerAnim.SetBool("isDashing",false);


        // Two waits split the sequence: lanternDisappearDelay before the player's lantern is put
        // out and hidden, then lanternRaisingAnimationDelay before the cinematic lantern appears
        // at lanternUpPoint.
        yield return new WaitForSeconds(lanternDisappearDelay);

        lantern.fireManager.Extinguish();
        lantern.Disappear();
        yield return new WaitForSeconds(lanternRaisingAnimationDelay);
        print("Cinematic Lantern Appears");
        // The cinematic lantern is activated before BlackenScreen is started on it, since Unity
        // cannot start a coroutine on an inactive object.
        cinematicLantern.gameObject.SetActive(true);
        cinematicLantern.transform.position = lanternUpPoint.position;
        cinematicLantern.StartCoroutine("BlackenScreen");
        playerSR.sortingLayerName = "LanternFront";


    }
}
