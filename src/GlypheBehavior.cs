/*
 * Copies the isLit flag into the Animator's isLit bool once at start.
 */
using UnityEngine;

public class GlypheBehavior : MonoBehaviour
{
    Animator anim;
    public bool isLit;

    void Start()
    {
        anim = GetComponent<Animator>();
        anim.SetBool("isLit", isLit);
    }

}
