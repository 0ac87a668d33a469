/*
 * Lists five object states: dropping, held, hovering, still, and floating.
 */
using UnityEngine;

public enum ObjectState { dropping, held, hovering, still, floating }
