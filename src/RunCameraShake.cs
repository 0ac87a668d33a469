/*
 * Jitters this object's local position at random for a set time, then puts it back where it
 * started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunCameraShake : MonoBehaviour
{
    public void Shake(float _duration,float _shakeAmount,float _increaseFactor)
    {
        StartCoroutine(CameraShake(_duration, _shakeAmount, _increaseFactor));
    }

    public IEnumerator CameraShake(float _duration, float _shakeAmount, float _increaseFactor)
    {
        Vector3 originalPos = this.transform.localPosition;
        float elapsedTime = 0;
        while (elapsedTime < _duration)
        {
            this.transform.localPosition = originalPos + Random.insideUnitSphere * _shakeAmount;
            // z is pinned to -10 on every frame, so only x and y jitter.
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, -10);
            // increaseFactor speeds up elapsed time: with a factor of 2, a 1 s shake ends after
            // 0.5 s.
            elapsedTime += Time.deltaTime * _increaseFactor;
            yield return null;
        }
        this.transform.localPosition = originalPos;
    }
}
