/*
 * Drives the run-to-boss intro and the two end-of-fight cinematics through a shared stage of
 * camera, audio, dialogue manager and transition screen. Stage must run first because Runner,
 * Ending and CinematicLantern all read cam, dialogues or transition; Ending and CinematicLantern
 * also register the end manager and cinematic lantern with the dialogue manager so finished
 * dialogues reach them. Tests then flip states such as bossState or movesPlayer and check, after
 * timed runs, the game state, animator flags, sorting layers and the scene the transition finally
 * loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public partial class CinematicTests : GameTest
{
    Camera cam;
    DialogueManager dialogues;
    TransitionScreen transition;

    void Stage()
    {
        cam = MainCamera();
        Audio();
        dialogues = Dialogues(cam);
        // The transition loads "next" when it closes, the scene name both closing tests expect.
        transition = Transition(cam, dialogues, "next");
    }

    /// <summary>The run player, moving with the keys, and the camera that follows it.</summary>
    RunController Runner(float x, float y, LanternBehavior lantern)
    {
        GameObject go = Body("runner", x, y, "player", 0.5f);
        // Gravity is off so the runner moves only with the keys; pressing Z moves it up in y.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<Animator>();
        go.AddComponent<SpriteRenderer>();
        RunController run = go.AddComponent<RunController>();
        run.speed = 5;
        run.dashSpeed = 15;
        run.dashDuration = 0.2f;
        // The camera shakes inside the rig that follows.
        RunCameraController camera = Make<RunCameraController>();
        // intro.camController later finds the rig through GetComponentInParent, which works only
        // because of this parenting.
        cam.transform.parent = camera.transform;
        camera.player = go;
        camera.lantern = lantern.transform;
        camera.smoothness = 5;
        // The rig and the lantern share one center point, so both head to the same place during
        // the intro.
        camera.centerPosition = lantern.centerPosition;
        camera.goingToCenterSpeed = 0.5f;
        return run;
    }

    [Fact]
    public void PassingTheStopPointPlaysTheBossIntroUntilThePlayerStandsOnTheNode()
    {
        Stage();
        PlayerController nodePlayer = Player(Node(0, 0));
        // The node player stays inactive during the run; the lantern's starting node, moved to y =
        // 8, is where the runner must end up.
        nodePlayer.gameObject.SetActive(false);
        LanternBehavior lantern = Lantern(nodePlayer, dialogues, LanternState.none, 0, -1);
        lantern.centerPosition = Obj("center", 0, 10).transform;
        lantern.goingToCenterSpeed = 0.5f;
        lantern.nodeDelay = 0.5f;
        lantern.nodeAppearsWhenSitting = true;
        RunController runner = Runner(0, 0, lantern);
        StartingNode node = lantern.startingNode.GetComponent<StartingNode>();
        node.playerTransform = runner.transform;
        // At y = 8 the node lies beyond the stop point at y = 2, so the runner passes the stop
        // first.
        node.transform.position = new Vector3(0, 8, 0);
        BossCinematicManager intro = Make<BossCinematicManager>();
        intro.dialogueDelay = 1;
        intro.dialogue = Lines("Le voila");
        intro.bossAnim = Anim("boss");
        intro.readyDelay = 0.5f;
        intro.transitionScreen = transition;
        intro.dialogueManager = dialogues;
        intro.stopPositionTransform = Obj("stop", 0, 2).transform;
        intro.playerTransform = runner.transform;
        intro.camController = cam.GetComponentInParent<RunCameraController>();
        intro.lantern = lantern;
        intro.startingNode = node;
        intro.musicBoss = Clip();
        intro.playerSR = runner.GetComponent<SpriteRenderer>();
        intro.runController = runner;
        intro.shake = cam.GetComponent<RunCameraShake>();

        // With Z held the runner passes y = 1 after 0.3 seconds, and by 0.5 seconds it reaches the
        // stop, which pauses the game and switches the music, sorting layer and boss animator.
        Host.Press(KeyCode.Z);
        Host.Run(0.3f);
        Assert.True(runner.transform.position.y > 1);
        Host.Run(0.2f);
        Assert.Equal(GameState.paused, GameManager.gameState);
        Assert.Equal(intro.musicBoss, Audiomanager.audioManager.musicSource.clip);
        Assert.Equal("LanternFront", intro.playerSR.sortingLayerName);
        Assert.True(intro.bossAnim.GetBool("ready"));
        float y = runner.transform.position.y;
        Host.Run(1);
        // While paused for a second the runner's y must not change, and the dialogue starts after
        // its 1 second delay while lantern and camera go to the center.
        Assert.Equal(y, runner.transform.position.y);
        Assert.True(dialogues.dialogueHasStarted);
        Assert.Equal(LanternState.goingToCenter, lantern.state);
        Assert.Equal(CameraState.fixedOnCenter, intro.camController.state);

        ReadAll(dialogues);
        // After the dialogue the runner reaches the node within three seconds, which starts the
        // closing transition; one more second loads "next".
        Host.Run(3);
        Assert.True(node.playerIsOnPoint);
        Assert.True(transition.localAnim.GetBool("close"));
        Host.Run(1);
        Assert.Equal("next", SceneManager.GetActiveScene().name);
    }

    /// <summary>A fight's end: the locked nodes, the lantern, the cinematic lantern and its dialogue.</summary>
    BossEndCinematicManager Ending(PlayerController player, AvailableNodes locked)
    {
        BossEndCinematicManager end = EndManager();
        end.endDelay = 0.5f;
        end.bossAnim = Anim("bossAnim");
        end.boss = Obj("boss");
        end.playerAnim = player.anim;
        end.player = player;
        end.dialogueManager = dialogues;
        end.lantern = Lantern(player, dialogues, LanternState.onCenter, 0, 3);
        end.startingNode = end.lantern.startingNode.GetComponent<StartingNode>();
        end.startingNode.doesntDrag = true;
        end.nodeToRemove = Obj("nodeToRemove");
        end.playerSR = player.gameObject.AddComponent<SpriteRenderer>();
        // The locked node must become unavailable, leave the player's node list and move to layer
        // 1 once the ending starts.
        end.nodesToDeactivate = new List<AvailableNodes> { locked };
        end.objectsToDestroy = new List<GameObject> { Obj("arena") };
        end.playerEndPoint = Obj("endPoint", 0, -3.5f).transform;
        end.lanternDisappearDelay = 0.5f;
        end.lanternRaisingAnimationDelay = 0.5f;
        end.lanternUpPoint = Obj("up", 0, -1).transform;
        // The dialogue manager points back at this end manager, and CinematicLantern points it at
        // the cinematic lantern, so dialogues flagged endsBossCinematic or closesCinematic reach
        // them.
        dialogues.bossEndManager = end;
        end.cinematicLantern = CinematicLantern();
        return end;
    }

    /// <summary>The raised lantern of the endings, whose dialogue closes the level.</summary>
    CinematicLanternManager CinematicLantern()
    {
        CinematicLanternManager cinematic = Make<CinematicLanternManager>();
        cinematic.blackScreenAnimator = Anim("black");
        cinematic.dialogueDelay = 0.5f;
        cinematic.transitionScreen = transition;
        cinematic.dialogueTrigger = Make<DialogueTrigger>();
        cinematic.dialogueTrigger.dialogueManager = dialogues;
        cinematic.dialogueTrigger.dialogue = Lines("Merci");
        // The test expects the end of this flagged line to turn the black screen white.
        cinematic.dialogueTrigger.dialogue.closesCinematic = true;
        cinematic.sRList = new List<SpriteRenderer> { cinematic.gameObject.AddComponent<SpriteRenderer>() };
        dialogues.lanternManager = cinematic;
        return cinematic;
    }

    [Fact]
    public void FinishHimLightsTheLanternNodeThenRaisesTheLanternAndCloses()
    {
        Stage();
        AvailableNodes a = Node(0, 0), b = Node(3, 0);
        Link(a, b);
        PlayerController player = Player(a, b);
        BossEndCinematicManager end = Ending(player, b);
        Host.Frame();
        // The cinematic lantern must stay hidden until FinishHim.
        Assert.False(end.cinematicLantern.gameObject.activeSelf);

        // Setting bossState directly starts the ending without a fight; the 0.6 second run covers
        // the 0.5 second endDelay.
        end.bossState = BossState.FinishHim;
        Host.Run(0.6f);
        Assert.False(end.boss.activeSelf || end.nodeToRemove.activeSelf);
        Assert.True(end.bossAnim.GetBool("defeat"));
        Assert.Equal(GameState.paused, GameManager.gameState);
        Assert.True(end.startingNode.gameObject.activeSelf);
        Assert.False(b.isDisponible || player.nodeScripts.Contains(b));
        Assert.Equal(1, b.gameObject.layer);

        // Once movesPlayer is set, within 1.5 seconds the arena is destroyed, the player placed at
        // (0, -3.5), the lantern raised and swapped for the cinematic one.
        end.startingNode.movesPlayer = true;
        Host.Run(1.5f);
        Assert.Null(GameObject.Find("arena"));
        Assert.Equal(new Vector3(0, -3.5f, 0), player.transform.position);
        Assert.True(player.anim.GetBool("isRaisingLantern"));
        Assert.False(end.lantern.gameObject.activeSelf);
        Assert.True(end.cinematicLantern.gameObject.activeSelf);
        Assert.True(end.cinematicLantern.blackScreenAnimator.GetBool("isVisible"));
        Host.Run(0.5f);
        Assert.True(dialogues.dialogueHasStarted);

        // GoBehindPlayer is called by name and must move the lantern sprites to the "LanternBack"
        // sorting layer.
        end.cinematicLantern.gameObject.SendMessage("GoBehindPlayer");
        Assert.Equal("LanternBack", end.cinematicLantern.sRList[0].sortingLayerName);
        ReadAll(dialogues);
        Assert.True(end.cinematicLantern.blackScreenAnimator.GetBool("becomeWhite"));
        Host.Run(2);
        Assert.Equal("next", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RennaisEndPlaysItsDefeatDialogueAndKeepsTheBoss()
    {
        Stage();
        PlayerController player = Player(Node(0, 0));
        BossEndCinematicManager end = Ending(player, Node(3, 0));
        // With isRennai the ending keeps the boss and plays rennaiDialogue first; the starting
        // node appears only once that dialogue, flagged endsBossCinematic, has been read.
        end.isRennai = true;
        end.rennaiDialogue = Lines("Tu as gagne");
        end.rennaiDialogue.endsBossCinematic = true;
        end.bossState = BossState.FinishHim;
        Host.Run(1.6f);
        Assert.True(end.boss.activeSelf);
        Assert.True(dialogues.dialogueHasStarted);
        Assert.False(end.startingNode.gameObject.activeSelf);
        ReadAll(dialogues);
        Assert.True(end.startingNode.gameObject.activeSelf && end.isWaitingForNode);
    }
}
