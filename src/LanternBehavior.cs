/*
 * Moves the lantern by its LanternState during physics steps: trailing the player, gliding to a
 * center point and sitting, or heading toward a leading target. Each step also shrinks the shadow
 * as the graphics rise and copies the starting node's waiting flag into the animator. Sitting can
 * reveal the node and open a dialogue after nodeDelay. A player attack overlapping the lantern can
 * spawn a fireball, snapped to four directions or along the cursor, followed by a cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum LanternState
{
    none, bossFight, leading, enigma, onCenter, goingToCenter
}

public class LanternBehavior : MonoBehaviour
{
    public LanternState state;
    public Transform cameraTransform;

    Animator localAnim;

    [Header("Following Parameters")]
    public Transform positionRotatorTransform;
    public Transform positionTransform;
    public Transform playerTransform;
    public CursorBehavior cursor;

    public float maxDistanceFromPlayer;
    public float deltaTimeMultiplier;
    private float lerpValue;

    public bool isTurning;

    [Header("Fire")]
    public LanternFireManager fireManager;
    public bool extinguishesFireAtStart;

    [Header("Boss Fight")]
    public GameObject player;
    public PlayerController playerControl;

    [Header("Fireball")]
    public GameObject fireball;
    public float fireballCD;
    private bool canFireball = true;

    [Header("Graphics")]
    public Transform shadowTranform;
    public Transform graphicsTransform;

    public SpriteRenderer localSR;

    [Header("Sitting Dialogue")]
    public bool triggersDialogueAfterSitting;
    public Dialogue sittingDialogue;
    public DialogueManager dialogueManager;

    [Header("Starting Node")]
    public GameObject startingNode;
    public StartingNode startingNodeScript;
    public bool nodeAppearsWhenSitting;

    public float nodeDelay;

    public bool fireBallClamped;
    float newScale;

    float distance;
    public Transform centerPosition;
    public float goingToCenterSpeed;

    [Header("Leading Parameters")]
    public Vector3 target;
    public float raisingDelay;
    public float leadingSpeed;

    private void Start()
    {
        // The inspector value is replaced by whatever LanternFireManager the scene holds, so
        // Extinguish acts on that one.
        fireManager = FindObjectOfType<LanternFireManager>();
        if (extinguishesFireAtStart)
        {
            fireManager.Extinguish();
        }

        startingNodeScript = startingNode.GetComponent<StartingNode>();
        // The node stays hidden until Sit or ActivateStartingNode shows it.
        startingNode.SetActive(false);

        if(state == LanternState.bossFight)
        {
            playerControl = player.GetComponent<PlayerController>();
        }

        localAnim = GetComponent<Animator>();

        // Following, leading and center-bound lanterns start floating; only the following one is
        // snapped to its anchor.
        if (state == LanternState.none || state == LanternState.leading || state == LanternState.goingToCenter)
        {
            localAnim.SetBool("isFloating", true);
            if (state == LanternState.none)
            {
                transform.position = positionTransform.position;
            }
        }
        else
        {
            localAnim.SetBool("isFloating", false);
        }
    }

    void FixedUpdate()
    {
        // Mise à jour de la taille de la shadow du lantern en fonction de la distance entre le sprite du lantern et son point origine.

        float _currentscale = Vector2.Distance(transform.position, graphicsTransform.position);
        // The farther the graphics sit from the lantern's origin, the smaller the shadow: an
        // offset of 0.3 gives a scale of 0.7.
        newScale = 1 - _currentscale;
        shadowTranform.localScale = new Vector3(newScale, newScale, 1f);

        if (state == LanternState.none && GameManager.gameState == GameState.playing)
        {
            if (isTurning)
            {
                positionRotatorTransform.eulerAngles = new Vector3(0f, 0f, cursor.GetAngleForRotator());
            }

            distance = Vector2.Distance(playerTransform.position, transform.position);
            // The follow speed grows with distance: at 3 units the lerp fraction is Time.deltaTime
            // times 2.5.
            deltaTimeMultiplier = distance - 0.5f;

            // Inside maxDistanceFromPlayer the lantern holds still, so it only trails once the
            // player pulls away.
            if (distance > maxDistanceFromPlayer)
            {
                transform.position = Vector3.Lerp(transform.position, positionTransform.position, Time.deltaTime * deltaTimeMultiplier);
            }
        }
        else if(state == LanternState.goingToCenter)
        {
            distance = Vector2.Distance(transform.position, centerPosition.position);

            if (distance > 0.01f)
            {
                // Beyond 12 units the step is a fixed 0.5 per physics step so a distant lantern
                // closes in quickly; nearer, goingToCenterSpeed sets the pace.
                if (distance > 12)
                {
                    transform.position = Vector3.MoveTowards(transform.position, centerPosition.position, 0.5f);
                }
                else
                {
                    transform.position = Vector3.MoveTowards(transform.position, centerPosition.position, goingToCenterSpeed);
                }

            }
            else
            {
                // Sit switches state to onCenter before its first wait, so this branch does not
                // start it again on the next step.
                StartCoroutine("Sit");
            }
        }

        if ((startingNode.activeInHierarchy) && (startingNode != null))
        {
            if (startingNodeScript.isWaitingForPlayer && !dialogueManager.dialogueHasStarted)
            {
                // The bool is written only when it changes, which keeps the log lines to one per
                // switch.
                if(localAnim.GetBool("waiting") == false)
                {
                    print("Waiting Animation Enabled");
                    localAnim.SetBool("waiting", true);
                }
            }
            else if(localAnim.GetBool("waiting") == true)
            {
                print("Waiting Animation Disabled");
                localAnim.SetBool("waiting", false);
            }
        }
        if(state == LanternState.leading)
        {
            // Moves at most leadingSpeed units per physics step toward the point set by
            // ChangeTarget; it stops on reaching it while state stays leading.
            transform.position = Vector3.MoveTowards(transform.position, target, leadingSpeed);
        }
    }
    public void Disappear()
    {
        gameObject.SetActive(false);
    }

    IEnumerator Sit()
    {
        print("Sitting");
        state = LanternState.onCenter;
        localAnim.SetTrigger("sit");
        yield return new WaitForSeconds(.1f);
        localAnim.SetBool("isFloating", false);
        // Together with the first wait, the node and dialogue come nodeDelay seconds after the sit
        // trigger.
        yield return new WaitForSeconds(nodeDelay - .1f);
        if (nodeAppearsWhenSitting)
        {
            ActivateStartingNode();
        }
        if(triggersDialogueAfterSitting)
        {
            dialogueManager.StartDialogue(sittingDialogue);
        }
    }

    public void ActivateStartingNode()
    {
        startingNode.SetActive(true);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (GameManager.gameState == GameState.playing)
        {
            // Needs the player's attack collider inside this trigger while the player is
            // attacking, may throw fireballs and has not yet used this attack.
            if (other.tag == "playerAttack" && playerControl.isAttacking && playerControl.canThrowFireBall && !playerControl.hasAtk)
            {
                if (!canFireball) { return; }
                // Setting hasAtk before the coroutine stops the next stay callback of the same
                // swing from firing again.
                playerControl.hasAtk = true;
                StartCoroutine("SummonFireBall");
            }
        }
    }
    
    IEnumerator SummonFireBall()
    {
        playerControl.hasAtk = true;
        Transform _cursorRotation = playerControl.cursorBehavior.rotator.transform;
        if (fireBallClamped)
        {

            // eulerAngles.z lies in 0 to 360, so the four checks split it into quarters centered
            // on 0, 90, 180 and 270; a cursor at 100 degrees fires at 90.
            if ((_cursorRotation.eulerAngles.z < 45) || (_cursorRotation.eulerAngles.z >= 315))
            {
                Instantiate(fireball, this.transform.position, Quaternion.Euler(0, 0, 0));
            }
            if (_cursorRotation.eulerAngles.z >= 45)
            {

                if (_cursorRotation.eulerAngles.z < 135)
                {
                    Instantiate(fireball, this.transform.position, Quaternion.Euler(0, 0, 90));
                }
            }

            if (_cursorRotation.eulerAngles.z >= 135)
            {

                if (_cursorRotation.eulerAngles.z < 225)
                {
                    Instantiate(fireball, this.transform.position, Quaternion.Euler(0, 0, 180));
                }
            }

            if (_cursorRotation.eulerAngles.z >= 225)
            {

                if (_cursorRotation.eulerAngles.z < 315)
                {
                    Instantiate(fireball, this.transform.position, Quaternion.Euler(0, 0, 270));
                }

            }
        }
        else
        {
            // Unclamped fireballs start 0.5 units above the lantern and take the cursor rotator's
            // full rotation.
            Instantiate(fireball, new Vector3(this.transform.position.x, this.transform.position.y + 0.5f, this.transform.position.z), _cursorRotation.rotation);
        }

        // canFireball blocks the trigger for fireballCD seconds after each shot.
        canFireball = false;

        yield return new WaitForSeconds(fireballCD);

        canFireball = true;
    }

    /// <summary>
    /// Must be run with StartCoroutine; after raisingDelay it hands movement to the leading branch
    /// of FixedUpdate.
    /// </summary>
    public IEnumerator RaiseAndLead()
    {
        print("Lantern Raising");
        yield return new WaitForSeconds(raisingDelay);
        state = LanternState.leading;
        yield break;
    }
    public void ChangeTarget(Vector3 _target, float _leadingSpeed)
    {
        target = _target;
        leadingSpeed = _leadingSpeed;
    }
}
