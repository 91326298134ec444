using UnityEngine;

/// <summary>
/// A camera attached to an animated waypoint rig loaded from Resources. Its path, target and loop
/// flags can come from the static fields set by Create.
/// </summary>
public class AnimatedCamera : BattleCamera
{
    /// Static path for loading animated cinematics. 
    /// This allows Healing System to load without overriding the path from CameraMover.
    public static string staticPath;

    /// Static target for loading animated cinematics. 
    /// This allows Healing System to load without overriding the target from CameraMover.
    public static Transform staticTarget;

    /// Static loop for loading animated cinematics.
    /// This allows Healing System to load without overriding the loop from CameraMover.
    public static bool staticLoop;

    /// Static blend toggle for loading animated cinematics. 
    /// This allows Healing System have different toggles from CameraMover.
    public static bool staticBlendFromActiveCameraPosition;
    
    /// <summary>
    /// Static fields are shared by all instances, so every animated camera created later reads
    /// these values unless its own fields are set.
    /// </summary>
    public static BattleCamera Create(string animationName, bool loop = false, Transform lookTarget = null, bool blendFromActiveCameraPosition = false)
    {
        staticPath = animationName;
        staticTarget = lookTarget;
        staticLoop = loop;
        staticBlendFromActiveCameraPosition = blendFromActiveCameraPosition;
        
        return Create(CameraTypes.Animated);
    }

    /// Path to find cinematic in resources folder.
    public string path;

    /// Transform that the animation should track to.
    public Transform focusTarget;
    
    /// Reference to camera waypoint object.
    private GameObject cachedObject;
    
    /// Cached camera rotation prior to blending.
    private Quaternion defaultRotation;

    protected override void OnActivated()
    {
        base.OnActivated();

        // Check for staticPath override.
        if (path == null || path.Length == 0)
        {
            // Instance values set in the inspector take priority; static values fill in only when
            // they are empty.
            path = staticPath;
        }
        
        // Validate path.
        if (path == null || path.Length == 0)
        {
            return;
        }

        if (focusTarget == null)
        {
            focusTarget = staticTarget;
        }

        // The rig is loaded from Resources/Cinematic/Waypoints/<path>. If it is missing,
        // activation stops before the completion handler is subscribed.
        var waypointMap = (GameObject) Resources.Load($"Cinematic/Waypoints/{path}", typeof(GameObject));
        
        if (waypointMap == null)
        {
            return;
        }

        cachedObject = Instantiate(waypointMap);

        var o = cachedObject.transform;
        o.SetParent(Container.transform);
        
        // The camera is reparented before the rig is zeroed, so its world pose is kept while the
        // rig moves.
        CachedTransform.SetParent(o);
        o.localPosition = new Vector3(0, 0, 0);
        o.localEulerAngles = new Vector3(0, 0, 0);

        var cam = (Transform) null;
        foreach (var t in cachedObject.GetComponentsInChildren<Transform>())
        {
            if (t.name != "Cam_joint")
            {
                continue;
            }

            cam = t;
            break;
        }

        if (cam != null)
        {
            // Attached to the joint named "Cam_joint" so the animation drives the camera; without
            // that joint the camera stays on the rig root.
            CachedTransform.SetParent(cam);
        }

        // Copies the previous camera's local pose and field of view so the cut is not visible.
        // These are local values, so the match holds only when both parents line up.
        if (staticBlendFromActiveCameraPosition && LastActiveCamera != null)
        {
            CachedTransform.localPosition = new Vector3(LastActiveCamera.CachedTransform.localPosition.x, LastActiveCamera.CachedTransform.localPosition.y, LastActiveCamera.CachedTransform.localPosition.z);
            CachedTransform.localEulerAngles = new Vector3(LastActiveCamera.CachedTransform.localEulerAngles.x, LastActiveCamera.CachedTransform.localEulerAngles.y, LastActiveCamera.CachedTransform.localEulerAngles.z);
            CachedTransform.localScale = new Vector3(LastActiveCamera.CachedTransform.localScale.x, LastActiveCamera.CachedTransform.localScale.y, LastActiveCamera.CachedTransform.localScale.z);
            CachedCamera.fieldOfView = LastActiveCamera.CachedCamera.fieldOfView;
        }
        else if (focusTarget != null)
        {
            CachedTransform.LookAt(focusTarget);
        }

        // Stored after any blend or LookAt; OnUpdate blends away from this rotation and back to
        // it.
        defaultRotation = new Quaternion(CachedTransform.rotation.x, CachedTransform.rotation.y, CachedTransform.rotation.z, CachedTransform.rotation.w);
        
        // Removed again in OnDeactivated; the handler ignores events that come from other rigs.
        AnimationEventHandlers.OnAnimationCompleted += OnAnimationCompleted;

        var anim = cachedObject.GetComponentInChildren<Animation>();
        if (anim == null)
        {
            return;
        }
        
        anim.Play("idle");
    }

    ///
    /// Updates CachedTransform while animation is playing.
    /// This helps track the focusTarget with better precision.
    ///
    protected override void OnUpdate()
    {
        base.OnUpdate();
        
        if (focusTarget == null)
        {
            return;
        }

        if (staticBlendFromActiveCameraPosition)
        {
            var anim = cachedObject.GetComponentInChildren<Animation>();
            if (anim == null)
            {
                return;
            }

            // Over the first half of the clip the camera turns to face the target, and over the
            // second half it turns back. At time 0.25 the Lerp factor is 0.5, and at 0.75 it is
            // 0.5 back toward the stored rotation.
            var time = anim["idle"].normalizedTime;
            
            if (time < 0.5f)
            {
                // rotate from default to target
                CachedTransform.rotation = Quaternion.Lerp(defaultRotation, Quaternion.LookRotation(focusTarget.position - CachedTransform.position), time * 2);
            }
            else
            {
                // rotate from target to default
                CachedTransform.rotation = Quaternion.Lerp(Quaternion.LookRotation(focusTarget.position - CachedTransform.position), defaultRotation, (time - 0.5f) * 2);
            }
        }
        else
        {
            CachedTransform.LookAt(focusTarget);
        }
    }
    
    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        AnimationEventHandlers.OnAnimationCompleted -= OnAnimationCompleted;
    }

    private void OnAnimationCompleted(GameObject source, AnimationEvent val)
    {
        if (staticLoop)
        {
            return;
        }

        if (source != cachedObject)
        {
            return;
        }
        
        // Destroys the container once a non-looping rig's animation finishes; OnDestroy then hands
        // control to another camera.
        Unload();
    }
}
