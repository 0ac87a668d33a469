/*
 * Trigger zone: when a 2D collider tagged "player" enters, it can stop the music and then loads
 * the configured scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneOntriggerEnter : MonoBehaviour
{

    public string sceneToLoad;
    public bool stopMusic;

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "player")
        {
            if (stopMusic)
            {
                Audiomanager.audioManager.StopMusic();
            }
            SceneManager.LoadScene(sceneToLoad);
        }

    }
}
