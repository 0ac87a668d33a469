using UnityEngine;

public class DestroyIfCollideOnStart : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Removes only this component after 0.2 s. Only a player touching it before then destroys
        // the object; after that the object stays.
        Destroy(this, 0.2f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            Destroy(gameObject);
        }
    }
}
