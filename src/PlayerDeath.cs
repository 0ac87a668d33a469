using UnityEngine;

/// <summary>
/// Ends the try on a fatal hit, unless shieldUp is set: the transition screen closes and reloads
/// the scene.
/// </summary>
public class PlayerDeath : MonoBehaviour
{
    public bool shieldUp;
    public TransitionScreen transitionScreen;
    bool isDead;

    public void Die()
    {
        // Lasers touch the player on every step, so the death starts only once.
        if (shieldUp || isDead)
        {
            return;
        }
        isDead = true;
        transitionScreen.StartCoroutine("CloseDeath");
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Attack")
        {
            Die();
        }
    }
}
