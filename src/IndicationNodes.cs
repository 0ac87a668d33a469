/*
 * Each frame, turns connection particles on while the player is within 0.1 of this node. It sets
 * the emission rate of every listed system to emissionRate, default 130, and to 0 otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class IndicationNodes : MonoBehaviour
{
    public GameObject player;
    public float emissionRate = 130;
    public List<ParticleSystem> connectionsToLightUp;
    public bool playerOnThisNode;


    private void Update()
    {
        if (Vector2.Distance(player.transform.position, transform.position) < 0.1f)
        {
            playerOnThisNode = true;
            LightUp();

        }
        else
        {
            playerOnThisNode = false;
            TurnOff();
        }
    }

    void LightUp()
    {
        foreach (ParticleSystem _particle in connectionsToLightUp)
        {
            // The emission module writes through to its particle system, so setting rateOverTime
            // on this local copy takes effect.
            var particle = _particle.emission;
            particle.rateOverTime = emissionRate;
        }
    }

    void TurnOff()
    {

        foreach (ParticleSystem _particle in connectionsToLightUp)
        {
            var particle = _particle.emission;
            particle.rateOverTime = 0;

        }


    }
}
