/*
 * Orbits the camera around the world origin in response to drag gestures and moves it along its
 * view direction in response to pinch gestures, keeping both within fixed limits. Start caches the
 * transform, applies a custom perspective projection and restores the last saved pose from
 * PlayerPrefs. OnDestroy saves that pose again. Both gesture handlers return early until Start has
 * cached the transform and while CameraShake reports shaking.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{

    float fov = 60f;
    float near = 0.3f;
    float far = 1000f;
    private Vector3 startingRotation;
    private float aspect;
    private Matrix4x4 perspective;
    private Transform cachedTransform;
	public float TargetDistance;
	
	/// <summary>
	/// Limits on the transform's Euler angles in degrees. eulerAngles reports 0 to 360, so the yaw
	/// range 140 to 220 is a band centred on 180.
	/// </summary>
	private int xRotationMax = 45;
	private int xRotationMin = 5;
    private int yRotationMax = 220;
    private int yRotationMin = 140;
    /// <summary>
    /// Allowed distance range from the origin for pinch zooming, in world units.
    /// </summary>
    private int ZoomMax = 23;
    private int ZoomMin = 15;
	private Vector3 StartingPoint = Vector3.zero;
	
	private void OnDrag(DragGesture gesture)
	{
        if (null == cachedTransform) {
            return;
        }
        if (CameraShake.Instance.isShaking) {
            return;
        }
        float currX = cachedTransform.rotation.eulerAngles.x;
        float currY = cachedTransform.rotation.eulerAngles.y;
        // Each DeltaMove unit turns the camera 0.05 degrees. For example, a DeltaMove.y of 100
        // with a pitch of 43 gives newX 38, which lies inside 5 to 45, so the turn is applied.
        float newX = currX + (-gesture.DeltaMove.y) * 0.05f;
        float newY = currY + (gesture.DeltaMove.x) * 0.05f;
        if (newX <= xRotationMax && newX >= xRotationMin) {
            cachedTransform.RotateAround(Vector3.zero, cachedTransform.right, -gesture.DeltaMove.y * 0.05f);
        }
        // Each axis is checked on its own, so yaw can still change when pitch is blocked.
        if (newY <= yRotationMax && newY >= yRotationMin) {
            cachedTransform.RotateAround(Vector3.zero, Vector3.up, gesture.DeltaMove.x * 0.05f);
        }
	}

    private void OnPinch(PinchGesture gesture)
    {
        if (null == cachedTransform) {
            return;
        }
        if (CameraShake.Instance.isShaking) {
            return;
        }

        float distance = Vector3.Distance(cachedTransform.position, Vector3.zero);
        // Positive deltas move the camera forward only while it is farther than 15 units from the
        // origin, and negative deltas only while it is nearer than 23. The check runs before the
        // move, so a single step can pass slightly beyond a limit.
        if ((gesture.Delta > 0 && distance > ZoomMin) || (gesture.Delta < 0 && distance < ZoomMax)) {
            // Deltas of 100 or more are ignored. Smaller ones move 0.025 units each, so a delta of
            // 40 moves the camera 1 unit.
            if (gesture.Delta < 100f) {
                cachedTransform.position = cachedTransform.position + cachedTransform.forward * gesture.Delta * 0.025f;
            }
        }
    }

    void Start()
    {
        this.cachedTransform = this.transform;
        // Measured from the scene pose, before the saved pose replaces it.
        TargetDistance = Vector3.Distance(this.cachedTransform.position, Vector3.zero);
        // The aspect ratio is read once here, so the projection is not rebuilt if the screen size
        // changes later.
        aspect = (float)Screen.width / (float)Screen.height;
        perspective = Matrix4x4.Perspective(fov, aspect, near, far);
        this.camera.projectionMatrix = perspective;
        // Each key is seeded with the scene value only when it is missing, so on the first run the
        // restore below leaves the pose unchanged.
        if (!PlayerPrefs.HasKey("BCamPx"))
        {
            PlayerPrefs.SetFloat("BCamPx", cachedTransform.position.x);
        }
        if (!PlayerPrefs.HasKey("BCamPy"))
        {
            PlayerPrefs.SetFloat("BCamPy", cachedTransform.position.y);
        }
        if (!PlayerPrefs.HasKey("BCamPz"))
        {
            PlayerPrefs.SetFloat("BCamPz", cachedTransform.position.z);
        }
        if (!PlayerPrefs.HasKey("BCamRx"))
        {
            PlayerPrefs.SetFloat("BCamRx", cachedTransform.rotation.x);
        }
        if (!PlayerPrefs.HasKey("BCamRy"))
        {
            PlayerPrefs.SetFloat("BCamRy", cachedTransform.rotation.y);
        }
        if (!PlayerPrefs.HasKey("BCamRz"))
        {
            PlayerPrefs.SetFloat("BCamRz", cachedTransform.rotation.z);
        }
        if (!PlayerPrefs.HasKey("BCamRw"))
        {
            PlayerPrefs.SetFloat("BCamRw", cachedTransform.rotation.w);
        }

        cachedTransform.position = new Vector3(PlayerPrefs.GetFloat("BCamPx"), PlayerPrefs.GetFloat("BCamPy"), PlayerPrefs.GetFloat("BCamPz"));
        // The rotation is stored as raw quaternion components rather than Euler angles.
        cachedTransform.rotation = new Quaternion(PlayerPrefs.GetFloat("BCamRx"), PlayerPrefs.GetFloat("BCamRy"), PlayerPrefs.GetFloat("BCamRz"), PlayerPrefs.GetFloat("BCamRw"));
    }
    private void OnDestroy()
    {
        // The pose written here is what the next Start restores.
        PlayerPrefs.SetFloat("BCamPx", cachedTransform.position.x);
        PlayerPrefs.SetFloat("BCamPy", cachedTransform.position.y);
        PlayerPrefs.SetFloat("BCamPz", cachedTransform.position.z);
        PlayerPrefs.SetFloat("BCamRx", cachedTransform.rotation.x);
        PlayerPrefs.SetFloat("BCamRy", cachedTransform.rotation.y);
        PlayerPrefs.SetFloat("BCamRz", cachedTransform.rotation.z);
        PlayerPrefs.SetFloat("BCamRw", cachedTransform.rotation.w);
    }
}
