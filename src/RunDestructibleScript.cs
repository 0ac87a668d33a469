/*
 * Takes damage from hp and destroys its object at zero or below.
 */
using UnityEngine;

public class RunDestructibleScript : MonoBehaviour
{
    public int hp = 1;

    public void DamageDestructible(int damage)
    {
        hp -= damage;
        if (hp <= 0)
        {
            Destroy(gameObject);
        }
    }
}
