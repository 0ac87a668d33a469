/*
 * On trigger contact, damages the enemy script of an Enemy-tagged collider, or deals 1 damage to
 * the script of a Destructible-tagged one.
 */
using UnityEngine;

public class RunAttackDetection : MonoBehaviour
{
    public void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.tag == "Enemy")
        {
            _other.GetComponent<RunEnemyScript>().DamageEnnemy();
        }
        else if(_other.tag == "Destructible")
        {
            _other.GetComponent<RunDestructibleScript>().DamageDestructible(1);
        }
    }
}
