using UnityEngine;

public class LaserHit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == 16)
        {
            print("a");
            collision.gameObject.SendMessage("BossTakeDamage");
            // Deactivating on the first layer 16 contact makes each shot hit at most one target.
            this.gameObject.SetActive(false);

        } 
    }

}
