/*
 * Declares a component that holds a private flag and an inspector-editable integer list, with no
 * methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesDestroy : MonoBehaviour
{
    bool allowedToStay;
    public List<int> allowedScenes;

}
