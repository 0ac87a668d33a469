/*
 * Once at start, randomly flips the child sprite unless dontFlip is set. It sorts the sprite by
 * height minus reduction and puts any child particle renderer one order behind it.
 */
using UnityEngine;

public class PropsSorting : MonoBehaviour
{
    SpriteRenderer localSR;
    ParticleSystemRenderer particleRenderer;
    public int reduction;
    public bool dontFlip;
    void Start()
    {
        localSR = GetComponentInChildren<SpriteRenderer>();

        if (localSR != null)
        {
            if (!dontFlip)
            {
                // Random.Range with ints excludes the upper bound, so rand is 0 or 1 and half the
                // props flip.
                int rand = Random.Range(0, 2);
                if (rand == 0)
                {
                    localSR.flipX = true;
                }
            }
            
            // y 2.04 with reduction 1 gives round(20.4) = 20, so order -21; the particles then get
            // -22.
            localSR.sortingOrder = Mathf.RoundToInt(transform.position.y * 10) * -1 - reduction;

            particleRenderer = GetComponentInChildren<ParticleSystemRenderer>();
            if(particleRenderer != null)
            {
                particleRenderer.sortingOrder = localSR.sortingOrder - 1;
            }

        }
    }
}
