/*
 * Shakes the camera once at start, passing the first three entries of parameters, which must hold
 * at least three values, to RunCameraShake.Shake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenShakeScript : MonoBehaviour
{
  
    public List<float> parameters;
    public RunCameraShake cameraShake;

    private void Start()
    {
        Shake(parameters);
    }


    public void Shake(List<float> para)
        
    {
        cameraShake.Shake(parameters[0], parameters[1], parameters[2]);
    }
}
