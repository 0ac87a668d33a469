using System.Collections.Generic;
using UnityEngine;

public class BossesPrez : MonoBehaviour
{
    public List<GameObject> bosses;
    public int indexBoss = 0;
    public PlayerController lol;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Space advances one boss at a time and stops at the last. Index 0 is never activated
        // here.
        if (Input.GetKeyUp(KeyCode.Space) && indexBoss < bosses.Count - 1)
        {
            indexBoss += 1;
            bosses[indexBoss].SetActive(true);
            bosses[indexBoss - 1].SetActive(false);
        }
    }
}
