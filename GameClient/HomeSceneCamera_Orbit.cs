using UnityEngine;

/// <summary>
/// Keeps the home scene camera on an orbit around its parent's origin: Yaw turns it around the
/// vertical axis, Pitch tilts it down, and Distance is how far out it sits. The camera always looks
/// at the origin. The orbit starts from where the camera is placed; values set here take effect on
/// the next frame.
/// </summary>
public class HomeSceneCamera_Orbit : MonoBehaviour
{
    #region Properties
    public float Distance;
    public float Yaw;
    public float Pitch;
    #endregion
    #region Private Properties
    private Transform cachedTransform;
    #endregion
    #region MonoBehaviour

    private void Awake()
    {
        cachedTransform = this.transform;

        Vector3 euler = cachedTransform.localEulerAngles;
        Pitch = euler.x;
        Yaw = euler.y;
        Distance = cachedTransform.localPosition.magnitude;
    }

    private void LateUpdate()
    {
        Quaternion rotation = Quaternion.Euler(Pitch, Yaw, 0);

        cachedTransform.localRotation = rotation;
        cachedTransform.localPosition = rotation * new Vector3(0, 0, -Distance);
    }

    #endregion
}
