using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Phantom lantern of the final fight: lanternMax caps how many of its flames are lit.
/// </summary>
public class LanternFantomeScript : MonoBehaviour
{
    public List<GameObject> flames;
    public int lanternMax;

    void Update()
    {
        for (int i = 0; i < flames.Count; i++)
        {
            flames[i].SetActive(i < lanternMax);
        }
    }
}
