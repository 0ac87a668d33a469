/*
 * Triggers the attached Animator's appear animation each time the configured key is released.
 */
using UnityEngine;

public class IntentionElement : MonoBehaviour
{
    public KeyCode key;
    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (Input.GetKeyUp(key))
        {
            anim.SetTrigger("appear");
        }
    }
}
