using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Steps the fire cinematic's animation one stage per NextAnim, and shows or hides its arrows.
/// </summary>
public class FireCinematicManager : MonoBehaviour
{
    public Animator cinematicAnim;
    public List<Animator> arrows;
    public bool canNext = true;
    public int step;

    public void NextAnim()
    {
        step++;
        cinematicAnim.SetInteger("step", step);
    }

    public void LightArrows(bool toggle)
    {
        foreach (Animator _arrow in arrows)
        {
            _arrow.SetBool("isVisible", toggle);
        }
    }
}
