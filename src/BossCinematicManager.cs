/*
 * Runs the cinematic that opens a boss fight once the player passes a stop point. FixedUpdate
 * compares the player's position with stopPositionTransform, using y when isVertical is false and
 * x when it is true. While the game is playing, it pauses the game, sends the camera to center and
 * starts StartBossCinematic. That coroutine plays the boss animations, music and dialogue, sends
 * the lantern to center and sets isWaitingForNode. FixedUpdate then polls startingNode, and once
 * the player stands on it, runs EndBossCinematic, which waits readyDelay and closes the transition
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossCinematicManager : MonoBehaviour
{
    [Header("Parameters")]
    
    public bool isRennai;
    public float dialogueDelay;
    public Dialogue dialogue;
    public Animator bossAnim;
    public float readyDelay;

    


    [Header("Objects")]
    

    public TransitionScreen transitionScreen;
    public DialogueManager dialogueManager;
    public Transform stopPositionTransform;
    public Transform playerTransform;
    public RunCameraController camController;
    public LanternBehavior lantern;
    public LanternFireManager fireManager;
    public StartingNode startingNode;
    public bool isWaitingForNode;
    public AudioClip musicBoss;
    public SpriteRenderer playerSR;
    public RunController runController;

    public AudioClip feuCombatAllume;

    public bool isVertical;
    public RunCameraShake shake;
    
    public Animator lineAnim;
   
    void Start()
    {
        // Cleared so the node check in FixedUpdate stays idle until StartBossCinematic has set the
        // flag.
        isWaitingForNode = false;
    }

    void FixedUpdate()
    {

        if (!isVertical)
        {
            if (playerTransform.position.y > stopPositionTransform.position.y)
            {
                // The gameState check keeps the cinematic from restarting on every physics step
                // while the player stays past the point, for as long as the state is not set back
                // to playing.
                if (GameManager.gameState == GameState.playing)
                {
                    GameManager.gameState = GameState.paused;
                    camController.state = CameraState.goingToCenter;
                    StartCoroutine("StartBossCinematic");
                }


            }
        }
    
        else
        {
            // Horizontal layouts trigger when the player's x drops below the stop point's x, that
            // is, when the player moves to its left.
            if (playerTransform.position.x < stopPositionTransform.position.x)
            {
                if (GameManager.gameState == GameState.playing)
                {
                    GameManager.gameState = GameState.paused;
                    camController.state = CameraState.goingToCenter;
                    StartCoroutine("StartBossCinematic");
                }
            }
        }
        
        if (isWaitingForNode)

        {
            if (startingNode.playerIsOnPoint)
            {
                // Clearing the flag before starting the coroutine keeps EndBossCinematic from
                // being started again on the next physics step.
                isWaitingForNode = false;
                StartCoroutine("EndBossCinematic");
            }
        }
    }


    IEnumerator StartBossCinematic()
    {
        playerSR.sortingLayerName = "LanternFront";


        if (lineAnim != null)
        {
            lineAnim.SetTrigger("disappear");
        }
        runController.pausedBlend = 0;

        //appear
        if (isRennai)
        {
            bossAnim.SetTrigger("appear");
            bossAnim.SetBool("isVisible", true);
        }

        Audiomanager.audioManager.ChangeMusic(musicBoss);

        if(!isRennai)
            shake.Shake(3.5f, 0.15f,1);


        //ready
        bossAnim.SetTrigger("ready");

        // dialogueDelay gives the ready animation time to play before the dialogue opens.
        yield return new WaitForSeconds(dialogueDelay);


        //dialog
        dialogueManager.StartDialogue(dialogue);

        //feu

        lantern.state = LanternState.goingToCenter;
        camController.state = CameraState.goingToCenter;

        // From here on, FixedUpdate checks startingNode on each physics step.
        isWaitingForNode = true;
        Audiomanager.audioManager.Play(feuCombatAllume, 1f);
        yield return new WaitForSeconds(2.5f);

        if (!isRennai)
        {
            shake.Shake(2, 0.035f,1);
        }

    }

    public IEnumerator EndBossCinematic()
    {
        // Only Rennai starts the fire's boss states here, with a single state; other bosses leave
        // the fire manager untouched.
        if (isRennai)
        {
            lantern.fireManager.InitializeBossStates(1);
            lantern.fireManager.Burst();
            lantern.fireManager.StartBossFight();
        }

        yield return new WaitForSeconds(readyDelay);

        // Close runs as a coroutine on the transition screen's own component.
        transitionScreen.StartCoroutine("Close");



    }


}
