using UnityEngine;

/// <summary>
/// Used for pre-visual, interactive cameras.
/// It provides the nice transition from other camera types.
/// </summary>
public class CinematicCamera : BattleCamera
{
	// Note: we need statics because Unity will create all Camera
	// Objects before Battle Single_Start, which means we don't know
	// them at the time we create the cameras.
	private static Transform cachedTarget;
	private static float cachedDistance;
	private static float cachedSpeed;

	/// <summary>
	/// Creates a Cinematic Camera linked to an object in the scene, for interactive previews.
	/// The camera will smoothly connect from any other camera, but speed can be overriden at will.
	/// </summary>
	/// <param name="target">Target for the Cinematic Camera to observe</param>
	/// <return>The cinematic camera created</return>
	public static BattleCamera Create(Transform target, float minimumDistance = 15f, float speed = 1.2f)
	{
		if (target == null) {
			Debug.LogError("Cinematic Cameras require a Transform target"); 
			return null;
		}
		
		// These statics are shared, so the latest Create call sets target, distance and speed for
		// every cinematic camera.
		cachedTarget = target;
		cachedDistance = minimumDistance;
		cachedSpeed = speed;
		
		return Create(CameraTypes.Cinematic, true);
	}
	
	protected override void OnActivated()
	{	
		base.OnActivated();
		
		if (LastActiveCamera != null) {
			// We're a dynamic camera, start from the same position as the previous:
			// Build an animation from the last active camera
			CachedTransform.localPosition = new Vector3(LastActiveCamera.CachedTransform.localPosition.x, LastActiveCamera.CachedTransform.localPosition.y, LastActiveCamera.CachedTransform.localPosition.z);
			CachedTransform.localEulerAngles = new Vector3(LastActiveCamera.CachedTransform.localEulerAngles.x, LastActiveCamera.CachedTransform.localEulerAngles.y, LastActiveCamera.CachedTransform.localEulerAngles.z);
			CachedTransform.localScale = new Vector3(LastActiveCamera.CachedTransform.localScale.x, LastActiveCamera.CachedTransform.localScale.y, LastActiveCamera.CachedTransform.localScale.z);
			// The field of view is copied once. The tween changes only position and rotation.
			CachedCamera.fieldOfView = LastActiveCamera.CachedCamera.fieldOfView;
		}
		
		// Example: target at (0,0,0), camera at (0,0,30), distance 15 gives (0,0,15). If the
		// camera sits exactly on the target, the direction is zero and it moves onto the target.
		// Create must run first to set cachedTarget.
		var wantedPosition = cachedTarget.position;
		// Step back from the target along the line towards the camera
		wantedPosition += (cachedTarget.position - CachedTransform.position).normalized * -cachedDistance;
		iTween.MoveTo(gameObject, iTween.Hash("position", wantedPosition, "looktarget", cachedTarget, "time", cachedSpeed, "easeType", iTween.EaseType.easeOutExpo));
	}
}
