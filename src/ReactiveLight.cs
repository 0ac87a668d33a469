/*
 * Turns a light on at once. While the riddle is active, it can turn the light's animation off, and
 * isLit is cleared 1.2 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReactiveLight : MonoBehaviour
{
    public bool isLit;
    public Animator localAnim;
    public RiddleManager riddleManager;

    public void Light()
    {
        // A fade still running would unlight it later.
        StopCoroutine("Unlighting");
        isLit = true;
        localAnim.SetBool("isLit", true);
    }

    public void Unlight()
    {
        // Outside the active state, Unlight leaves the light on.
        if(riddleManager.state == RiddleState.active)
        {
            StartCoroutine("Unlighting");
        }
    }

    IEnumerator Unlighting()
    {
        localAnim.SetBool("isLit", false);
        yield return new WaitForSeconds(1.2f);
        isLit = false;
    }
}
