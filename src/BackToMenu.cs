/*
 * Keyboard scene navigation: H returns to the Menu scene, and the arrow keys step to the next or
 * previous scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToMenu : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // GetKey reports true on every frame the key is held, unlike the single-press GetKeyDown
        // checks below.
        if (Input.GetKey(KeyCode.H))
        {
            SceneManager.LoadScene("Menu");
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
        }
    }
}
