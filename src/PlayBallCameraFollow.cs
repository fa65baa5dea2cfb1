using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed offset from the domino being followed.
/// </summary>
public class PlayBallCameraFollow : MonoBehaviour
{
    /// <summary>
    /// Handed along the chain as dominoes hit each other.
    /// </summary>
    public static Transform FollowTarget;

    private Transform _target;
    private Vector3 _offset;

    void LateUpdate()
    {
        if (FollowTarget == null)
        {
            return;
        }

        // The offset is taken again whenever the target changes, so the camera does not jump.
        if (FollowTarget != _target)
        {
            _target = FollowTarget;
            _offset = transform.position - _target.position;
        }

        transform.position = _target.position + _offset;
    }
}
