/*
 * Shows the credits, then loads the Menu scene after 22 seconds or when Escape or Space is
 * released. The object persists across the load so its fade-out can play before it destroys itself
 * three seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Credits : MonoBehaviour
{
    Animator anim;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        anim = GetComponent<Animator>();

        StartCoroutine("CreditsThenLoad");
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Space))
        {
            // Cancels the pending 22-second timer before loading.
            StopAllCoroutines();
            StartCoroutine("Load");
        }
    }

    IEnumerator CreditsThenLoad()
    {
        yield return new WaitForSeconds(22f);
        StartCoroutine("Load");
    }


    IEnumerator Load()
    {
        SceneManager.LoadScene("Menu");
        anim.SetTrigger("fadeOut");
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }
}
