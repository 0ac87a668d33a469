/*
 * Menu button that steps the shared Difficulty.difficulty through 0, 1 and 2 on each click and
 * shows the matching label, turning its text white on hover.
 */
using TMPro;
using UnityEngine;

public class ButtonDifficulty : MonoBehaviour
{
    public TextMeshPro text;
    
    
    private Color defaultColor;
    
    
    void Start()
    {
        defaultColor = text.color;
    }
    
    private void OnMouseEnter()
    {
        text.color = Color.white;
    }

    private void OnMouseExit()
    {
        text.color = defaultColor;
    }
    private void OnMouseDown()
    {
        Difficulty.difficulty++;

        // Values past 2 wrap around: a click at 2 gives 3, which becomes 0 and shows Normal.
        if (Difficulty.difficulty > 2)
        {
            Difficulty.difficulty = 0;
        }

        if (Difficulty.difficulty == 0)
        {
            text.text = "Normal";
        }
        if (Difficulty.difficulty == 1)
        {
            text.text = "Hard";
        }
        if (Difficulty.difficulty == 2)
        {
            text.text = "Legendary";
        }
    }
}
