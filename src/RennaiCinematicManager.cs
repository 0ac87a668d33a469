/*
 * Drives three scripted sequences in one scene: an opening fade from black with chromatic
 * aberration, Rennai's descent and dialogue, and the lantern destruction. Start caches the
 * transition particle module and runs the opening when startsWithCinematic is set; the other two
 * are public coroutines for callers to start. Each sequence ends by handing a Dialogue to the
 * shared DialogueManager. After the opening sets the aberration, FixedUpdate lowers it step by
 * step while the isShifting flag is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;


public class RennaiCinematicManager : MonoBehaviour
{
    // STARTING CINEMATIC

    public float particleSize;
    public float particleLifeTime;
    public bool startsWithCinematic;

    [Header("Post Processing")]
    public PostProcessingProfile postProcessingProfile;
    /// <summary>
    /// Working copy of the aberration settings struct; edits only reach the effect once assigned
    /// back to the profile's chromaticAberration.settings.
    /// </summary>
    public ChromaticAberrationModel.Settings chromaticSettings;
    public float chromaticValue;

    [Header("Starting Cinematic")]
    private bool isShifting = false;
    public float minAberration;
    public float shiftValue;
    public float timeBeforeOpening;
    public float timeBeforeDialogue;
    public ParticleSystem transitionPS;
    /// <summary>
    /// Main-module wrapper; writing startSize or startLifetime through it changes the live particle
    /// system.
    /// </summary>
    private ParticleSystem.MainModule transitionPSMainModule;
    public float startParticleSize;
    public float startParticleLifeTime;
    public Animator blackScreenAnim;
    public Animator mainDoorAnim;

    [Header("Starting Dialogue")]
    public Dialogue startingDialogue;
    public DialogueManager dialogueManager;

    [Header("Rennai Cinematic")]
    public float rennaiAppearanceDelay;
    public Animator rennaiAnim;
    public Transform rennaiTransform;
    public float rennaiSpeed;
    public float rennaiDelay;
    public float rennaiSpeakingDelay;
    public Dialogue rennaiDialogue;
    public Animator glypheAnim;
    public Transform stopPosition;

    [Header("DestructionCinematic")]
    public float destructionDelay;
    public float lanternDisappearanceDelay;
    public float finalDialogueDelay;
    public Dialogue finalDialogue;
    public GameObject lantern;
    public LanternFireManager fireManager;
    public SpriteRenderer rennaiSR;
    public AudioClip rennaiMusic;

    public RunCameraShake shake;

    private bool triggerOnce = false;
    public float doorShakeDelay;
    public float doorShakeDuration;

    private void Start()
    {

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
            // Without the opening sequence, the black screen is hidden straight away.
            blackScreenAnim.gameObject.SetActive(false);
        }

        // Lantern and fire manager are looked up here, replacing any Inspector assignment.
        lantern = GameObject.Find("FireCinematicLantern");
        fireManager = FindObjectOfType<LanternFireManager>();
    }

    // ======================== Starting Cinematic ========================

    private IEnumerator EnterCinematic()
    {
        blackScreenAnim.SetBool("isVisible", true);
        chromaticSettings.intensity = chromaticValue;
        // Turns on the per-physics-step decay in FixedUpdate; the profile is written here so the
        // full starting intensity applies before the first decay step.
        isShifting = true;
        postProcessingProfile.chromaticAberration.settings = chromaticSettings;

        yield return new WaitForSeconds(timeBeforeOpening);
        // Particle lifetime and size switch to the configured values at the moment the black
        // screen starts to fade out.
        transitionPSMainModule.startLifetime = particleLifeTime;
        transitionPSMainModule.startSize = particleSize;
        blackScreenAnim.SetBool("isVisible", false);

        yield return new WaitForSeconds(timeBeforeDialogue);

        dialogueManager.StartDialogue(startingDialogue);

    }

    // ======================== Rennai Cinematic ========================


    public IEnumerator RennaiCinematic()
    {
        print("Starting Rennai Cinematic");
        StartCoroutine("OpenMainDoor");

        Audiomanager.audioManager.StartFadeOut(2f);


        glypheAnim.SetBool("isLit", true);
        yield return new WaitForSeconds(rennaiAppearanceDelay);

        // Moves Rennai down by rennaiSpeed every rennaiDelay seconds until it is below
        // stopPosition. Example: start y 10, stop y 7, speed 1 gives four steps (9, 8, 7, 6),
        // because 7 is not below 7; one more wait follows the last step.
        for (int i = 0; i != 1;)
        {
            rennaiTransform.position = new Vector3(rennaiTransform.position.x, rennaiTransform.position.y - rennaiSpeed, rennaiTransform.position.z);
            if (rennaiTransform.position.y < stopPosition.position.y)
            {
                i = 1;
            }
            yield return new WaitForSeconds(rennaiDelay);
        }
        // The stop trigger fires only after the loop has ended.
        rennaiAnim.SetTrigger("stop");

        yield return new WaitForSeconds(rennaiSpeakingDelay);
        dialogueManager.StartDialogue(rennaiDialogue);
    }

    // ======================== Destruction Cinematic ========================


    public IEnumerator DestructionCinematic()
    {
        yield return new WaitForSeconds(destructionDelay);
        Audiomanager.audioManager.StartFadeIn(0f, 1f, 2f, rennaiMusic);
        print("Destroying !");
        // Rennai's sprite moves to the LanternFront sorting layer for the destruction animation.
        rennaiSR.sortingLayerName = "LanternFront";
        rennaiAnim.SetTrigger("destruction");
        // Detaching the fire from its parent means a later deactivation of that parent no longer
        // hides it.
        fireManager.transform.parent = null;
        // Burst comes 0.9 s before the extinguish, so the total wait from here to hiding the
        // lantern equals lanternDisappearanceDelay.
        yield return new WaitForSeconds(lanternDisappearanceDelay - 0.9f);
        fireManager.Burst();
        yield return new WaitForSeconds(0.9f);
        fireManager.Extinguish();
        lantern.SetActive(false);
        yield return new WaitForSeconds(finalDialogueDelay);
        dialogueManager.StartDialogue(finalDialogue);

    }

    public IEnumerator OpenMainDoor()
    {
        // triggerOnce makes later starts do nothing, so the door opens and shakes once per
        // component lifetime.
        if (!triggerOnce)
        {
            print("opening main door");
            mainDoorAnim.SetTrigger("open");
            triggerOnce = true;
            yield return new WaitForSeconds(doorShakeDelay);
            shake.Shake(doorShakeDuration, 0.07f, 1f);
        }
    }

    // ======================== Update ========================

    private void FixedUpdate()
    {
        if (isShifting)
        {
            // Drops by shiftValue each physics step and stops once below minAberration. Example: 1
            // with shift 0.25 and min 0.4 goes 0.75, 0.5, 0.25, stopping after three steps.
            chromaticSettings.intensity -= shiftValue;
            postProcessingProfile.chromaticAberration.settings = chromaticSettings;
            if (chromaticSettings.intensity < minAberration)
            {
                isShifting = false;
            }
        }
    }
}
