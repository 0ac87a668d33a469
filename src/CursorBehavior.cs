using UnityEngine;

/// <summary>
/// Turns its rotator so that its up axis points at the mouse around the player.
/// </summary>
public class CursorBehavior : MonoBehaviour
{
    public GameObject rotator;
    public Transform playerTransform;

    void Update()
    {
        rotator.transform.eulerAngles = new Vector3(0f, 0f, CursorAngle() - 90f);
    }

    float CursorAngle()
    {
        Vector2 _direction = Camera.main.ScreenToWorldPoint(Input.mousePosition) - playerTransform.position;
        return Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The cursor angle in the 0 to -360 range: right near 0, up -90, left -180, down -270.
    /// </summary>
    public float GetAngleForRotator()
    {
        float _angle = -CursorAngle();
        if (_angle > 0)
        {
            _angle -= 360f;
        }
        return _angle;
    }
}
