/*
 * Runs a world's opening: the player walks behind the rising lantern, the colour grading moves
 * from dreamLUT to worldLUT, and control passes to the running player. Start sets the first
 * particle, aberration and LUT values and mutes the listener for three seconds. StartCinematic is
 * public and sets cinematicStarted, which FixedUpdate uses to launch StopCinematic once the
 * walking player passes playerTarget. Alongside it, GraphicCinematic drives particles and
 * post-processing from curves. StopCinematic then swaps the cinematic player for the run player
 * and hands the camera and lantern over to the run.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;

public class WorldStartCinematicManager : MonoBehaviour
{
    [Header("Objects")]
    public Animator playerCinematicAnim;
    public PlayerCinematic playerCinematic;
    public GameObject playerRun;
    public LanternBehavior lantern;
    public Transform lanternFirstTarget;
    public RunCameraController cameraController;
    public ParticleSystem particles;
    /// <summary>
    /// Main-module wrapper; setting startSize or startLifetime through it changes the live particle
    /// system, as do transitionMain and blackMain.
    /// </summary>
    public ParticleSystem.MainModule particlesMain;

    [Header("Cinematic")]
    public float lanternStartingSpeed;
    public float playerWalkingDelay;
    public float playerWalkingSpeed;
    bool isShiftingCamera = false;

    public AudioSource mainTheme;
    public Animator mainDoorAnim;
    public float doorOpeningDelay;

    public Transform playerTarget;
    public float playerReadyDelay;
    public float runStartingDelay;
    public Animator titleAnim;

    public GameObject blackParticles;
    public ParticleSystem blackParticlesSystem;
    private ParticleSystem.MainModule blackMain;




    public Animator blackScreenAnim;

    [Header("Particles")]
    public float particleStartingSize;
    public float particleStartingLifeTime;
    public float chromaticStartIntensity;

    [Header("Run Camera")]
    public float runCameraLanternCoef;

    public ParticleSystem transitionParticles;
    public ParticleSystem.MainModule transitionMain;

    public bool cinematicStarted = false;
    public float musicDelay;
    public AudioSource boum;

    public RunCameraShake shake;
    public float shakeDelay;
    public float waitDelay;

    public AudioListener audioListener;

    [Header("Graphic Cinematic")]
    public float timerLength;
    public AnimationCurve transitionCurve;
    public AnimationCurve lifeTimeCurve;
    public AnimationCurve sizeCurve;
    public AnimationCurve positionCurve;
    public AnimationCurve blackSizeCurve;
    public SpriteRenderer playerSR;
    public SpriteRenderer lanternSR;
    public Texture2D dreamLUT;
    public Texture2D worldLUT;
    public AnimationCurve LUTCurve;
    public LanternFireManager lanternFire;
    public int timeForSRLantern;
    public int timeForSRPlayer;
    public int timeForLUTChanging;
    public PostProcessingProfile postProcessingProfile;
    /// <summary>
    /// Both settings are struct copies; each change takes effect only when assigned back to
    /// postProcessingProfile.
    /// </summary>
    public ChromaticAberrationModel.Settings chromaticSettings;
    public UserLutModel.Settings lutSettings;
    public AnimationCurve chromaticCurve;

    public AudioClip runMusic;

    [Range(0f, 1f)]
    public float volumeRunMusic;

    public float currentTimer = 0f;
    public float startRunDelay;
    public float startSmoothness;
    public float runSmoothness;
    public float titleTime;

    public GameObject cinematicWall;
    public LanternMover lanternMover;

    void Start()
    {
        audioListener = FindObjectOfType<AudioListener>();
        playerCinematicAnim.SetFloat("Blend", 1f);
        particlesMain = particles.main;
        particlesMain.startSize = particleStartingSize;
        particlesMain.startLifetime = particleStartingLifeTime;

        // The wall stays off through the cinematic and is turned on when the run starts in
        // StopCinematic.
        cinematicWall.SetActive(false);

        chromaticSettings.intensity = chromaticStartIntensity;
        postProcessingProfile.chromaticAberration.settings = chromaticSettings;

        transitionParticles = GameObject.Find("TransitionParticles").GetComponent<ParticleSystem>();
        transitionMain = transitionParticles.main;

        // Parenting the transition particles to the camera keeps them in view while the camera
        // moves.
        transitionParticles.transform.parent = cameraController.transform;

        blackMain = blackParticlesSystem.main;

        lutSettings.lut = dreamLUT;
        // Contribution starts at the curve's value at time 0, and the dream LUT stays set until
        // GraphicCinematic swaps it.
        lutSettings.contribution = LUTCurve.Evaluate(0f);
        postProcessingProfile.userLut.settings = lutSettings;

        StartCoroutine("SmallSilence");
    }


    private void FixedUpdate()
    {
        if (isShiftingCamera)
        {
            // Closes a Time.deltaTime/10 fraction of the gap to 1 each step, so it would never
            // reach 1 exactly; it snaps once under 1.1. Example: from 18 with a 0.02 s step, each
            // step removes 0.2% of the gap, about 0.034 at first.
            cameraController.cinematicSmooth = Mathf.Lerp(cameraController.cinematicSmooth, 1, Time.deltaTime / 10);
            if (cameraController.cinematicSmooth < 1.1f)
            {
                cameraController.cinematicSmooth = 1;
                isShiftingCamera = false;
            }
        }

        // This condition is checked every physics step, but StopCinematic clears cinematicStarted
        // before its first yield, so it is started only once per crossing.
        if (playerCinematic.transform.position.y > playerTarget.position.y && cinematicStarted)
        {
            StartCoroutine("StopCinematic");
        }
    }

    IEnumerator SmallSilence()
    {
        // Everything heard through this listener is silent for the first three seconds of the
        // scene.
        audioListener.enabled = false;
        yield return new WaitForSeconds(3);
        audioListener.enabled = true;
    }
    public IEnumerator StartCinematic()
    {
        // Setting this first arms the FixedUpdate check that ends the cinematic.
        cinematicStarted = true;
        yield return new WaitForSeconds(doorOpeningDelay);
        mainDoorAnim.SetTrigger("open");
        yield return new WaitForSeconds(shakeDelay);

        // The graphic transition runs in parallel with the rest of this sequence from this point
        // on.
        StartCoroutine("GraphicCinematic");

        shake.Shake(2.3f, 0.02f, 1);

        yield return new WaitForSeconds(waitDelay);

        cameraController.cinematicFollowing = true;

        lantern.ChangeTarget(lanternFirstTarget.position, lanternStartingSpeed);
        lantern.StartCoroutine("RaiseAndLead");

        print("Raising Lantern Cinematic Start");
        yield return new WaitForSeconds(playerWalkingDelay);

        // Smoothing jumps to 18, and FixedUpdate then eases it back to 1 through isShiftingCamera.
        cameraController.cinematicSmooth = 18f;
        playerCinematic.StartWalking(lanternFirstTarget.position, playerWalkingSpeed);
        isShiftingCamera = true;

        yield return new WaitForSeconds(musicDelay);
        mainTheme.Play();
        blackScreenAnim.SetTrigger("disappear");


    }
    IEnumerator GraphicCinematic()
    {
        currentTimer = 0f;
        // Runs 100 ticks of timerLength/100 seconds, sampling the curves in seconds up to
        // timerLength. Example: timerLength 5 samples every 0.05 s.
        for (int i = 0; i < 100; i++)
        {
            print("Rentre dedans");
            yield return new WaitForSeconds(timerLength / 100);
            currentTimer += timerLength / 100;
            particlesMain.startLifetime = lifeTimeCurve.Evaluate(currentTimer);
            particlesMain.startSize = sizeCurve.Evaluate(currentTimer);
            transitionMain.startSize = transitionCurve.Evaluate(currentTimer);
            blackMain.startSize = blackSizeCurve.Evaluate(currentTimer);
            // Moves only a Time.deltaTime fraction of the way toward the curve's y each tick, so
            // the particles trail the curve instead of matching it.
            particles.transform.localPosition = Vector3.Lerp(particles.transform.localPosition, new Vector3(particles.transform.localPosition.x, positionCurve.Evaluate(currentTimer), particles.transform.localPosition.z), Time.deltaTime);
            chromaticSettings.intensity = chromaticCurve.Evaluate(currentTimer);
            lutSettings.contribution = LUTCurve.Evaluate(currentTimer);
            postProcessingProfile.userLut.settings = lutSettings;
            postProcessingProfile.chromaticAberration.settings = chromaticSettings;

            // timeForSRLantern and timeForSRPlayer are tick indices from 0 to 99, not seconds; a
            // value outside that range never matches.
            if (i == timeForSRLantern)
            {
                lanternSR.sortingLayerName = "LanternFront";
                lanternFire.ChangeLayer("LanternFront");
            }
            if (i == timeForSRPlayer)
            {
                playerSR.sortingLayerName = "LanternFront";
            }
            // Once the LUT contribution falls to 0.01 or less the texture switches to worldLUT
            // while it barely shows; the lut check keeps the switch to a single time.
            if (lutSettings.contribution <= 0.01f && lutSettings.lut != worldLUT)
            {
                lutSettings.lut = worldLUT;
                postProcessingProfile.userLut.settings = lutSettings;
            }
        }
        // Snaps to the exact end time, since the sum of 100 float increments can drift slightly.
        currentTimer = timerLength;

        // When the sequence ends, both sprites and the lantern fire return to Player&Environment
        // and the transition particles are destroyed.
        playerSR.sortingLayerName = "Player&Environment";
        lanternSR.sortingLayerName = "Player&Environment";
        lanternFire.ChangeLayer("Player&Environment");
        Destroy(transitionParticles.gameObject);

    }

    IEnumerator StopCinematic()
    {
        blackParticles.SetActive(false);
        cinematicStarted = false;
        cameraController.cinematicFollowing = false;
        playerCinematic.StopWalking();
        playerCinematic.localAnim.SetTrigger("ready");
        yield return new WaitForSeconds(playerReadyDelay);
        // Gameplay resumes here, before the run player exists; the run setup follows after two
        // more delays.
        GameManager.gameState = GameState.playing;
        boum.Play();
        titleAnim.SetTrigger("close");
        yield return new WaitForSeconds(runStartingDelay);
        playerCinematic.localAnim.SetTrigger("startRun");
        yield return new WaitForSeconds(startRunDelay);
        playerRun.SetActive(true);
        // The run player takes the cinematic player's position before the cinematic player is
        // hidden.
        playerRun.transform.position = playerCinematic.transform.position;
        playerCinematic.gameObject.SetActive(false);
        cameraController.state = CameraState.following;
        cameraController.player = playerRun;
        cameraController.coefLantern = runCameraLanternCoef;
        cameraController.smoothness = startSmoothness;
        Audiomanager.audioManager.StartFadeIn(0f, volumeRunMusic, 1.2f, runMusic);
        titleAnim.SetTrigger("disappear");
        cinematicWall.SetActive(true);
        lantern.state = LanternState.leading;
        lanternMover.StartLeading();

        // Raises camera smoothness linearly over 100 steps of 0.03 s, about three seconds.
        // Example: startSmoothness 2 and runSmoothness 12 add 0.1 per step, ending at 11.9 because
        // i stops at 99.
        for (int i = 0; i < 100; i++)
        {
            cameraController.smoothness = startSmoothness + i * ((runSmoothness - startSmoothness) / 100);
            yield return new WaitForSeconds(.03f);
        }

    }
}
