/*
 * Each frame, measures the 2D distance to the player and, within minimumDistance, shows the arrow
 * and sets detectsPlayer, clearing both outside it. A mouse-button release while in range, with no
 * dialogue running and the game in the playing state, starts this agent's dialogue on the shared
 * DialogueManager and marks hasBeenActivated.
 */
using UnityEngine;

public class DialogueAgent : MonoBehaviour
{
    public Dialogue dialogue;
    public GameObject arrow;
    public Transform playerTransform;
    public DialogueManager dialogueManager;

    public float minimumDistance;
    float distance;

    public bool detectsPlayer;

    public bool hasBeenActivated;

    private void Update()
    {
        distance = Vector2.Distance(transform.position, playerTransform.position);
        if (distance < minimumDistance)
        {
            if (!arrow.activeInHierarchy)
            {
                arrow.SetActive(true);
            }

            if (!detectsPlayer)
            {
                detectsPlayer = true;
            }

            
        }
        else
        {
            if (arrow.activeInHierarchy)
            {
                arrow.SetActive(false);
            }

            if (detectsPlayer)
            {
                detectsPlayer = false;
            }
            


        }


        // StartDialogue sets dialogueHasStarted and pauses the game, so these checks stop further
        // clicks from restarting the dialogue until it ends.
        if (detectsPlayer && Input.GetMouseButtonUp(0) && !dialogueManager.dialogueHasStarted && GameManager.gameState == GameState.playing)
        {
                dialogueManager.StartDialogue(dialogue);
                if (!hasBeenActivated)
                {
                    hasBeenActivated = true;
                }

        }




    }




}
