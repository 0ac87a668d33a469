/*
 * Keeps one game-state object alive across scene loads and stores the saved scene name plus five
 * totem flags as JSON in a file under the persistent data path. Awake keeps a single instance,
 * reachable through the static control field. Save writes the current values, and Load reads them
 * back and then loads the stored scene. The totem flags are static, so any code can read or set
 * them without going through the instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class GameControl : MonoBehaviour
{
    public static GameControl control;
    public string sceneToSave;
    public static bool hasTotem1 = false;
    public static bool hasTotem2 = false;
    public static bool hasTotem3 = false;
    public static bool hasTotem4 = false;
    public static bool hasTotem5 = false;

    void Awake()
    {
        // The first instance survives scene changes; any later copy, such as one placed in a
        // reloaded scene, destroys its own GameObject.
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }
    }

    public void Save()
    {
        DataToSave data = new DataToSave();
        data.sceneToSave = sceneToSave;
        data.hasTotem1 = GameControl.hasTotem1;
        data.hasTotem2 = GameControl.hasTotem2;
        data.hasTotem3 = GameControl.hasTotem3;
        data.hasTotem4 = GameControl.hasTotem4;
        data.hasTotem5 = GameControl.hasTotem5;


        File.WriteAllText(Application.persistentDataPath + "/saveScene.dat", JsonUtility.ToJson(data));
    }

    public void Load()
    {
        // Without a save file nothing changes and no scene loads; a null parse result returns
        // early with the same effect.
        if (File.Exists(Application.persistentDataPath + "/saveScene.dat"))
        {
            DataToSave data = JsonUtility.FromJson<DataToSave>(File.ReadAllText(Application.persistentDataPath + "/saveScene.dat"));
            if (data == null)
            {
                return;
            }

            sceneToSave = data.sceneToSave;
            GameControl.hasTotem1 = data.hasTotem1;
            GameControl.hasTotem2 = data.hasTotem2;
            GameControl.hasTotem3 = data.hasTotem3;
            GameControl.hasTotem4 = data.hasTotem4;
            GameControl.hasTotem5 = data.hasTotem5;

            SceneManager.LoadScene(sceneToSave);
        }
    }
}
