using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node of the graph: the nodes the player can dash to from it, and the telegraph warning that the
/// bosses set before they strike it.
/// </summary>
public class AvailableNodes : MonoBehaviour
{
    public List<AvailableNodes> availableNodes;
    public bool isDisponible = true;
    public bool telegraph;
    public Animator anim;
    public Animator animTG;

    void Update()
    {
        animTG.SetBool("telegraph", telegraph);
    }
}
