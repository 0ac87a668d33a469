/*
 * Each DamageEnnemy takes one hp; at zero the object is destroyed.
 */
using UnityEngine;

public class RunEnemyScript : MonoBehaviour
{
    public int hp = 1;

    public void DamageEnnemy()
    {
        hp--;
        if (hp <= 0)
        {
            Destroy(gameObject);
        }
    }
}
