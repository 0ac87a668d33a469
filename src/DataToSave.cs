/*
 * Serializable record holding a scene name and five totem-ownership flags.
 */
using UnityEngine;

[System.Serializable]
class DataToSave
{
    public string sceneToSave;
    public bool hasTotem1;
    public bool hasTotem2;
    public bool hasTotem3;
    public bool hasTotem4;
    public bool hasTotem5;

}
