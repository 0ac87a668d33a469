/*
 * Moves a fist sprite between its starting point and a button. MoveTowardsTarget faces the fist
 * toward the target and moves it at moveSpeed units per second until it is within 0.3. It then
 * plays the impact sound and pushes the target's EnigmeButton. MoveBackFist returns the fist to
 * the origin recorded in Start. fistIsMoving is true during either move and is read by
 * EnigmeTriggerFist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnigmaFist : MonoBehaviour
{

    public float moveSpeed;

    public bool fistIsMoving;

    Vector3 origin;

    SpriteRenderer spriteRenderer;

    public AudioClip impactFist;
    public float volume;

    // Start is called before the first frame update
    void Start()
    {
        origin = transform.position;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }



    
    IEnumerator MoveTowardsTarget(GameObject _target)
    {
        fistIsMoving = true;

        // A target to the left leaves the sprite unflipped, and anything else flips it, so the art
        // is assumed to face left.
        if(_target.transform.position.x < transform.position.x)
        {
            print("hahah");
            spriteRenderer.flipX = false;
        }
        else
        {
            spriteRenderer.flipX = true;
        }

        // The move stops within 0.3 of the target, not on it; at moveSpeed 5 and 60 fps each frame
        // covers about 0.083.
        while (Vector2.Distance(transform.position, _target.transform.position) > 0.3f)
        {
            
            transform.position = Vector2.MoveTowards(transform.position, _target.transform.position, moveSpeed * Time.deltaTime);

            yield return null; 
        }

        Audiomanager.audioManager.Play(impactFist, volume);

        // The target must carry an EnigmeButton, or GetComponent returns null here.
        _target.GetComponent<EnigmeButton>().PushButton();

        fistIsMoving = false;

    }

    IEnumerator MoveBackFist()
    {
        fistIsMoving = true;

        while (Vector2.Distance(transform.position, origin) > 0.3f)
        {
            transform.position = Vector2.MoveTowards(transform.position, origin, moveSpeed * Time.deltaTime);
            yield return null;
        }

        fistIsMoving = false;

    }

    public void StartCoroutineFist(GameObject _target)
    {
        StartCoroutine(MoveTowardsTarget(_target));

    }
    public void StartCoroutineFistBack()
    {
        StartCoroutine(MoveBackFist());

    }
}
