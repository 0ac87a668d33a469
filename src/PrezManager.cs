using UnityEngine;

public class PrezManager : MonoBehaviour
{
    public AudioClip music;

    // Start is called before the first frame update
    void Start()
    {
        // Switches the music through the shared Audiomanager as soon as the scene starts.
        Audiomanager.audioManager.ChangeMusic(music);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
