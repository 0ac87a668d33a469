using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An unassigned field holds inactive, so a riddle starts neither active nor solved.
/// </summary>
public enum RiddleState { inactive, active, solved }
