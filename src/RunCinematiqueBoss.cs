/*
 * On contact with a collider tagged player, takes away its movement, attack and dash, then shows
 * the boss. After five seconds it pushes the player upward with a force of wakingSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunCinematiqueBoss : MonoBehaviour
{

    public float wakingSpeed;
    public GameObject boss;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter2D(Collider2D _other)
    {
        if(_other.tag == "player")
        {
            _other.GetComponent<RunController>().CanMove(false);
            _other.GetComponent<RunPlayerDamage>().canAttack = false;
            _other.GetComponent<RunController>().canDash = false;
            StartCoroutine(ApparitionDuBoss(_other));
        }
    }

    private IEnumerator ApparitionDuBoss(Collider2D _other)
    {
        boss.SetActive(true);
        yield return new WaitForSeconds(5f);
        // AddForce uses the default Force mode, so wakingSpeed acts as a force for one physics
        // step, not as a set speed.
        _other.GetComponent<Rigidbody2D>().AddForce(Vector2.up * wakingSpeed);
    }
}
