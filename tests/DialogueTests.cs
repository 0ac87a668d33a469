/*
 * Checks the dialogue manager, dialogue triggers and agents, the transition screen and the
 * scene-loading triggers, each test building its own camera and manager. Lines are typed over time
 * and advanced by clicks, and the tests watch GameManager.gameState and the active scene name to
 * see when control returns or a scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DialogueTests : GameTest
{
    [Fact]
    public void ADialogueTypesEachSentenceWithItsNameAndEndsWithItsFlags()
    {
        DialogueManager manager = Dialogues(MainCamera());
        DialogueTrigger trigger = Make<DialogueTrigger>();
        trigger.dialogueManager = manager;
        // Two lines, the second with its own name; resumesPlaying is expected to return the game
        // to playing a second after the box closes.
        trigger.dialogue = Lines("Bonjour", "Suis-moi");
        trigger.dialogue.names[1] = "Rennai";
        trigger.dialogue.resumesPlaying = true;
        Host.Frame();

        trigger.TriggerDialogue();
        Assert.Equal(GameState.paused, GameManager.gameState);
        Assert.True(manager.dialogueBox.activeSelf);
        // The first letter shows at once, and after 0.1 seconds three are shown.
        Assert.Equal("B", manager.dialogueText.text);
        Host.Run(0.1f);
        Assert.Equal("Bon", manager.dialogueText.text);

        // A click while typing completes the line instead of skipping it; the next click moves on
        // to the second line.
        Host.Click();
        Assert.Equal("Bonjour", manager.dialogueText.text);
        Host.Click();
        Assert.Equal("Rennai", manager.nameText.text);
        Assert.Equal(trigger.dialogue.portraits[1], manager.dialoguePortrait.sprite);
        Host.Run(0.5f);
        Assert.Equal("Suis-moi", manager.dialogueText.text);

        Host.Click();
        // The last click closes the box, but the game stays paused until the one second run has
        // passed.
        Assert.False(manager.dialogueBox.activeSelf);
        Assert.Equal(GameState.paused, GameManager.gameState);
        Host.Run(1);
        Assert.Equal(GameState.playing, GameManager.gameState);
        Assert.False(manager.dialogueHasStarted);
    }

    [Fact]
    public void AnAgentOpensItsDialogueOnAClickOnlyWhileThePlayerIsNear()
    {
        DialogueManager manager = Dialogues(MainCamera());
        DialogueAgent agent = Make<DialogueAgent>();
        agent.dialogueManager = manager;
        agent.dialogue = Lines("Salut");
        agent.arrow = Obj("arrow");
        agent.playerTransform = Obj("player", 5, 0).transform;
        // With the player at x = 5, beyond minimumDistance 2, a click does nothing and the arrow
        // stays hidden; at x = 1 it is in reach.
        agent.minimumDistance = 2;
        Host.Frame();
        Host.Click();
        Assert.False(manager.dialogueHasStarted);
        Assert.False(agent.arrow.activeSelf);

        agent.playerTransform.position = new Vector3(1, 0, 0);
        Host.Frame();
        Assert.True(agent.arrow.activeSelf);
        Host.Click();
        Assert.True(manager.dialogueHasStarted);
        Assert.True(agent.hasBeenActivated);
    }

    [Fact]
    public void AnEmptyDialogueEndsAtOnceAndItsEndClosesTheTransition()
    {
        Camera cam = MainCamera();
        DialogueManager manager = Dialogues(cam);
        manager.transitionScreen = Transition(cam, manager, "1_1_Run");
        Host.Frame();
        // A dialogue with no lines must end inside StartDialogue, and its closesTransitionScreen
        // flag starts the close at once; 1.1 seconds later the scene loads.
        Dialogue empty = Lines();
        empty.closesTransitionScreen = true;
        manager.StartDialogue(empty);
        Assert.True(manager.transitionScreen.localAnim.GetBool("close"));
        Host.Run(1.1f);
        Assert.Equal("1_1_Run", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheTransitionOpensThenClosesAndLoadsItsScene()
    {
        Camera cam = MainCamera(3, 4);
        Audio();
        TransitionScreen screen = Transition(cam, Dialogues(cam), "2_1_Run");
        screen.opens = true;
        screen.playsWhenOpening = true;
        screen.sonPorte = Clip();
        // Paused beforehand so the test can see the opening transition set the state back to
        // playing.
        GameManager.gameState = GameState.paused;
        Host.Frame();
        Assert.True(screen.localAnim.GetBool("open"));
        Assert.Equal("Reve", screen.transitionText.text);
        Assert.Equal(GameState.playing, GameManager.gameState);
        // The screen is expected at the camera's x and y, (3, 4), with z = 0.
        Assert.Equal(new Vector3(3, 4, 0), screen.transform.position);
        Host.Run(0.5f);
        // After 0.5 seconds one sound has played through effectsSource, from playsWhenOpening with
        // sonPorte.
        Assert.Single(Audiomanager.audioManager.effectsSource.oneShots);

        screen.StartCoroutine("Close");
        Assert.Equal("Suite", screen.transitionText.text);
        Host.Run(0.9f);
        // 0.9 seconds after Close the scene is unchanged; by 1.1 seconds "2_1_Run" has loaded.
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("2_1_Run", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheTransitionCanOpenOnADialogueAndCloseDeathReloadsTheScene()
    {
        Camera cam = MainCamera();
        Audio();
        DialogueManager manager = Dialogues(cam);
        TransitionScreen screen = Transition(cam, manager);
        screen.opens = true;
        screen.hasOpeningDialogue = true;
        screen.openingDialogue = Lines("Reveille-toi");
        // The current scene is set so that CloseDeath has a scene to reload.
        Host.SetScene("0_3_Boss");
        Host.Frame();
        Assert.Equal(GameState.paused, GameManager.gameState);
        Host.Run(1);
        Assert.True(manager.dialogueHasStarted);

        screen.StartCoroutine("CloseDeath");
        Host.Run(1.1f);
        Assert.Equal("0_3_Boss", SceneManager.GetActiveScene().name);
        // The reload must destroy the screen, which Unity's overloaded == then reports as null.
        Assert.True(screen == null);
    }

    [Fact]
    public void TriggersLoadTheirSceneWhenThePlayerEnters()
    {
        Audio().musicSource.Play();
        // The door is at x = 3; moving the player there loads "1_3_Run" on the next frame and,
        // with stopMusic set, stops the music.
        LoadSceneOntriggerEnter door = Body("door", 3, 0).AddComponent<LoadSceneOntriggerEnter>();
        door.sceneToLoad = "1_3_Run";
        door.stopMusic = true;
        GameObject player = Body("player", 0, 0, "player");
        Host.Frame();
        Assert.Equal("", SceneManager.GetActiveScene().name);
        player.transform.position = new Vector3(3, 0, 0);
        Host.Frame();
        Assert.Equal("1_3_Run", SceneManager.GetActiveScene().name);
        Assert.False(Audiomanager.audioManager.musicSource.isPlaying);

        // LoadNextDream is expected to load its level on the first frame a "player"-tagged body
        // overlaps it.
        LoadNextDream dream = Body("dream", 0, 0).AddComponent<LoadNextDream>();
        dream.levelToLoad = "2_0_Dream";
        Body("player", 0, 0, "player");
        Host.Frame();
        Assert.Equal("2_0_Dream", SceneManager.GetActiveScene().name);
    }
}
