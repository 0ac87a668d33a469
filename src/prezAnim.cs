/*
 * Fires timed animator triggers from Start through two coroutines that run side by side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class prezAnim : MonoBehaviour
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        StartCoroutine(Trigger());
        StartCoroutine(Renai());
    }

    IEnumerator Trigger()
    {
        // New Trigger fires at 3, 5 and 10 seconds and Renai at 2, 2.4 and 3.1 seconds, so the two
        // sequences interleave.
        yield return new WaitForSeconds(3);
        anim.SetTrigger("New Trigger");
        yield return new WaitForSeconds(2);
        anim.SetTrigger("New Trigger");
        yield return new WaitForSeconds(5);
        anim.SetTrigger("New Trigger");
    }

    IEnumerator Renai()
    {
        yield return new WaitForSeconds(2);
        anim.SetTrigger("Renai");
        yield return new WaitForSeconds(0.4f);
        anim.SetTrigger("Renai");
        yield return new WaitForSeconds(0.7f);
        anim.SetTrigger("Renai");
    }
}
