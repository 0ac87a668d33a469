using UnityEngine;

/// <summary>
/// A statue of Deni: while phase3 is set it goes after the player on its own.
/// </summary>
public class DeniPhase3 : MonoBehaviour
{
    public bool phase3;
    public GameObject player;
    public float moveSpeed;

    void FixedUpdate()
    {
        // moveSpeed is a distance per physics step, as in DepressionBossFragment.
        if (phase3)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, moveSpeed);
        }
    }
}
