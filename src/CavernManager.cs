using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the cavern's door frames: whether any is hovered, and completion once all are lit at the
/// same time.
/// </summary>
public class CavernManager : MonoBehaviour
{
    public List<CavernDoorFrame> frames;
    public float frameUnlightDelay;
    public float startingDelay;
    public bool mouseHoversAnyFrame;
    public bool isComplete;

    void Update()
    {
        mouseHoversAnyFrame = frames.Exists(_frame => _frame.mouseHovers);

        if (!isComplete && frames.TrueForAll(_frame => _frame.litScore == 1))
        {
            isComplete = true;
        }
    }

    public void LightArrows()
    {
        foreach (CavernDoorFrame _frame in frames)
        {
            _frame.ToggleArrow(true);
        }
    }
}
