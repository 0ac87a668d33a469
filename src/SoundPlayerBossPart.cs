/*
 * Plays the laser-hit clip through the shared audio manager and ignores further requests until the
 * clip's length has elapsed, while Update counts that cooldown down each frame.
 */
using UnityEngine;

public class SoundPlayerBossPart : MonoBehaviour
{
    public AudioClip hitLaser;
    public float volume;
    float cd;

    void Start()
    {

    }

    void Update()
    {
        if (cd > 0)
        {
            cd -= Time.deltaTime;
        }
    }
    
    public void PlayHitSound()
    {
        if (cd <= 0)
        {
            Audiomanager.audioManager.Play(hitLaser, volume);
            cd = hitLaser.length;
        }
    }
}
