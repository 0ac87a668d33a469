/*
 * Controls a transition panel that follows the camera and shows a text and illustration pair.
 * Start fills it with the opening data and then opens it, pausing play for an opening dialogue if
 * one is set; when opens is false it shows the closing data instead. Close and CloseDeath play the
 * close animation and, after loadingDelay, load loadedScene or reload the active scene. Open,
 * OpenThenTriggerDialogue, Close and CloseDeath all start the door sound half a second in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class TransitionScreenData
{
    public string text;
    public float textSize;
    public Sprite illustration;
}

public class TransitionScreen : MonoBehaviour
{
    public DialogueManager dialogueManager;

    public Camera targetCamera;

    [Header("Animations")]
    public Animator localAnim;

    [Header("Data")]
    public bool opens;

    public bool playsWhenOpening;
    public bool hasOpeningDialogue;
    public Dialogue openingDialogue;
    public TransitionScreenData openingData;

    public bool fadeOutOnClose;
    public bool closes;
    public string loadedScene;
    public float loadingDelay;
    public TransitionScreenData closingData;
    public AudioClip sonPorte;

    /// <summary>
    /// Holds whichever data object is on screen; the comparison is by reference, so ChangeData is
    /// skipped when that object is already shown.
    /// </summary>
    private TransitionScreenData currentData;

    [Header("Data Holders")]
    public TextMeshPro transitionText;
    public SpriteRenderer illustrationSR;

    private void ChangeData(TransitionScreenData _newData)
    {
        currentData = _newData;
        transitionText.text = _newData.text;
        transitionText.fontSize = _newData.textSize;
        illustrationSR.sprite = _newData.illustration;
    }

    public void Open()
    {
        StartCoroutine(PlayOpenSound());

        if (currentData != openingData)
        {
            ChangeData(openingData);
        }

        localAnim.SetTrigger("open");

        if (playsWhenOpening)
        {
            // Only this path sets play to resume; OpenThenTriggerDialogue sets the paused state
            // instead.
            GameManager.gameState = GameState.playing;
        }
    }

    public IEnumerator OpenThenTriggerDialogue()
    {
        StartCoroutine(PlayOpenSound());
        GameManager.gameState = GameState.paused;

        if (currentData != openingData)
        {
            ChangeData(openingData);
        }

        localAnim.SetTrigger("open");

        // One fixed second passes between the open trigger and the dialogue start.
        yield return new WaitForSeconds(1f);
        
        dialogueManager.StartDialogue(openingDialogue);
    }

    public IEnumerator Close()
    {
        StartCoroutine(PlayOpenSound());
        if (currentData != closingData)
        {
            ChangeData(closingData);
        }

        if (fadeOutOnClose)
        {
            Audiomanager.audioManager.StartFadeOut(.7f);
        }

        localAnim.SetTrigger("close");

        // loadingDelay is the time between the close trigger and the scene load.
        yield return new WaitForSeconds(loadingDelay);     

        SceneManager.LoadScene(loadedScene);
    }
    public IEnumerator CloseDeath()
    {
        StartCoroutine(PlayOpenSound());
        // The death transition shows the opening data, not closingData.
        if (currentData != openingData)
        {
            ChangeData(openingData);
        }

        localAnim.SetTrigger("close");

        yield return new WaitForSeconds(loadingDelay);

        // Reloads the active scene by name rather than loading loadedScene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }
    public IEnumerator PlayOpenSound()
    {
        yield return new WaitForSeconds(.5f);
        Audiomanager.audioManager.Play(sonPorte, 0.85f);

    }
    public void Start()
    {
        // Opening data is applied first, so currentData is already set when Open or the dialogue
        // path compares against it.
        ChangeData(openingData);

        if (opens)
        {
            if (hasOpeningDialogue)
            {
                StartCoroutine("OpenThenTriggerDialogue");
            }
            else
            {
                Open();
            }


        }
        else
        {
            // A screen that does not open shows the closing data and fires the change trigger
            // instead.
            ChangeData(closingData);
            localAnim.SetTrigger("change");
        }
    }

    private void FixedUpdate()
    {
        // Copies the camera's x and y but keeps its own z, holding its depth while tracking the
        // view.
        transform.position = new Vector3(targetCamera.transform.position.x, targetCamera.transform.position.y, transform.position.z);
    }
}
