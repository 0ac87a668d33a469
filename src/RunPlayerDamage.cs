using System.Collections;
using UnityEngine;

/// <summary>
/// Attack of the run player: the attack input shows the hitbox that RunAttackDetection watches.
/// </summary>
public class RunPlayerDamage : MonoBehaviour
{
    public bool canAttack = true;
    public KeyCode attack = KeyCode.Mouse0;
    public GameObject hitbox;
    public float attackDuration;
    bool isAttacking;

    void Update()
    {
        if (canAttack && !isAttacking && GameManager.gameState == GameState.playing && Input.GetKeyDown(attack))
        {
            StartCoroutine(Attack());
        }
    }

    IEnumerator Attack()
    {
        isAttacking = true;
        hitbox.SetActive(true);
        yield return new WaitForSeconds(attackDuration);
        hitbox.SetActive(false);
        isAttacking = false;
    }
}
