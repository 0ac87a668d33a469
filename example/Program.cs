/*
 * Builds the Menu scene's objects in code, then plays the mouse by hand and prints what the menu
 * scripts did. Camera, GameControl and Audiomanager come first, then two labels from Label, each
 * with its button script wired to its own text. Every input step is followed by Host.Frame so the
 * scripts see it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host's part for the first scene, the Menu: its objects are built and wired as the scene holds
// them, then the mouse picks a difficulty and starts a new game. All else runs in the game's scripts.
Host.Reset();
Host.SetScene("Menu");
Host.sceneLoaded = name => Console.WriteLine($"Scene loaded: {name} (at {Time.time:F2} s)");

GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
cam.AddComponent<Camera>();
cam.transform.position = new Vector3(0, 0, -10);
new GameObject("GameControl").AddComponent<GameControl>();
Audiomanager audio = new GameObject("Audiomanager").AddComponent<Audiomanager>();
audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
audio.effectsSource = audio.gameObject.AddComponent<AudioSource>();

TextMeshPro Label(string name, string text, float y)
{
    GameObject go = new GameObject(name);
    go.transform.position = new Vector3(0, y, 0);
    // The 4 by 1 box at y=-1 spans y -1.5 to -0.5 and the one at y=1 spans 0.5 to 1.5, so the two
    // labels never overlap.
    go.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
    go.AddComponent<Animator>();
    TextMeshPro label = go.AddComponent<TextMeshPro>();
    label.text = text;
    // Starting grey makes the white check after hovering show a change.
    label.color = new Color(0.6f, 0.6f, 0.6f);
    return label;
}

TextMeshPro newGameText = Label("New Game", "New Game", 1);
ButtonNewGame newGame = newGameText.gameObject.AddComponent<ButtonNewGame>();
newGame.text = newGameText;
newGame.menuAnimator = newGameText.GetComponent<Animator>();
TextMeshPro difficultyText = Label("Difficulty", "Normal", -1);
difficultyText.gameObject.AddComponent<ButtonDifficulty>().text = difficultyText;

// The button goes down in one frame and up in the next, so both the down and the up event are seen
// once.
void Click()
{
    Host.Press(KeyCode.Mouse0);
    Host.Frame();
    Host.Release(KeyCode.Mouse0);
    Host.Frame();
}

Host.Run(0.5f);
Host.MouseTo(new Vector2(0, -1));
Host.Frame();
Console.WriteLine($"Hovered difficulty label is white: {difficultyText.color == Color.white}");
Click();
Console.WriteLine($"Difficulty: {difficultyText.text}");

Host.MouseTo(new Vector2(0, 1));
Host.Frame();
Console.WriteLine($"Clicking New Game at {Time.time:F2} s");
Click();
Host.Run(1.2f);
Console.WriteLine($"Active scene: {SceneManager.GetActiveScene().name}");
