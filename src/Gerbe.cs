/*
 * Keeps a particle burst attached to a target each frame. Burst shows and restarts the particles
 * and hides them after deactivationDelay. The particles are also hidden while the starting node
 * waits for the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gerbe : MonoBehaviour
{
    public ParticleSystem particles;
    public Transform target;
    public StartingNode startingNode;
    public float deactivationDelay;

    // Start is called before the first frame update
    void Start()
    {
        particles.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = target.position;

        if(startingNode != null && startingNode.isWaitingForPlayer && particles.gameObject.activeInHierarchy)
        {
            particles.gameObject.SetActive(false);
        }
    }



    public void Burst()
    {
        particles.gameObject.SetActive(true);
        particles.Stop();
        particles.Play();
        // Cancels the pending hide from an earlier burst: with delay 2, bursts at 0 and 1.5 s hide
        // the particles at 3.5 s.
        StopAllCoroutines();
        StartCoroutine("WaitAndDeactivate");
    }

    public IEnumerator WaitAndDeactivate()
    {
        yield return new WaitForSeconds(deactivationDelay);
        particles.gameObject.SetActive(false);
    }
}
