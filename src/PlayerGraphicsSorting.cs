/*
 * Each physics step, sorts the child sprite by height: y 1.23 gives round(12.3) = 12, so order -12
 * + offset, drawing lower sprites in front.
 */
using UnityEngine;

public class PlayerGraphicsSorting : MonoBehaviour
{
    SpriteRenderer localSR;

    public int offset;
    void Start()
    {
        localSR = GetComponentInChildren<SpriteRenderer>();
    }

    private void FixedUpdate()
    {
        localSR.sortingOrder = Mathf.RoundToInt(transform.position.y * 10) * -1 + offset;
    }
}
