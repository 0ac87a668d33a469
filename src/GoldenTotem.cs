/*
 * Lights five totem animators one after another the first time the player comes within
 * triggerDistance. If all five totem flags are still set at the end, it then shakes the camera and
 * fires this object's unbury trigger. Start sets all five shared GameControl flags to true before
 * any check reads them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoldenTotem : MonoBehaviour
{
    Animator anim;
    public float triggerDistance;
    public Transform playerTransform;
    float currentDistance;
    bool activated;

    public Animator totem1Anim;
    public Animator totem2Anim;
    public Animator totem3Anim;
    public Animator totem4Anim;
    public Animator totem5Anim;

    public RunCameraShake shake;
    public GameObject dialogue;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        GameControl.hasTotem1 = true;
        GameControl.hasTotem2 = true;
        GameControl.hasTotem3 = true;
        GameControl.hasTotem4 = true;
        GameControl.hasTotem5 = true;
    }

    // Update is called once per frame
    void Update()
    {
        currentDistance = Vector2.Distance(transform.position, playerTransform.position);
        // The coroutine sets activated on its first step, which stops later frames in range from
        // starting the sequence again. Leaving the range never clears activated, so the sequence
        // runs once.
        if (currentDistance < triggerDistance)
        {
            if (!activated)
            {
                StartCoroutine("Activate");
            }
        }
    }

    IEnumerator Activate()
    {
        activated = true;

        if (GameControl.hasTotem1)
        {
            totem1Anim.SetBool("isLit", true);
        }

        // The steps are half a second apart, so the fifth totem lights 2 s after activation and
        // the final check runs at 2.5 s.
        yield return new WaitForSeconds(0.5f);
        if (GameControl.hasTotem2)
        {
            totem2Anim.SetBool("isLit", true);
        }


        yield return new WaitForSeconds(0.5f);
        if (GameControl.hasTotem3)
        {
            totem3Anim.SetBool("isLit", true);
        }

        yield return new WaitForSeconds(0.5f);
        if (GameControl.hasTotem4)
        {
            totem4Anim.SetBool("isLit", true);
        }


        yield return new WaitForSeconds(0.5f);
        if (GameControl.hasTotem5)
        {
            totem5Anim.SetBool("isLit", true);
        }


        yield return new WaitForSeconds(0.5f);
        if (GameControl.hasTotem1&&GameControl.hasTotem2&&GameControl.hasTotem3&&GameControl.hasTotem4&&GameControl.hasTotem5)
        {
            shake.Shake(2, 0.08f, 1f);
            anim.SetTrigger("unbury");
        }
    }
}
