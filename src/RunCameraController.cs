using UnityEngine;

/// <summary>
/// Camera of the run levels: follows the player, pulled toward the lantern by coefLantern, or goes
/// to the arena's centre and holds there. It keeps its own z.
/// </summary>
public class RunCameraController : MonoBehaviour
{
    public CameraState state;

    [Header("Following")]
    public GameObject player;
    public Transform lantern;
    public float coefLantern;
    public float smoothness;

    [Header("Cinematic")]
    public bool cinematicFollowing;
    // The higher it is, the looser the camera follows.
    public float cinematicSmooth = 1;

    [Header("Center")]
    public Transform centerPosition;
    public float goingToCenterSpeed;

    void FixedUpdate()
    {
        Vector3 _target = transform.position;

        if (state == CameraState.following || state == CameraState.followingCinematic)
        {
            _target = Vector3.Lerp(player.transform.position, lantern.position, coefLantern);
            if (cinematicFollowing)
            {
                _target = Vector3.Lerp(transform.position, _target, Time.deltaTime / cinematicSmooth);
            }
            else
            {
                _target = Vector3.Lerp(transform.position, _target, Time.deltaTime * smoothness);
            }
        }
        else if (state == CameraState.goingToCenter)
        {
            _target = Vector3.MoveTowards(transform.position, new Vector3(centerPosition.position.x, centerPosition.position.y, transform.position.z), goingToCenterSpeed);
            if (Vector2.Distance(_target, centerPosition.position) < 0.01f)
            {
                state = CameraState.fixedOnCenter;
            }
        }
        else if (state == CameraState.fixedOnCenter)
        {
            _target = centerPosition.position;
        }

        transform.position = new Vector3(_target.x, _target.y, transform.position.z);
    }
}
