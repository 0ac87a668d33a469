/*
 * Walks a lantern through a list of target points, sending it to the current one while it is
 * leading. When the lantern comes within minDistance of a target, the next target is chosen. If
 * the player is below that target and farther than playerDistance from it, the walk pauses
 * instead, and this is checked again each physics step. Reaching the last target ends the walk.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanternMover : MonoBehaviour
{
    public LanternBehavior lantern;

    public bool isMovingLantern;
    public List<Transform> targets;
    public Transform playerTransform;

    public Transform currentTarget;
    public int currentIndex;
    public float speed;
    public float minDistance;
    public float playerDistance;

    private void FixedUpdate()
    {
        if(isMovingLantern && lantern.state == LanternState.leading)
        {
            // ChangeTarget is called only when the point differs, so the lantern is not retargeted
            // every physics step.
            if(lantern.target != currentTarget.position)
            {
                lantern.ChangeTarget(currentTarget.position, speed);
            }
        }

        if(currentTarget != null && Vector2.Distance(lantern.transform.position,currentTarget.position)< minDistance)
        {
            if(currentIndex >= targets.Count - 1)
            {
                isMovingLantern = false;
            }
            else
            {
                if (playerTransform.position.y < currentTarget.position.y)
                {
                    if (Vector2.Distance(playerTransform.position, currentTarget.position) > playerDistance)
                    {
                        isMovingLantern = false;

                    }
                    else
                    {
                        ChangeTarget(currentIndex + 1);
                        isMovingLantern = true;
                    }
                }
                else
                {
                    ChangeTarget(currentIndex + 1);
                    isMovingLantern = true;
                }
            }
        }
    }

    public void StartLeading()
    {
        ChangeTarget(0);
        isMovingLantern = true;
    }

    void ChangeTarget(int _targetIndex)
    {
        // Once the last target is current, no new index is taken, even from StartLeading, so the
        // walk cannot restart from 0.
        if (currentTarget != targets[targets.Count - 1])
        {
            currentTarget = targets[_targetIndex];
            currentIndex = _targetIndex;
        }
    }
}
