using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player of the node levels: the dash input over a reachable node dashes to it, the attack input
/// swings the attack child that the bosses' triggers meet.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [Header("Nodes")]
    public GameObject clickedNode;
    public List<GameObject> lanternNode;
    public List<GameObject> allNodes;
    public List<AvailableNodes> nodeScripts;
    public LayerMask nodesLayer;
    public float cursorSize;

    [Header("Dash")]
    public KeyCode dash = KeyCode.Mouse0;
    public float dashSpeed;
    public bool isDashing;

    [Header("Attack")]
    public KeyCode attack = KeyCode.Mouse1;
    public GameObject attackObject;
    public float attackDuration;
    public bool isAttacking;
    public bool hasAtk;
    public bool canThrowFireBall;

    [Header("Objects")]
    public CursorBehavior cursorBehavior;
    public Animator anim;
    public BossState bossState;

    void Update()
    {
        if (GameManager.gameState != GameState.playing)
        {
            return;
        }

        if (Input.GetKeyUp(dash) && !isDashing)
        {
            // The node under the cursor is taken only if it is on, available and linked to the one
            // the player stands on.
            Collider2D _hit = Physics2D.OverlapCircle(Camera.main.ScreenToWorldPoint(Input.mousePosition), cursorSize, nodesLayer);
            AvailableNodes _node = _hit != null ? _hit.GetComponent<AvailableNodes>() : null;
            AvailableNodes _current = clickedNode != null ? clickedNode.GetComponent<AvailableNodes>() : null;

            if (_node != null && nodeScripts.Contains(_node) && _node.isDisponible && _node.gameObject.activeInHierarchy
                && (_current == null || (_current.availableNodes != null && _current.availableNodes.Contains(_node))))
            {
                clickedNode = _node.gameObject;
                isDashing = true;
                anim.SetBool("isDashing", true);
            }
        }

        if (isDashing)
        {
            transform.position = Vector3.MoveTowards(transform.position, clickedNode.transform.position, dashSpeed * Time.deltaTime);
            if (Vector2.Distance(transform.position, clickedNode.transform.position) < 0.01f)
            {
                isDashing = false;
                anim.SetBool("isDashing", false);
            }
        }

        if (Input.GetKeyDown(attack) && !isAttacking)
        {
            StartCoroutine(Swing());
        }
    }

    IEnumerator Swing()
    {
        // hasAtk is cleared for each new swing; the first boss hit sets it so one swing counts once.
        isAttacking = true;
        hasAtk = false;
        attackObject.SetActive(true);
        anim.SetTrigger("attack");
        yield return new WaitForSeconds(attackDuration);
        attackObject.SetActive(false);
        isAttacking = false;
    }

    public float GetAngleForRotator()
    {
        return cursorBehavior.GetAngleForRotator();
    }
}
