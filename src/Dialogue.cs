/*
 * Serializable dialogue data edited in the Unity inspector: speaker names, portraits and sentences
 * in arrays, plus boolean flags for other code to read.
 */
using TMPro;
using UnityEngine;

[System.Serializable]
public class Dialogue
{
    public string[] names;
    public Sprite[] portraits;
    public bool closesTransitionScreen;
    public bool closesCinematic;
    public bool resumesPlaying;
    public bool endsBossCinematic;
    public bool startsWorldCinematic;
    public bool opensThoughtDoor;
    public bool lightsArrows;
    public bool isFireCinematic;
    public bool startsRennaiCinematic;
    
    public bool startsDestructionCinematic;
    
    /// <summary>
    /// Each sentence gets a text box in the inspector that grows from 1 to 10 lines.
    /// </summary>
    [TextArea(1, 10)]
    public string[] sentences;
}
