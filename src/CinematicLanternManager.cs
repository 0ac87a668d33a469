/*
 * Plays a lantern cutscene on a black screen. BlackenScreen can first put the fire manager in a
 * boss state aimed at firePosition, shows the black screen and triggers dialogue after
 * dialogueDelay. The sorting-layer methods move every listed sprite behind or in front of the
 * player. BecomeWhiteAndClose can hide the cinematic bars, turns the screen white and later closes
 * the transition screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinematicLanternManager : MonoBehaviour
{
    public List<SpriteRenderer> sRList;
    public Animator blackScreenAnimator;
    public CameraCinematicBehavior cameraBehavior;
    public DialogueTrigger dialogueTrigger;
    public TransitionScreen transitionScreen;
    public float dialogueDelay;
    public GameObject cinematicBars;
    public bool deactivatesBars;

    [Header("Fire Lighting")]
    public LanternFireManager fireManager;
    public bool lightsFireWhenRaised;
    public Transform firePosition;

    private void Start()
    {
        // Start hides this object, so it stays hidden until other code activates it.
        gameObject.SetActive(false);

    }

    public IEnumerator BlackenScreen()
    {
        if (lightsFireWhenRaised)
        {
            fireManager.InitializeBossStates(2);
            fireManager.StartBossFight();
            fireManager.Burst();
            fireManager.ChangeLayer("LanternFront");
            fireManager.targetTransform = firePosition;
        }
        blackScreenAnimator.SetBool("isVisible", true);
        yield return new WaitForSeconds(dialogueDelay);
        dialogueTrigger.TriggerDialogue();
    }

    public void GoBehindPlayer()
    {
        foreach (SpriteRenderer sr in sRList)
        {
            sr.sortingLayerName = "LanternBack";
        }
    }
    public void GoInFrontOfPlayer()
    {
        foreach (SpriteRenderer sr in sRList)
        {
            sr.sortingLayerName = "LanternFront";
        }
    }

    public IEnumerator BecomeWhiteAndClose()
    {
        if (deactivatesBars)
        {
            cinematicBars.SetActive(false);
        }
        blackScreenAnimator.SetTrigger("becomeWhite");
        yield return new WaitForSeconds(2.0f);
        // Close is started by name on the transition screen, so that coroutine runs on that
        // component, not this one.
        transitionScreen.StartCoroutine("Close");
    }
}
