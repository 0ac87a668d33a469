/*
 * Declares three boss states: alive, a finishing stage, and dead.
 */
using UnityEngine;

public enum BossState { BossAlive, FinishHim, BossDead }
