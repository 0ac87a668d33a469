using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the riddle's state: an active riddle is solved once all of its lights are lit.
/// </summary>
public class RiddleManager : MonoBehaviour
{
    public RiddleState state;
    public List<ReactiveLight> lights;

    void Update()
    {
        if (state == RiddleState.active && lights.TrueForAll(_light => _light.isLit))
        {
            state = RiddleState.solved;
        }
    }
}
