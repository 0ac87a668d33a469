/*
 * Each physics step, sends the fist at the button when the player stands within 0.3 of this
 * trigger and the fist is idle. Stepping away rearms it and starts the fist's return while it
 * rests within 2 units.
 */
using UnityEngine;

public class EnigmeTriggerFist : MonoBehaviour
{

    public GameObject player;
    
    public GameObject buttonTarget;
    
    public bool fistHasHit;
    

    public EnigmaFist fistScript;



    private void FixedUpdate()
    {
        if(Vector2.Distance(transform.position, player.transform.position) < 0.3 && !fistScript.fistIsMoving && !fistHasHit)
        {
            fistScript.StartCoroutineFist(buttonTarget);
            // fistHasHit stops repeat launches while the player stays on the trigger; it is
            // cleared once they move more than 0.3 away.
            fistHasHit = true;
            
        }
        if(Vector2.Distance(transform.position, player.transform.position) > 0.3)
        {
            fistHasHit = false;

        }
        // While the player is away and the fist rests within 2 units, this starts the return.
        if (Vector2.Distance(transform.position, player.transform.position) > 0.3 && Vector2.Distance(transform.position, fistScript.gameObject.transform.position) < 2 && !fistScript.fistIsMoving)
        {
            fistScript.StartCoroutineFistBack();
        }
    }
}
