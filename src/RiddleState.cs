/*
 * Declares three riddle states: inactive, active, and solved.
 */
using TMPro;
using UnityEngine;

public enum RiddleState { inactive, active, solved }
