/*
 * Debug scene jumper. On start it removes one particle system component and the PlayerCinematic
 * object, and it can stop the music. Each frame it maps single key presses to fixed scene names,
 * and Space returns to Menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderDebug : MonoBehaviour
{
    int world;
    int scene;

    public bool selectingWorld;
    public bool stopMusicAtStart;

    private void Start()
    {
        // FindObjectOfType returns a single match, so only one particle system is destroyed;
        // destroying the component leaves its GameObject in place.
        Destroy(FindObjectOfType<ParticleSystem>());
        // This line needs a PlayerCinematic in the scene; the second Destroy removes that object's
        // whole GameObject.
        Destroy(FindObjectOfType<PlayerCinematic>().gameObject);
        if (stopMusicAtStart)
        {
            Audiomanager.audioManager.StopMusic();
        }
    }

    void Update()
    {
        // Every key is read with GetKeyDown, so a held key asks for its scene only on the frame
        // the key goes down.
        if (Input.GetKeyDown(KeyCode.A))
        {
            SceneManager.LoadScene("0_1_Introduction");

        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            SceneManager.LoadScene("0_3_Boss");
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            SceneManager.LoadScene("0_7_Enigme");
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene("1_2_Boss");
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            SceneManager.LoadScene("1_6_Enigme");
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            SceneManager.LoadScene("2_2_Boss");
        }
        if (Input.GetKeyDown(KeyCode.U))
        {
            SceneManager.LoadScene("2_4_Boss");
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            SceneManager.LoadScene("2_8_Enigme");
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            SceneManager.LoadScene("3_2_Boss");
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            SceneManager.LoadScene("3_6_Enigme");
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            SceneManager.LoadScene("4_2_Boss");
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            SceneManager.LoadScene("4_4_Cavern");
        }
        // Space leads back to the Menu scene, as the H key does in BackToMenu.
        if(Input.GetKeyDown(KeyCode.Space))
        {
            SceneManager.LoadScene("Menu");
        }
    }
}
