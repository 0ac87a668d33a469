using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Saves when the scene starts. GameControl.control must already exist from an earlier
        // scene.
        GameControl.control.sceneToSave = SceneManager.GetActiveScene().name;
        GameControl.control.Save();
    }
}
