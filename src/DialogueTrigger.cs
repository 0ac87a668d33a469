/*
 * Starts its assigned dialogue on the linked DialogueManager whenever TriggerDialogue is called.
 */
using UnityEngine;

public class DialogueTrigger : MonoBehaviour
{
    public Dialogue dialogue;
    public DialogueManager dialogueManager;

    public void TriggerDialogue()
    {
        dialogueManager.StartDialogue(dialogue);
    }



}
