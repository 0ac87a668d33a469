/*
 * Guides the player onto playerPoint, either when the player dashes while the cursor is over
 * marcsLayer or, unless doesntDrag, on its own two seconds after waiting begins with no dialogue
 * running. Its isWaitingForPlayer flag is read by the lantern to play a waiting animation, and in
 * node systems it turns the player's animation toward the cursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartingNode : MonoBehaviour
{
    public Transform playerTransform;
    public DialogueManager dialogueManager;
    public SpriteRenderer localSR;
    public LayerMask marcsLayer;
    public KeyCode dash;
    public float overlapCircleSize;

    Vector2 mousePos;

    public bool movesPlayer;
    public float playerSmoothness;

    [Header("Cinematics")]

    public bool playerIsOnPoint;
    public bool isWaitingForPlayer;
    public Transform playerPoint;
    bool triggerOnce = true;

    bool triggerOnce2;
    public bool doesntDrag;

    public bool isNodeSystem;

    // Update is called once per frame
    void Update()
    {
        mousePos = (Camera.main.ScreenToWorldPoint(Input.mousePosition));

        float _playerDistanceFromPoint = Vector2.Distance(playerPoint.position, playerTransform.position);
        // Within 0.05 units the pull ends; the first time the player is farther, the node starts
        // waiting, and triggerOnce keeps that from happening again.
        if(_playerDistanceFromPoint < 0.05f)
        {
            movesPlayer = false;
            playerIsOnPoint = true;
            isWaitingForPlayer = false;
        }
        else if(_playerDistanceFromPoint > 0.05f && triggerOnce)
        {
            triggerOnce = false;
            playerIsOnPoint = false;
            isWaitingForPlayer = true;
        }

        if (movesPlayer)
        {
            // Each frame closes a share of the gap: at deltaTime 0.02 and playerSmoothness 5, ten
            // percent of the remaining distance.
            playerTransform.position = Vector3.Lerp(playerTransform.position, playerPoint.position, Time.deltaTime * playerSmoothness);
        }

        if(!movesPlayer && !dialogueManager.dialogueHasStarted)
        {
            if (Physics2D.OverlapCircle(mousePos, overlapCircleSize, marcsLayer) != null)
            {
                if(Input.GetKeyUp(dash))
                {
                    movesPlayer = true;
                }
            }

            // triggerOnce2 starts the timed drag once; after its two seconds the player is pulled
            // even without a dash.
            if(!triggerOnce2 && !doesntDrag)
            {
                StartCoroutine("WaitAndDrag");
                triggerOnce2 = true;
            }
        }

        if (isNodeSystem)
        {
            RotatePlayer();
        }
    }

    IEnumerator WaitAndDrag()
    {
        yield return new WaitForSeconds(2);
        movesPlayer = true;
    }

    void RotatePlayer()
    {
        float _cursorRotation = playerTransform.GetComponent<PlayerController>().GetAngleForRotator();
        Animator _playerAnim = playerTransform.GetComponent<Animator>();

        // Angles are negative degrees; -90 falls in the up range and gives Blend 0.333.
        if (_cursorRotation < -295 || _cursorRotation >= -65) //droite
        {
            _playerAnim.SetFloat("Blend", 1);
        }
        else if (_cursorRotation < -65 && _cursorRotation >= -115) // haut
        {
            _playerAnim.SetFloat("Blend", 0.333f);
        }
        else if (_cursorRotation < -115 && _cursorRotation >= -245) //gauche
        {
            _playerAnim.SetFloat("Blend", 0);
        }
        else if (_cursorRotation < -245 && _cursorRotation >= -295) //bas
        {
            _playerAnim.SetFloat("Blend", 0.666f);
        }
    }
}
