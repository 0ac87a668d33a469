/*
 * Declares four camera modes: two following variants and two centering states.
 */
using UnityEngine;

public enum CameraState
{
    following,
    followingCinematic,
    goingToCenter,
    fixedOnCenter
}
