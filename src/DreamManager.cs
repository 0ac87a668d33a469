/*
 * Runs a dream scene's opening. Start pauses the game, gathers the lantern sprite and transition
 * particles, and either plays EnterCinematic or hides the black screen. EnterCinematic sets a
 * strong chromatic aberration that FixedUpdate then lowers each physics step. It fades the black
 * screen, shows the running player and starts the opening dialogue. FixedUpdate also watches the
 * dialogue manager's current sentence and opens the door, with a camera shake, when it matches
 * textForDoorOpening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

public class DreamManager : MonoBehaviour
{
    public float particleSize;
    public float particleLifeTime;


    public bool startsWithCinematic;

    public GameObject player;

    [Header("Post Processing")]

    public PostProcessingProfile postProcessingProfile;
    /// <summary>
    /// The settings are edited here and reach the profile only when assigned back to
    /// chromaticAberration.settings, which EnterCinematic and FixedUpdate both do after changing
    /// them.
    /// </summary>
    public ChromaticAberrationModel.Settings chromaticSettings;
    public float chromaticValue;

    [Header("Starting Cinematic")]

    bool isShifting;

    public float minAberration;
    public float shiftValue;

    public float timeBeforeOpening;
    public float timeBeforeDoorFramesDisappear;
    public ParticleSystem transitionPS;
    /// <summary>
    /// Cached in Start; writing startLifetime and startSize through it changes the transition
    /// particle system.
    /// </summary>
    ParticleSystem.MainModule transitionPSMainModule;
    public float startParticleSize;
    public float startParticleLifeTime;
    public Animator blackScreenAnim;
    public float timeBeforePlayerApparition;
    public GameObject playerRun;
    public Animator openedDoorAnim;
    public SpriteRenderer playerRunSR;
    public SpriteRenderer lanternSR;

    [Header("Starting Dialogue")]

    public Dialogue startingDialogue;
    public DialogueManager dialogueManager;

    public RunCameraShake shake;

    bool triggerOnce;

    public float doorShakeDelay;
    public float doorShakeDuration;

    public string textForDoorOpening;
    private void Start()
    {
        if (GameManager.gameState != GameState.paused)
        {
            GameManager.gameState = GameState.paused;
        }

        // FindObjectOfType needs a LanternBehavior in the scene, and its localSR is used for the
        // layer changes in EnterCinematic.
        lanternSR = FindObjectOfType<LanternBehavior>().localSR;

        playerRun.SetActive(false);

        transitionPS = GameObject.Find("TransitionParticles").GetComponent<ParticleSystem>();

        if (transitionPS == null)
        {
            print("No Transition Particle System !");
            transitionPS = new ParticleSystem();
        }
        
        
        transitionPSMainModule = transitionPS.main;

        if (startsWithCinematic)
        {
            StartCoroutine("EnterCinematic");

        }
        else
        {
            blackScreenAnim.gameObject.SetActive(false);
        }

    }






    IEnumerator EnterCinematic()
    {
        // The lantern draws on the LanternFront sorting layer while the black screen is up and
        // returns to Player&Environment at the end.
        lanternSR.sortingLayerName = "LanternFront";
        blackScreenAnim.SetBool("isVisible", true);

        chromaticSettings.intensity = chromaticValue;
        // Hands the aberration decay over to FixedUpdate, which clears the flag once intensity
        // drops below minAberration.
        isShifting = true;



        postProcessingProfile.chromaticAberration.settings = chromaticSettings;

        yield return new WaitForSeconds(timeBeforeOpening);

        transitionPSMainModule.startLifetime = particleLifeTime;

        transitionPSMainModule.startSize = particleSize;

        blackScreenAnim.SetBool("isVisible", false);
        // After the fade the cinematic waits both delays back to back, for example 1 + 0.5 = 1.5
        // s, before the runner appears.
        yield return new WaitForSeconds(timeBeforeDoorFramesDisappear);

        yield return new WaitForSeconds(timeBeforePlayerApparition);


        playerRun.SetActive(true);


        // StartDialogue pauses the game; whether play resumes afterwards depends on the dialogue's
        // resumesPlaying flag.
        dialogueManager.StartDialogue(startingDialogue);

        // The sorting and layer changes wait until the end of this frame, after the runner has
        // been activated.
        yield return new WaitForEndOfFrame();

        playerRunSR.sortingLayerName = "Player&Environment";
        playerRun.layer = 0;

        playerRunSR.gameObject.layer = 0;


        lanternSR.sortingLayerName = "Player&Environment";
        lanternSR.gameObject.layer = 0;
    }


    public IEnumerator OpenThoughtDoor()
    {
        

        // FixedUpdate starts this coroutine every physics step while the sentence matches, so
        // triggerOnce lets only the first run trigger the door and shake.
        if (!triggerOnce)
        {
            openedDoorAnim.SetTrigger("open");

            triggerOnce = true;
            yield return new WaitForSeconds(doorShakeDelay);

            shake.Shake(doorShakeDuration, 0.07f, 1f);
        }

    }








    private void FixedUpdate()
    {
        if (isShifting)
        {
            // With chromaticValue 1, shiftValue 0.01 and minAberration 0.2, intensity falls 0.01
            // per physics step and the decay stops after about 81 steps.
            chromaticSettings.intensity -= shiftValue;

            postProcessingProfile.chromaticAberration.settings = chromaticSettings;

            if (chromaticSettings.intensity < minAberration)
            {
                isShifting = false;
            }

        }


        // A plain string comparison every physics step; it holds for as long as that sentence
        // stays current.
        if (dialogueManager.sentence == textForDoorOpening)
        {
            StartCoroutine("OpenThoughtDoor");
        }

    }

}
