/*
 * Drives three scripted cinematics (the dream intro, the world start and the Rennai lantern
 * destruction) through simulated frames, seconds and clicks. Each test wires the manager's
 * serialized fields to scene objects built by shared helpers. It then advances time in steps and
 * checks state after each step. The step lengths are picked to land just past the sums of the
 * delays configured in that test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public partial class CinematicTests
{
    /// <summary>
    /// Builds the transition particle system under the name "TransitionParticles"; the world test
    /// later looks it up by that name to check that it was removed.
    /// </summary>
    static ParticleSystem TransitionParticles() => Particles("TransitionParticles", null);

    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets its own fresh profile,
    /// and LUT or aberration changes do not leak between tests.
    /// </summary>
    PostProcessingProfile profile = new PostProcessingProfile();

    /// <summary>
    /// The dream intro starts paused behind a black screen, with the player hidden and the lantern
    /// drawn in front, then runs through aberration, opening, player appearance and a door that
    /// opens on a given sentence.
    /// </summary>
    [Fact]
    public void TheDreamOpensFromBlackShowsThePlayerAndOpensTheDoorOnItsSentence()
    {
        Stage();
        PlayerController player = Player(Node(0, 0));
        LanternBehavior lantern = Lantern(player, dialogues, LanternState.onCenter, 0, 1);
        ParticleSystem particles = TransitionParticles();
        DreamManager dream = Make<DreamManager>();
        dream.startsWithCinematic = true;
        dream.postProcessingProfile = profile;
        dream.chromaticValue = 1;
        dream.minAberration = 0.5f;
        dream.shiftValue = 0.1f;
        dream.timeBeforeOpening = 0.5f;
        dream.particleSize = 3;
        dream.blackScreenAnim = Anim("black");
        dream.timeBeforePlayerApparition = 0.5f;
        dream.playerRun = player.gameObject;
        dream.playerRunSR = player.gameObject.AddComponent<SpriteRenderer>();
        dream.openedDoorAnim = Anim("door");
        dream.startingDialogue = Lines("Ou suis-je", "Une porte");
        dream.dialogueManager = dialogues;
        dream.shake = cam.GetComponent<RunCameraShake>();
        dream.doorShakeDelay = 0.2f;
        dream.textForDoorOpening = "Une porte";
        Host.Frame();
        Assert.Equal(GameState.paused, GameManager.gameState);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(dream.blackScreenAnim.GetBool("isVisible"));
        Assert.Equal("LanternFront", lantern.localSR.sortingLayerName);
        // At 0.2 s the aberration intensity must already have dropped below minAberration 0.5.
        Host.Run(0.2f);
        Assert.True(profile.chromaticAberration.settings.intensity < 0.5f);

        // The total is now 0.6 s, past timeBeforeOpening 0.5, so the black screen is gone and the
        // transition particles have taken particleSize 3.
        Host.Run(0.4f);
        Assert.False(dream.blackScreenAnim.GetBool("isVisible"));
        Assert.Equal(3, particles.main.startSize);
        // The total is now 1.1 s, past 0.5 + 0.5 for opening plus player apparition; the player
        // shows, the dialogue runs and the lantern returns to the shared sorting layer.
        Host.Run(0.5f);
        Assert.True(player.gameObject.activeSelf && dialogues.dialogueHasStarted);
        Assert.Equal("Player&Environment", lantern.localSR.sortingLayerName);
        Assert.False(dream.openedDoorAnim.GetBool("open"));
        // The second click reaches "Une porte", which equals textForDoorOpening, and only then
        // must the door animator report open.
        Host.Click();
        Host.Click();
        Assert.True(dream.openedDoorAnim.GetBool("open"));
    }

    /// <summary>
    /// The world cinematic is started by a dialogue flag, opens the door, walks the cinematic
    /// player behind the leading lantern, swaps the dream LUT for the world LUT, then hands control
    /// to the active runner with its music and camera settings.
    /// </summary>
    [Fact]
    public void TheWorldCinematicOpensTheDoorLeadsWithTheLanternAndStartsTheRun()
    {
        Stage();
        new GameObject("listener").AddComponent<AudioListener>();
        PlayerController nodePlayer = Player(Node(0, 0));
        LanternBehavior lantern = Lantern(nodePlayer, dialogues, LanternState.onCenter, 0, 1);
        lantern.leadingSpeed = 0.1f;
        RunController runner = Runner(0, 0, lantern);
        // The runner stays inactive until the cinematic hands over, as checked later in the test.
        runner.gameObject.SetActive(false);
        PlayerCinematic walker = Make<PlayerCinematic>(0, -2);
        walker.localAnim = walker.gameObject.AddComponent<Animator>();
        ParticleSystem transitionParticles = TransitionParticles();
        WorldStartCinematicManager world = Make<WorldStartCinematicManager>();
        dialogues.worldCinematicManager = world;
        world.playerCinematicAnim = walker.localAnim;
        world.playerCinematic = walker;
        world.playerRun = runner.gameObject;
        world.lantern = lantern;
        world.lanternFirstTarget = Obj("firstTarget", 0, 4).transform;
        world.cameraController = cam.GetComponentInParent<RunCameraController>();
        // The camera first follows the walker; the test later expects it to be switched to the
        // runner.
        world.cameraController.player = walker.gameObject;
        world.particles = Particles("particles", null);
        world.particleStartingSize = 2;
        world.lanternStartingSpeed = 0.1f;
        world.playerWalkingSpeed = 2;
        world.mainTheme = world.gameObject.AddComponent<AudioSource>();
        world.boum = world.gameObject.AddComponent<AudioSource>();
        world.mainDoorAnim = Anim("door");
        // The chained assignment gives all five delays the same 0.2 s.
        world.doorOpeningDelay = world.shakeDelay = world.waitDelay = world.playerWalkingDelay = world.musicDelay = 0.2f;
        world.playerTarget = Obj("playerTarget", 0, 1).transform;
        world.playerReadyDelay = world.runStartingDelay = world.startRunDelay = 0.2f;
        world.titleAnim = Anim("title");
        world.blackParticles = Obj("blackParticles");
        world.blackParticlesSystem = Particles("black", null);
        world.blackScreenAnim = Anim("blackScreen");
        world.runCameraLanternCoef = 0.3f;
        world.shake = cam.GetComponent<RunCameraShake>();
        world.timerLength = 1;
        // A single curve object, falling from 1 at t=0 to 0 at t=1, is shared by all six fields.
        world.transitionCurve = world.lifeTimeCurve = world.sizeCurve = world.positionCurve = world.blackSizeCurve = world.chromaticCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        world.LUTCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        world.playerSR = walker.gameObject.AddComponent<SpriteRenderer>();
        world.lanternSR = lantern.localSR;
        world.dreamLUT = new Texture2D();
        world.worldLUT = new Texture2D();
        world.lanternFire = Object.FindObjectOfType<LanternFireManager>();
        world.timeForSRLantern = world.timeForSRPlayer = 10;
        world.postProcessingProfile = profile;
        world.runMusic = Clip();
        world.volumeRunMusic = 0.7f;
        world.startSmoothness = 2;
        world.runSmoothness = 12;
        world.cinematicWall = Obj("wall");
        world.lanternMover = Make<LanternMover>();
        world.lanternMover.lantern = lantern;
        world.lanternMover.playerTransform = runner.transform;
        world.lanternMover.targets = new List<Transform> { Obj("t0", 0, 6).transform };
        // The first frame must apply the dream LUT and disable both the audio listener and the
        // wall. The test never assigns world.audioListener, so the manager fills it in itself.
        Host.Frame();
        Assert.Equal(world.dreamLUT, profile.userLut.settings.lut);
        Assert.False(world.audioListener.enabled || world.cinematicWall.activeSelf);

        Dialogue dialogue = Lines("En route");
        dialogue.startsWorldCinematic = true;
        // startsWorldCinematic makes reading this dialogue to the end the trigger that sets
        // cinematicStarted.
        dialogues.StartDialogue(dialogue);
        ReadAll(dialogues);
        Assert.True(world.cinematicStarted);
        Host.Run(0.8f);
        Assert.True(world.mainDoorAnim.GetBool("open") && world.cameraController.cinematicFollowing);
        Assert.Equal(LanternState.leading, lantern.state);
        Assert.True(walker.isWalking);
        // The total is now 2.5 s. The walk must be over, the world LUT applied, the transition
        // particles destroyed and the game state back to playing.
        Host.Run(1.7f);
        Assert.False(walker.isWalking);
        Assert.Equal(world.worldLUT, profile.userLut.settings.lut);
        Assert.Null(GameObject.Find("TransitionParticles"));
        Assert.Equal(GameState.playing, GameManager.gameState);
        // The total is now 2.9 s. The runner replaces the walker for both the scene and the
        // camera, the run music is loaded, and the wall and the lantern mover are active.
        Host.Run(0.4f);
        Assert.True(runner.gameObject.activeSelf && !walker.gameObject.activeSelf);
        Assert.Equal(runner.gameObject, world.cameraController.player);
        Assert.Equal(world.runMusic, Audiomanager.audioManager.musicSource.clip);
        Assert.True(world.cinematicWall.activeSelf && world.lanternMover.isMovingLantern);
        Host.Run(4.2f);
        // After 4.2 s more, the smoothness must be 11.9 at two decimal places. That is short of
        // runSmoothness 12, having started at startSmoothness 2.
        Assert.Equal(11.9f, world.cameraController.smoothness, 2);
        Assert.True(world.audioListener.enabled);
        // The music volume must match volumeRunMusic 0.7.
        Assert.Equal(0.7f, Audiomanager.audioManager.musicSource.volume);
    }

    /// <summary>
    /// The Rennai cinematic opens on its own dialogue, lights the glyph, brings Rennai down to its
    /// stop point to speak, then plays the destruction and hides the fire lantern before the final
    /// line.
    /// </summary>
    [Fact]
    public void RennaiDescendsSpeaksThenDestroysTheLantern()
    {
        Stage();
        TransitionParticles();
        GameObject fireLantern = Obj("FireCinematicLantern");
        LanternFireManager fire = Fire();
        // The fire starts as a child of the cinematic lantern; the assertions after the
        // destruction depend on this parenting.
        fire.transform.parent = fireLantern.transform;
        RennaiCinematicManager rennai = Make<RennaiCinematicManager>();
        dialogues.rennaiCinematic = rennai;
        rennai.startsWithCinematic = true;
        rennai.postProcessingProfile = profile;
        rennai.blackScreenAnim = Anim("black");
        rennai.mainDoorAnim = Anim("door");
        rennai.timeBeforeOpening = rennai.timeBeforeDialogue = 0.2f;
        rennai.startingDialogue = Lines("Ecoute");
        rennai.startingDialogue.startsRennaiCinematic = true;
        rennai.dialogueManager = dialogues;
        rennai.rennaiAnim = Anim("rennai");
        rennai.rennaiTransform = Obj("rennai", 0, 5).transform;
        rennai.rennaiSpeed = 0.5f;
        rennai.rennaiDelay = 0.02f;
        rennai.rennaiSpeakingDelay = 0.2f;
        rennai.rennaiDialogue = Lines("Je suis Rennai");
        rennai.rennaiDialogue.startsDestructionCinematic = true;
        rennai.glypheAnim = Anim("glyphe");
        rennai.stopPosition = Obj("stop", 0, 2).transform;
        rennai.destructionDelay = 0.2f;
        rennai.lanternDisappearanceDelay = 1;
        rennai.finalDialogueDelay = 0.2f;
        rennai.finalDialogue = Lines("Adieu");
        rennai.rennaiSR = rennai.gameObject.AddComponent<SpriteRenderer>();
        rennai.rennaiMusic = Clip();
        rennai.shake = cam.GetComponent<RunCameraShake>();
        // 0.5 s is past timeBeforeOpening plus timeBeforeDialogue (0.4 s), so the starting
        // dialogue must be running.
        Host.Run(0.5f);
        Assert.True(dialogues.dialogueHasStarted);
        ReadAll(dialogues);
        Assert.True(rennai.mainDoorAnim.GetBool("open") && rennai.glypheAnim.GetBool("isLit"));
        // After 0.4 s Rennai must sit below the stop position at y 2, with the stop animation set
        // and its own dialogue started.
        Host.Run(0.4f);
        Assert.True(rennai.rennaiTransform.position.y < 2 && rennai.rennaiAnim.GetBool("stop"));
        Assert.True(dialogues.dialogueHasStarted);

        ReadAll(dialogues);
        // 0.3 s is past destructionDelay 0.2, so the destruction animation and the Rennai music
        // are expected.
        Host.Run(0.3f);
        Assert.True(rennai.rennaiAnim.GetBool("destruction"));
        Assert.Equal(rennai.rennaiMusic, Audiomanager.audioManager.musicSource.clip);
        // activeInHierarchy needs every parent to be active. So once lanternDisappearanceDelay 1
        // has passed, the fire can only pass this check if it no longer sits under the hidden
        // FireCinematicLantern.
        Host.Run(1);
        Assert.False(fireLantern.activeSelf || fire.backPSystem.gameObject.activeSelf);
        Assert.True(fire.gameObject.activeInHierarchy);
        // 0.3 s is past finalDialogueDelay 0.2, so the final line must be showing.
        Host.Run(0.3f);
        Assert.Equal("Adieu", dialogues.sentence);
    }
}
