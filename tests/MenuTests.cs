/*
 * These facts drive the menu, save and scene-control behaviours through simulated hovers, clicks,
 * key taps and elapsed time, and check labels, animator flags, Time.timeScale and the active scene
 * name. An active scene name of "" means no scene has been loaded yet, so it marks the moment
 * before a delayed load. The save facts delete the save file first so that no earlier run's data
 * can change the outcome.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Makes a one-unit body carrying a TextMeshPro in the given colour and a T component. It
    /// assigns that text through reflection to T's public field named "text", so any T without such
    /// a field fails here.
    /// </summary>
    static T Label<T>(float x, Color color) where T : MonoBehaviour, new()
    {
        GameObject go = Body(typeof(T).Name, x, 0, "Untagged", 1);
        TextMeshPro text = go.AddComponent<TextMeshPro>();
        text.color = color;
        typeof(T).GetField("text").SetValue(go.AddComponent<T>(), text);
        return go.GetComponent<T>();
    }

    [Fact]
    public void NewGameLightsOnHoverAndLoadsTheIntroductionOneSecondAfterTheClick()
    {
        MainCamera();
        Color grey = new Color(0.5f, 0.5f, 0.5f);
        ButtonNewGame button = Label<ButtonNewGame>(0, grey);
        button.menuAnimator = Anim("menu");
        Host.Frame();

        // Hovering turns the label white and leaving restores the grey it started with.
        Host.MouseTo(Vector2.zero);
        Host.Frame();
        Assert.Equal(Color.white, button.text.color);
        Host.MouseTo(new Vector2(5, 5));
        Host.Frame();
        Assert.Equal(grey, button.text.color);
        Host.MouseTo(Vector2.zero);
        Host.Frame();
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Assert.True(button.menuAnimator.GetBool("OnClick"));
        // The load must not happen at 0.9 s but must have happened by 1.1 s, so the delay is one
        // second.
        Host.Run(0.9f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("0_1_Introduction", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DifficultyCyclesThroughItsLabelsAndRaisesBossHp()
    {
        MainCamera();
        ButtonDifficulty button = Label<ButtonDifficulty>(0, Color.red);
        Host.MouseTo(Vector2.zero);
        string labels = "";
        // Four clicks on the hovered label. The first one leaves Normal for Hard, and the last one
        // wraps back round to Hard, where Difficulty.difficulty reads 1.
        for (int i = 0; i < 4; i++)
        {
            Host.Click();
            labels += button.text.text + " ";
        }
        Assert.Equal("Hard Legendary Normal Hard ", labels);
        Assert.Equal(1, Difficulty.difficulty);
    }

    [Fact]
    public void SaveThenContinueRestoresTheTotemsAndLoadsTheSavedScene()
    {
        File.Delete(Application.persistentDataPath + "/saveScene.dat");
        GameControl control = Make<GameControl>();
        Host.Frame();
        // The save is made while 1_2_Boss is active with hasTotem2 set, and both are then reset so
        // that only Load can bring them back.
        Host.SetScene("1_2_Boss");
        GameControl.hasTotem2 = true;
        Make<SaveScript>();
        Host.Frame();

        GameControl.hasTotem2 = false;
        Host.SetScene("Menu");
        control.Load();
        Host.Frame();
        Assert.True(GameControl.hasTotem2);
        Assert.Equal("1_2_Boss", SceneManager.GetActiveScene().name);
        Assert.True(control != null, "GameControl is kept across the load");
    }

    [Fact]
    public void ASecondGameControlRemovesItselfAndContinueWithoutASaveDoesNothing()
    {
        File.Delete(Application.persistentDataPath + "/saveScene.dat");
        GameControl first = Make<GameControl>();
        GameControl second = Make<GameControl>();
        Host.Frame();
        // The second frame gives the duplicate time to be destroyed, after which its Unity null
        // check is true.
        Host.Frame();
        Assert.True(GameControl.control == first);
        Assert.True(second == null);

        // With no save file, Load must leave the active scene unchanged.
        Host.SetScene("Menu");
        first.Load();
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CreditsGoToTheMenuAfterTheirTimeThenFadeAndGo()
    {
        Credits credits = Make<Credits>();
        credits.gameObject.AddComponent<Animator>();
        // The scene is still unloaded at 21.9 s and becomes Menu by 22.1 s, and the credits object
        // is gone within three more seconds.
        Host.Run(21.9f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(credits.GetComponent<Animator>().GetBool("fadeOut"));
        Host.Run(3);
        Assert.True(credits == null);
    }

    [Fact]
    public void CreditsSkipToTheMenuOnEscape()
    {
        Credits credits = Make<Credits>();
        credits.gameObject.AddComponent<Animator>();
        Host.Run(1);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Host.Release(KeyCode.Escape);
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // After an Escape skip the credits object is still destroyed, just as it is in the timed
        // path.
        Host.Run(21);
        Assert.True(credits == null);
    }

    /// <summary>
    /// Press and release each get their own frame, so that the key-down and the key-up are each
    /// seen once.
    /// </summary>
    static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
        Host.Release(key);
        Host.Frame();
    }

    [Fact]
    public void EscapePausesAndResumesAndMGoesToTheMenu()
    {
        Pauser pauser = Make<Pauser>();
        GameObject graphics = Obj("graphics", 0, 0, pauser.transform);
        // The pause graphics start hidden. Escape toggles them together with Time.timeScale,
        // switching between 0 and 1.
        Host.Frame();
        Assert.False(graphics.activeSelf);
        Tap(KeyCode.Escape);
        Assert.True(graphics.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Tap(KeyCode.Escape);
        Assert.False(graphics.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Tap(KeyCode.Escape);
        // M works while paused, and it must restore timeScale to 1 as it loads the menu.
        Tap(KeyCode.M);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void DebugKeysLoadTheirScenesAndArrowsStepTheBuildIndex()
    {
        // The build list puts the introduction at index 1, so a right arrow steps to 0_3_Boss at
        // index 2.
        Host.buildScenes.AddRange(new[] { "Menu", "0_1_Introduction", "0_3_Boss" });
        Host.SetScene("0_1_Introduction");
        Audio();
        SceneLoaderDebug loader = Make<SceneLoaderDebug>();
        loader.stopMusicAtStart = true;
        GameObject cinematicPlayer = Make<PlayerCinematic>().gameObject;
        Host.Frame();
        // On start the debug loader is expected to destroy the cinematic player and stop the
        // music.
        Host.Frame();
        Assert.True(cinematicPlayer == null);
        Assert.False(Audiomanager.audioManager.musicSource.isPlaying);
        Tap(KeyCode.E);
        Assert.Equal("0_7_Enigme", SceneManager.GetActiveScene().name);

        Host.SetScene("0_1_Introduction");
        // Each load destroys the scene's objects, so the callback adds a new BackToMenu after
        // every load, which lets H still work in 0_3_Boss.
        Host.sceneLoaded = _ => Make<BackToMenu>();
        Make<BackToMenu>();
        Host.Press(KeyCode.RightArrow);
        Host.Run(0.1f);
        Host.Release(KeyCode.RightArrow);
        Assert.Equal("0_3_Boss", SceneManager.GetActiveScene().name);
        Tap(KeyCode.H);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}
