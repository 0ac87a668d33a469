/*
 * Loads the scene named levelToLoad when a collider tagged "player" enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadNextDream : MonoBehaviour
{
    public string levelToLoad;
    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "player")
        {
            SceneManager.LoadScene(levelToLoad);

        }
    }



}
