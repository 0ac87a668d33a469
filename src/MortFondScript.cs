using UnityEngine;

public class MortFondScript : MonoBehaviour
{
    public Animator anim;
    /// <summary>
    /// Takes the first Animator on this object or its children, replacing any Inspector value.
    /// </summary>
    void Start()
    {
        anim = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
