/*
 * Reads four held keys into a normalised direction each frame and sets the body's velocity from
 * it, so diagonals are no faster than straight moves. Dash swaps in dashSpeed for dashDuration
 * seconds. While it runs, Update returns early so input can't overwrite that velocity. Whenever
 * the game isn't playing, the body is stopped each frame and the blend is pinned to pausedBlend.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Player of the run levels: moves with the keys while the game plays and it may move, and dashes
/// when canDash allows.
/// </summary>
public class RunController : MonoBehaviour
{
    [Header("Movement")]
    public float speed;
    public KeyCode up = KeyCode.Z;
    public KeyCode down = KeyCode.S;
    public KeyCode left = KeyCode.Q;
    public KeyCode right = KeyCode.D;
    bool canMove = true;

    [Header("Dash")]
    public KeyCode dash = KeyCode.Space;
    public bool canDash = true;
    public float dashSpeed;
    public float dashDuration;
    bool isDashing;

    [Header("Graphics")]
    public float pausedBlend;
    Animator anim;
    Rigidbody2D body;
    Vector2 direction;

    void Start()
    {
        anim = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        // Paused, the player stands still in the pose that the cinematic asks for.
        if (GameManager.gameState != GameState.playing)
        {
            body.velocity = Vector2.zero;
            anim.SetFloat("Blend", pausedBlend);
            return;
        }

        if (!canMove || isDashing)
        {
            return;
        }

        // Starting from zero each frame drops released keys, and opposite keys cancel. For
        // example, up plus right gives (1, 1), which normalises to about (0.707, 0.707).
        direction = Vector2.zero;
        if (Input.GetKey(up)) { direction += Vector2.up; }
        if (Input.GetKey(down)) { direction -= Vector2.up; }
        if (Input.GetKey(right)) { direction += Vector2.right; }
        if (Input.GetKey(left)) { direction -= Vector2.right; }
        direction = direction.normalized;

        body.velocity = direction * speed;
        // Blend is 0 standing and 1 moving, since the normalised direction has length 0 or 1.
        anim.SetFloat("Blend", direction.magnitude);

        if (Input.GetKeyDown(dash) && canDash && direction != Vector2.zero)
        {
            StartCoroutine(Dash());
        }
    }

    IEnumerator Dash()
    {
        isDashing = true;
        anim.SetTrigger("dash");
        // Set once; when the dash ends, the next Update recomputes velocity from the keys.
        body.velocity = direction * dashSpeed;
        yield return new WaitForSeconds(dashDuration);
        isDashing = false;
    }

    public void CanMove(bool _canMove)
    {
        // Velocity is zeroed here because Update stops writing it while canMove is false.
        canMove = _canMove;
        if (!canMove)
        {
            body.velocity = Vector2.zero;
        }
    }
}
