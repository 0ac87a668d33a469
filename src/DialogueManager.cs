/*
 * Runs a dialogue as a queue of sentences. StartDialogue pauses the game and loads names,
 * portraits and sentences into three queues. DisplayNextSentence takes one of each and types the
 * sentence a letter at a time. Clicks in Update either finish the sentence being typed or move to
 * the next. Once the sentences run out, EndDialogue hides the box, waits one second and fires the
 * effects flagged on the dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DialogueManager : MonoBehaviour
{
    public TextMeshPro dialogueText;
    public TextMeshPro nameText;
    public SpriteRenderer dialoguePortrait;

    public GameObject dialogueBox;

    /// <summary>
    /// The three queues are dequeued in lockstep, one entry each per sentence, so a dialogue needs
    /// at least as many names and portraits as sentences; Queue.Dequeue throws on an empty queue.
    /// </summary>
    private Queue<string> sentencesQueue = new Queue<string>();
    private Queue<string> namesQueue = new Queue<string>();
    private Queue<Sprite> portraitsQueue = new Queue<Sprite>();

    private Dialogue currentDialogue;

    public TransitionScreen transitionScreen;
    public CinematicLanternManager lanternManager;
    public BossEndCinematicManager bossEndManager;
    public WorldStartCinematicManager worldCinematicManager;

    public CavernManager cavernManager;
    public DreamManager dreamManager;
    public Camera targetCamera;
    public float letterDelay;
    public string sentence;

    bool sentenceFullyDisplayed;

    public bool dialogueHasStarted;

    public FireCinematicManager fireCinematic;
    public RennaiCinematicManager rennaiCinematic;

    bool destructionOnce;
    public void StartDialogue(Dialogue _dialogue)
    {
        // Reset on every start: a 40-letter sentence takes about 40 × 0.025 = 1 s to type.
        letterDelay = 0.025f;
        GameManager.gameState = GameState.paused;

        currentDialogue = _dialogue;
        dialogueBox.SetActive(true);
        sentence = null;
        sentencesQueue.Clear();
        namesQueue.Clear();
        portraitsQueue.Clear();
        dialogueHasStarted = true;


        foreach (string name in _dialogue.names)
        {
            namesQueue.Enqueue(name);

        }

        foreach (Sprite portrait in _dialogue.portraits)
        {
            portraitsQueue.Enqueue(portrait);

        }

        foreach (string sentence in _dialogue.sentences)
        {
            sentencesQueue.Enqueue(sentence);

        }




        DisplayNextSentence();

    }



    public void DisplayNextSentence()
    {

        if (sentencesQueue.Count == 0)
        {
            // Started by name, so the coroutine must keep the name EndDialogue.
            StartCoroutine("EndDialogue");
            return;
        }

        nameText.text = namesQueue.Dequeue();
        dialoguePortrait.sprite = portraitsQueue.Dequeue();
        sentence = sentencesQueue.Dequeue();

        // Stops the previous TypeSentence before the new one starts; two typers would interleave
        // letters into the same text.
        StopAllCoroutines();
        StartCoroutine(TypeSentence(sentence));
    }

    IEnumerator EndDialogue()
    {
        // The transition screen and lantern effects start as the box hides, before the one-second
        // wait; every other effect runs after it.
        dialogueBox.SetActive(false);

        if (currentDialogue.closesTransitionScreen)
        {
            transitionScreen.StartCoroutine("Close");
        }

        if (currentDialogue.closesCinematic && lanternManager != null)
        {
            lanternManager.StartCoroutine("BecomeWhiteAndClose");
        }

        yield return new WaitForSeconds(1f);

        if (currentDialogue.resumesPlaying)
        {
            GameManager.gameState = GameState.playing;
        }

        if (currentDialogue.endsBossCinematic)
        {
            bossEndManager.LightLanternNode();
        }

        if (currentDialogue.startsWorldCinematic && !worldCinematicManager.cinematicStarted)
        {
            worldCinematicManager.StartCoroutine("StartCinematic");
        }

        if (currentDialogue.lightsArrows)
        {
            if (cavernManager != null)
            {
                cavernManager.LightArrows();
            }

            if (fireCinematic != null)
            {
                fireCinematic.LightArrows(true);
            }
        }

        if (currentDialogue.isFireCinematic && fireCinematic.canNext)
        {
            fireCinematic.NextAnim();
        }

        if (currentDialogue.startsRennaiCinematic)
        {
            rennaiCinematic.StartCoroutine("RennaiCinematic");
        }
        // destructionOnce limits the destruction cinematic to one start for the lifetime of this
        // manager, however many dialogues carry the flag.
        if (currentDialogue.startsDestructionCinematic && !destructionOnce)
        {
            rennaiCinematic.StartCoroutine("DestructionCinematic");
            destructionOnce = true;
        }

        // Cleared only after the wait. Clicks during the closing second are ignored, as the box is
        // hidden.
        dialogueHasStarted = false;
    }


    /// <summary>
    /// Appends to the text rather than rebuilding it, so Update can tell a finished sentence by
    /// comparing the text with sentence.
    /// </summary>
    IEnumerator TypeSentence(string _sentence)
    {
        dialogueText.text = string.Empty;
        foreach (char letter in _sentence.ToCharArray())
        {
            dialogueText.text += letter;
            yield return new WaitForSeconds(letterDelay);
        }
    }



    private void Update()
    {

        // The activeSelf check ignores clicks once EndDialogue has hidden the box, even though
        // dialogueHasStarted is still true.
        if (Input.GetMouseButtonDown(0) && dialogueHasStarted && dialogueBox.activeSelf)
        {
            // First click while "Hello" shows "Hel": the full text is set and typing stops. Next
            // click: the text equals sentence, so the next sentence loads.
            if (dialogueText.text == sentence)
            {
                sentenceFullyDisplayed = true;
            }
            else
            {
                sentenceFullyDisplayed = false;
            }

            if (sentenceFullyDisplayed)
            {
                DisplayNextSentence();
            }
            else
            {
                dialogueText.text = sentence;
                // Without stopping TypeSentence, it would keep appending letters after the full
                // text, giving "Hellolo".
                StopAllCoroutines();
            }
  
        }

        
    }


    private void FixedUpdate()
    {
        // Follows the camera in x and y but keeps its own z, so the box stays on screen at its own
        // depth.
        transform.position = new Vector3(targetCamera.transform.position.x, targetCamera.transform.position.y, transform.position.z);

    }
}
