using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the end of the final fight: after its delay the boss goes and the transition screen
/// closes, which loads the next scene.
/// </summary>
public class EndManager : MonoBehaviour
{
    public float endDelay;
    public TransitionScreen transitionScreen;

    public void Ender(GameObject boss, GameObject player, GameObject bossDeath)
    {
        StartCoroutine(Ending(boss));
    }

    IEnumerator Ending(GameObject boss)
    {
        yield return new WaitForSeconds(endDelay);
        boss.SetActive(false);
        transitionScreen.StartCoroutine("Close");
    }
}
