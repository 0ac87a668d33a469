using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CavernDoorFrame : MonoBehaviour
{
    public CavernManager cavernManager;
    public Animator localAnim;
    public Animator arrowAnim;
    public bool mouseHovers;
    public float unlightDelay;
    public int litScore;
    private bool canLight;
    public float delay;

    private void Start()
    {
        // The delay comes from the shared CavernManager so every frame turns off its light after
        // the same time.
        unlightDelay = cavernManager.frameUnlightDelay;
        StartCoroutine("StartAnimWithDelay");
        canLight = false;
        StartCoroutine("WaitBeforeEnablingLighting");
    }

    public void ToggleArrow(bool toggle)
    {
        arrowAnim.SetBool("isVisible", toggle);
    }


    IEnumerator StartAnimWithDelay()
    {
        // Speed 0 holds the animation at its first frame so frames can start staggered by delay.
        localAnim.speed = 0;


        yield return new WaitForSeconds(delay);
        localAnim.speed = 1;

    }
    private void OnMouseEnter()
    {
        
        // Hovering before startingDelay has passed, or outside the game state, does nothing.
        if (GameManager.gameState == GameState.playing && canLight)
        {

            mouseHovers = true;
            // A lit frame's own chain keeps it lit; a second chain would toggle isLit again.
            if (litScore == 0)
            {
                StartCoroutine("Light");
            }
        }
    }

    private void OnMouseExit()
    {
        mouseHovers = false;
    }


    /// <summary>
    /// The frame stays lit while any frame is hovered or the cavern is complete, checking again
    /// every unlightDelay. Otherwise it sets isLit again, which plays the animation that turns the
    /// light off. Staying lit does not set isLit again.
    /// </summary>
    IEnumerator Light()
    {
        ToggleArrow(false);
        if (litScore == 0)
        {
            localAnim.SetTrigger("isLit");
        }
        // litScore is 1 while the frame is lit and 0 once it turns off.
        litScore = 1;

        yield return new WaitForSeconds(unlightDelay);

        if (cavernManager.mouseHoversAnyFrame || cavernManager.isComplete)
        {
            StartCoroutine("Light");
        }
        else
        {
            litScore = 0;
            localAnim.SetTrigger("isLit");
        }
    }


    IEnumerator WaitBeforeEnablingLighting()
    {
        yield return new WaitForSeconds(cavernManager.startingDelay);
        canLight = true;
    }
}
