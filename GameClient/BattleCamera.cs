using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for battle cameras. Each camera sits under a container object that Unload and Shake
/// act on, and activation waits for Start.
/// </summary>
public class BattleCamera : MonoBehaviour
{
    /// Types of Battle Cameras that can be loaded.
    public enum CameraTypes
    {
        Orbital,
        Cinematic,
        Waypoint,
        Animated,
        POV,
    }

    /// Reference to the Active Battle Camera in the Scene.
    public static BattleCamera ActiveCamera;

    /// Reference to the Last Active Battle Camera in the Scene.
    public static BattleCamera LastActiveCamera;

    ///
    /// Static Collection of Battle Cameras in the Scene.
    /// The collection is keyed by the unique ID assigned when the camera initializes.
    ///
    public static Dictionary<int, BattleCamera> Cameras = new Dictionary<int, BattleCamera>();

    ///
    /// Unique ID generator to assign to all loaded Battle Cameras.
    /// This allows us to improve diagnostics and allow us to target a particular Battle Camera when activating.
    ///
    private static int cID = 0;

    /// Static function to create and initialize a specific type of Battle Camera
    public static BattleCamera Create(CameraTypes type, bool activateImmediately = true)
    {
        // Find the environment scene, loads asynchronously, so may not be present at load time.
        var env = GameObject.FindGameObjectWithTag("Environment");
        var parent = (Transform) null;
        if (env != null)
        {
            parent = env.transform;
        }

        // Increment Battle Camera ID; 0 is invalid id.
        ++cID;

        // Load camera prefab and parent to environment if necessary.
        var packagedBattleCamera = (GameObject)Instantiate(Resources.Load($"Cinematic/Cameras/{type}") as GameObject);

        var go = packagedBattleCamera.transform;
        if (parent != null)
        {
            go.SetParent(parent);
        }
        
        go.localPosition = new Vector3(0, 2, 0);
        go.localEulerAngles = new Vector3(0, 0, 0);
        go.localScale = new Vector3(1, 1, 1);

        // Return the loaded camera after adding it to the collection.
        var result = packagedBattleCamera.GetComponentInChildren<BattleCamera>();

        if (result == null)
        {
            Debug.LogError("Unable to find a BattleCamera component on loaded camera.");
            return null;
        }

        // The ID is set here, before Start runs, so OnDestroy can remove the right entry.
        Cameras.Add(cID, result);
        result.ID = cID;

        if (activateImmediately)
        {
            // Activation is deferred to Start because Activate refuses to run before the camera
            // has initialized.
            result.NeedsToActivate = true;
        }

        return result;
    }

    /// Finds the battle camera with a specified ID and activates it.
    public static bool ActivateCamera(int cameraId)
    {
        if (Cameras == null)
        {
            return false;
        }
        
        if (!Cameras.ContainsKey(cameraId))
        {
            return false;
        }
        
        Cameras[cameraId].Activate();

        return true;
    }

    ///
    /// Perform a quick shake on the static transform of the active camera.
    /// NOTE: Does not work for cameras using orbital type.
    ///
    public static void ShakeCamera(float amount=2f, float duration=0.35f)
    {
        if (ActiveCamera == null)
        {
            return;
        }

        ActiveCamera.Shake(amount, duration);
    }

    /// Type of camera this object is.
    [HideInInspector] public CameraTypes CameraType;

    /// Container on which the camera is a child of.
    [HideInInspector] public GameObject Container;
    
    /// Transform of the camera.
    [HideInInspector] public Transform CachedTransform;
    
    /// Camera component of the camera transform.
    [HideInInspector] public Camera CachedCamera;
    
    /// Unique id assigned to this camera for targeting functions.
    [HideInInspector] public int ID;

    /// Local flag to tell if the camera has been initialized.
    protected bool HasInitialized;

    /// Local flag to tell camera it needs to be activated.
    protected bool NeedsToActivate;

    /// Local flag to tell if the camera is currently shaking.
    protected bool IsShaking;

    /// 
    /// Function for activating the Camera.
    /// Checks for HasInitialized before allowing function to process logic.
    /// 
    public void Activate()
    {
        if (!HasInitialized)
        {
            Debug.LogError("Attempted to activate a Battle Camera before it was ready");
            return;
        }

        if (ActiveCamera != null)
        {
            // Activating the camera that is already active does nothing, so it does not deactivate
            // itself.
            if (ActiveCamera == this)
            {
                return;
            }

            ActiveCamera.Deactivate();
        }

        ActiveCamera = this;
        CachedCamera.enabled = true;

        OnActivated();
    }

    /// Function for deactivating the Camera.
    /// Checks for HasInitialized before allowing function to process logic.
    public void Deactivate()
    {
        if (!HasInitialized)
        {
            Debug.LogError("Attempted to disable a Battle Camera before it was ready");
            return;
        }

        CachedCamera.enabled = false;

        if (ActiveCamera == this)
        {
            // Only the outgoing active camera is recorded as the last camera, and the blend pose
            // of AnimatedCamera is taken from it.
            LastActiveCamera = this;
            ActiveCamera = null;
        }

        OnDeactivated();
    }

    /// Removes the camera from the scene by destroying its container.
    public void Unload()
    {
        if (Container == null)
        {
            Debug.LogError("Unable to unload camera because Container is null");
            return;
        }

        Destroy(Container);
    }

    /// Function to start a quick shake on the camera.
    public void Shake(float amount, float duration)
    {
        if (Container == null)
        {
            return;
        }

        if (IsShaking)
        {
            return;
        }
        
        StartCoroutine(Shake_Routine(amount, duration));
    }

    private IEnumerator Shake_Routine(float amount, float duration)
    {
        IsShaking = true;

        // Cinematic cameras shake at half strength, so the default amount of 2 becomes 1.
        if (CameraType == CameraTypes.Cinematic)
        {
            amount *= 0.5f;
        }
        
        // Records the start position so the container can go back exactly after LeanTween's shake.
        var pos = Container.transform.localPosition;
        LeanTween.shakePosition(Container, amount, duration, true);

        yield return null;

        // Waits in real seconds, so the shake still ends while time scale is 0.
        yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(duration));

        yield return null;

        // The container may have been destroyed during the shake.
        if (Container != null)
        {
            Container.transform.localPosition = pos;
        }

        IsShaking = false;
    }

    /// Empty function for any camera type to override to add custom behaviors after initializing.
    protected virtual void OnInit() {}

    /// Empty function for any camera type to override to add custom behaviors upon activation.
    protected virtual void OnActivated() {}

    /// Empty function for any camera type to override to add custom behaviors upon deactivation.
    protected virtual void OnDeactivated() {}

    /// Empty function for any camera type to override to add custom behaviors during update loop.
    protected virtual void OnUpdate() {}

    /// Empty function for any camera type to override to add custom behaviors during late update loop.
    protected virtual void OnLateUpdate() {}

    /// Empty function for any camera type to override to add custom behaviors upon unload.
    protected virtual void OnUnload() {}

    /// Initializing script to cache all camera components.
    // ReSharper disable once UnusedMember.Local
    private void Start()
    {
        CachedTransform = transform;
        if (CachedTransform == null)
        {
            Debug.LogError("Failed to find Transform component of Battle Camera during activation.");
        }

        // The camera must have a parent; the whole container gets moved and destroyed as one.
        Container = CachedTransform.parent.gameObject;
        if (CachedTransform == null)
        {
            Debug.LogError("Failed to find Transform component of Battle Camera during activation.");
        }
        
        CachedCamera = GetComponent<Camera>();
        if (CachedCamera == null)
        {
            Debug.LogError("Failed to find Camera component of Battle Camera during activation.");
        }

        OnInit();

        HasInitialized = true;

        if (NeedsToActivate)
        {
            Activate();
        }
    }

    ///
    /// Unity function to update camera.
    /// Calls OnUpdate as the beginning of the function.
    /// 
    private void Update()
    {
        OnUpdate();
    }

    ///
    /// Unity function to update camera late.
    /// Calls OnLateUpdate as the beginning of the function.
    /// 
    private void LateUpdate()
    {
        OnLateUpdate();
    }

    ///
    /// Function called when removing camera from scene.
    /// Removes camera from collection and logs errors for null checks.
    /// Calls OnUnload as the beginning of the function.
    ///
    private void OnDestroy()
    {
        if (Cameras.ContainsKey(ID))
        {
            Cameras.Remove(ID);
        }

        if (ActiveCamera == this)
        {
            // Hands control back to the previous camera first; otherwise it activates the first
            // remaining non-Cinematic camera it finds.
            if (LastActiveCamera != null)
            {
                LastActiveCamera.Activate();
            }
            else
            {
                foreach (var cam in Cameras.Values)
                {
                    if (cam == null)
                    {
                        continue;
                    }

                    if (cam == this)
                    {
                        continue;
                    }

                    if (cam.CameraType == CameraTypes.Cinematic)
                    {
                        continue;
                    }

                    cam.Activate();
                    break;
                }
            }

            LastActiveCamera = this;
        }

        OnUnload();
    }
}
