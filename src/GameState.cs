/*
 * Declares the three overall game modes: playing, paused, and menu.
 */
using UnityEngine;

public enum GameState
{
    playing,
    paused,
    menu
}
