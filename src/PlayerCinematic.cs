using UnityEngine;

/// <summary>
/// Player walking on its own in the cinematics, along a direction at a speed that may be negative,
/// until StopWalking.
/// </summary>
public class PlayerCinematic : MonoBehaviour
{
    public Animator localAnim;
    public bool isWalking;
    Vector2 direction;
    float speed;

    void Update()
    {
        if (isWalking)
        {
            transform.position += (Vector3)(direction * speed * Time.deltaTime);
        }
    }

    public void StartWalking(Vector2 _direction, float _speed)
    {
        direction = _direction.normalized;
        speed = _speed;
        isWalking = true;
        localAnim.SetBool("isWalking", true);
    }

    public void StopWalking()
    {
        isWalking = false;
        localAnim.SetBool("isWalking", false);
    }
}
