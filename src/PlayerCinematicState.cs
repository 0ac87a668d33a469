/*
 * Lists five player cinematic states, separating sitting down from having sat.
 */
using UnityEngine;

public enum PlayerCinematicState { walking, standing, sitting, sat, raisinglantern }
