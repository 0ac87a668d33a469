/*
 * Menu button that, when clicked, fires the menu animator's OnClick trigger, waits one second and
 * loads sceneToLoad, turning its text white on hover.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonNewGame : MonoBehaviour
{
    public TextMeshPro text;
    
    
    private Color defaultColor;
    public Animator menuAnimator;
    public string sceneToLoad = "0_1_Introduction";

    void Start()
    {
        defaultColor = text.color;
    }
    
    private void OnMouseEnter()
    {
        text.color = Color.white;
    }

    private void OnMouseExit()
    {
        text.color = defaultColor;
    }
    private void OnMouseDown()
    {
       StartCoroutine(StartAnimation());
    }

    IEnumerator StartAnimation()
    {  
        menuAnimator.SetTrigger("OnClick");

        // The one-second wait lets the click animation play before the scene is replaced.
        yield return new WaitForSeconds(1);

        SceneManager.LoadScene(sceneToLoad);
   

       
    }
}
