using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnigmeManager : MonoBehaviour
{
    public float timeBetweenLightUp;
    public int numberOfBrokenTotem;
    public List<GameObject> itemsToLightUp;
    bool isSolved;

    public GameObject player;
    public PlayerCinematic cinematicPlayer;
    public LanternFireManager fireManager;
    public Gerbe gerbe;
    public int states;

    [Header("StartingNode")]
    public bool isWaitingForNode;
    public StartingNode startingNode;

    public GameObject nodeToRemove;

    [Header("Cinematic")]
    public DialogueManager dialogueManager;
    public Dialogue startingDialogue;
    public Transform startTransform;
    public Transform stopTransform;
    public Vector2 playerDirection;
    public float playerSpeed;
    public float blendValue;


    public Transform playerEndPosition;
    public bool startIsLeft;

    public List<AvailableNodes> nodesToDeactivate;


    bool triggerOnce;

    [Header("EndCinematic")]
    public Animator playerAnim;
    public LanternBehavior lantern;

    public float lanternDisappearDelay;
    public CinematicLanternManager cinematicLantern;
    public float lanternRaisingAnimationDelay;
    public Transform lanternUpPoint;

    public SpriteRenderer playerSR;




    private void Start()
    {
        // The state count reaches the fire manager before Update reads isAtLastState.
        fireManager.InitializeEnigmaStates(states);

        GameManager.gameState = GameState.paused;

        player.SetActive(false);
        isWaitingForNode = false;

        cinematicPlayer.transform.position = startTransform.position;

        // startIsLeft negates the speed: with playerSpeed 2, StartWalking gets -2.
        if (startIsLeft)
        {
            cinematicPlayer.StartWalking(playerDirection, -playerSpeed);

        }
        else
        {
            cinematicPlayer.StartWalking(playerDirection, playerSpeed);

        }

        dialogueManager.StartDialogue(startingDialogue);
    }
    private void Update()
    {

        #region HERE WE WAIT FOR THE END OF THE FIRE ANIM OF THE BOSS TO SPAWN THE STARTINGNODE, THEN WE WAIT THE PLAYER TO GO TO THE ENDINGNODE


        // Runs when the fire reaches its last state and the starting node isn't already being
        // awaited; it pauses play and reveals the node.
        if (fireManager.isAtLastState && !isWaitingForNode)
        {
            isSolved = true;
            GameManager.gameState = GameState.paused;

            startingNode.gameObject.SetActive(true);
            isWaitingForNode = true;

            foreach(AvailableNodes _nodes in nodesToDeactivate)
            {
                // Listed nodes are marked unavailable and their neighbour lists cleared.
                _nodes.isDisponible = false;
                _nodes.availableNodes = null;
            }

            
            if (nodeToRemove != null)
            {
                nodeToRemove.SetActive(false);
            }

        }
        #endregion
        #region HERE YOU START TO WALK ON THE DRAGONFIRE
        // The handoff is checked only when playerDirection.x is negative. With startIsLeft it
        // happens once x exceeds stopTransform's x, otherwise once x falls below it.
        if (playerDirection.x < 0)
        {
            if (startIsLeft)
            {
                // The !player.activeInHierarchy test makes the swap happen only once, since the
                // real player stays active afterwards.
                if (cinematicPlayer.transform.position.x > stopTransform.position.x && !player.activeInHierarchy)
                {
                    cinematicPlayer.StopWalking();
                    player.SetActive(true);
                    cinematicPlayer.gameObject.SetActive(false);
                }
            }


            else if (cinematicPlayer.transform.position.x < stopTransform.position.x && !player.activeInHierarchy)
            {
                cinematicPlayer.StopWalking();
                player.SetActive(true);
                cinematicPlayer.gameObject.SetActive(false);
            }
        }
        #endregion






        

        // triggerOnce allows EndEnigma to start at most once, even if the player stays on the
        // node.
        if (isWaitingForNode && startingNode.playerIsOnPoint && !triggerOnce)
        {
            print("ending");
            StartCoroutine("EndEnigma");

            isWaitingForNode = false;
            triggerOnce = true;

        }
    }

    /// <summary>
    /// Only reads numberOfBrokenTotem: 1 starts the enigma and the light sequence, and 2 and 3 pick
    /// states[1] and states[2]. Any other count only bursts the gerbe.
    /// </summary>
    public void UpdateLights()
    {
        print(numberOfBrokenTotem);

        if(gerbe != null)
        {
            gerbe.Burst();
        }


        if (numberOfBrokenTotem == 1)
        {
            fireManager.StartEnigma();
            StartCoroutine(LightUp());
        }
        else if (numberOfBrokenTotem == 2)
        {
            // fireManager.states needs at least three entries for the third totem to work.
            fireManager.ChangeState(fireManager.states[1]);
        }
        else if (numberOfBrokenTotem == 3)
        {
            fireManager.ChangeState(fireManager.states[2]);
        }

    }

    IEnumerator LightUp()
    {
        // Each toggle waits first: with 4 items and 0.5 s, the last toggles at 2 s.
        foreach (GameObject _item in itemsToLightUp)
        {
            yield return new WaitForSeconds(timeBetweenLightUp);

            if (_item.activeInHierarchy)
            {
                _item.SetActive(false);
            }
            else
            {
                _item.SetActive(true);
            }
        }
    }


    IEnumerator EndEnigma()
    {
        print("raising");
        player.transform.position = playerEndPosition.position;
        isWaitingForNode = false;


        playerAnim.SetBool("isRaisingLantern", true);
        playerAnim.SetBool("isWalking", false);

        // The lantern hides after lanternDisappearDelay, and the cinematic lantern appears
        // lanternRaisingAnimationDelay later.
        yield return new WaitForSeconds(lanternDisappearDelay);
        print("lantern disappears");
        lantern.gameObject.SetActive(false);
        lantern.Disappear();

        yield return new WaitForSeconds(lanternRaisingAnimationDelay);
        print("cinematic lantern appears");
        cinematicLantern.gameObject.SetActive(true);
        cinematicLantern.transform.position = lanternUpPoint.position;
        cinematicLantern.StartCoroutine("BlackenScreen");

        playerSR.sortingLayerName = "LanternFront";
        // Moves the player and cinematic lantern to layer 8 and the player onto the LanternFront
        // sorting layer, so both draw together over the blackened screen.
        cinematicLantern.gameObject.layer = 8 ;
        playerSR.gameObject.layer = 8;
    }

}
