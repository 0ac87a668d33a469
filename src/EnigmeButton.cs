/*
 * Toggles a puzzle button between on and off. A qualifying player attack or a call to PushButton
 * shakes the camera, flips the button's state and animator bool, and plays the gong. It also
 * toggles the active state of each node in nodesToEnable. Nodes named "Physique" also show their
 * parent's "Apparition" child for 0.7 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnigmeButton : MonoBehaviour
{
    public List<GameObject> nodesToEnable;
    public PlayerController player;
    Animator animator;
    /// <summary>
    /// Starts on, and Awake sets the animator to match.
    /// </summary>
    public bool buttonIsOn = true;
    public bool playerCanHitButtons = true;

    public AudioClip impactGong;
    public float volume;
    private void Awake()
    {
        animator = GetComponent<Animator>();
        animator.SetBool("ButtonIsOn", true);
    }



    public void OnTriggerEnter2D(Collider2D _other)
    {
        // A hit counts only from a collider tagged playerAttack, while the player is attacking,
        // does not hold hasAtk, and button hits are allowed.
        if (_other.tag == "playerAttack" && player.isAttacking && !player.hasAtk && playerCanHitButtons)
        {
            PushButton();
        }

    }

    public void PushButton()
    {
        Hit();

    }

    void Hit()
    {
        // Needs a RunCameraShake on the main camera; the shake coroutine runs on this button.
        StartCoroutine(Camera.main.GetComponent<RunCameraShake>().CameraShake(0.15f, 0.2f, 1));

        if (buttonIsOn == true)
        {
            animator.SetBool("ButtonIsOn", false);
            buttonIsOn = false;
            Audiomanager.audioManager.Play(impactGong, volume);
        }
        else
        {
            animator.SetBool("ButtonIsOn", true);
            buttonIsOn = true;
            Audiomanager.audioManager.Play(impactGong, volume);
        }



        // Each press flips every listed node, so two presses restore the original layout.
        foreach (GameObject _nodes in nodesToEnable)
        {

            // The node's parent must have a child named "Apparition", since NodeSmoke calls Find
            // on it without a check.
            if (_nodes.name == "Physique")
            {
                StartCoroutine(NodeSmoke(_nodes.transform.parent));
            }

            if (_nodes.activeInHierarchy)
            {
                _nodes.SetActive(false);
            }
            else
            {
                _nodes.SetActive(true);
            }

        }
    }


    public IEnumerator NodeSmoke(Transform _parent)
    {
            _parent.Find("Apparition").gameObject.SetActive(true);

            yield return new WaitForSeconds(0.7f);

            _parent.Find("Apparition").gameObject.SetActive(false);
        

    }
}
