/*
 * Escape toggles a pause that freezes Time.timeScale and shows the first child as pause graphics,
 * and M loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pauser : MonoBehaviour
{
    public GameObject graphics;
    bool paused;

    // Start is called before the first frame update
    void Start()
    {
        // Start overwrites any Inspector value with the first child, so the object needs at least
        // one child.
        graphics = transform.GetChild(0).gameObject;
        graphics.SetActive(false);
        paused = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (paused)
            {
                Unpause();
            } else
            {
                Pause();
            }
        }
        if (Input.GetKeyUp(KeyCode.M))
        {
            // timeScale is global and would stay at 0 after the scene load if it were not reset
            // here.
            Time.timeScale = 1;
            SceneManager.LoadScene("Menu");
        }
    }

    void Pause()
    {
        graphics.SetActive(true);
        paused = true;
        Time.timeScale = 0;
    }

    void Unpause()
    {
        Time.timeScale = 1;
        graphics.SetActive(false);
        paused = false;
    }
}
