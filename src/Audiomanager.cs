using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent music and sound player that every scene calls through Audiomanager.audioManager.
/// </summary>
public class Audiomanager : MonoBehaviour
{
    public static Audiomanager audioManager;

    [Header("Sources")]
    public AudioSource musicSource;
    public AudioSource effectsSource;

    [Header("Impacts")]
    public List<AudioClip> impacts;
    public List<AudioClip> impactsChair;

    private IEnumerator fade;
    private float musicVolume;

    void Awake()
    {
        // The first instance survives scene loads, as GameControl does. Any later copy destroys its
        // own object.
        if (audioManager == null)
        {
            DontDestroyOnLoad(gameObject);
            audioManager = this;
            musicVolume = musicSource.volume;
        }
        else if (audioManager != this)
        {
            Destroy(gameObject);
        }
    }

    public void ChangeMusic(AudioClip music)
    {
        // New music stops the last fade and plays at the source's own volume.
        StopFade();
        musicSource.volume = musicVolume;
        musicSource.clip = music;
        musicSource.Play();
    }

    public void Play(AudioClip sound)
    {
        effectsSource.PlayOneShot(sound);
    }

    public void Play(AudioClip sound, float volume)
    {
        effectsSource.PlayOneShot(sound, volume);
    }

    public void PlayImpact()
    {
        Play(impacts[Random.Range(0, impacts.Count)]);
    }

    public void PlayImpactChair()
    {
        Play(impactsChair[Random.Range(0, impactsChair.Count)]);
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void StartFadeOut(float seconds)
    {
        StartFade(musicSource.volume, 0f, seconds);
    }

    public void StartFadeIn(float from, float to, float seconds, AudioClip music)
    {
        ChangeMusic(music);
        musicSource.volume = from;
        StartFade(from, to, seconds);
    }

    void StartFade(float from, float to, float seconds)
    {
        // A new fade replaces the one still running.
        StopFade();
        fade = Fade(from, to, seconds);
        StartCoroutine(fade);
    }

    void StopFade()
    {
        if (fade != null)
        {
            StopCoroutine(fade);
        }
    }

    IEnumerator Fade(float from, float to, float seconds)
    {
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            musicSource.volume = Mathf.Lerp(from, to, t / seconds);
            yield return null;
        }
        musicSource.volume = to;
    }
}
