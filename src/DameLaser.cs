using UnityEngine;

/// <summary>
/// Forwards any player contact with the beam to its DameScript.
/// </summary>
public class DameLaser : MonoBehaviour {

    public DameScript dame;

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
		
	}

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            dame.LaserTouched();
        }
    }
}
