/*
 * Makes menu islands react to how close they are to a camera. Start places a helper Looker object
 * at the island's starting pose under the same parent. Each Update turns the Looker toward Target,
 * then rebuilds the island's local rotation, position and scale from the Looker's plus offsets
 * driven by a closeness value t, and sets the material's grey level. Update does nothing until
 * Start has found a Target.
 */
using UnityEngine;

/// <summary>
/// Controls the light and rotation of islands proportionate to distance away from camera.
/// </summary>
public class MainMenu_IslandController : MonoBehaviour {

	// Cache this object's transform:
	[HideInInspector]
	public float LastColorValue;
	private Transform _cachedTransform;
	[HideInInspector]
	public Transform CachedTransform {
		get {
			if (!_cachedTransform) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}
	
	// Cache some commonly referenced objects:
	private Transform _target;
	/// <summary>
	/// Checks this object and then each ancestor for a Camera, falling back to Camera.main, and
	/// caches that camera's transform.
	/// </summary>
	public Transform Target {
		get {
			if (!_target) {
				Transform currentTrans = transform;
				Camera parentCamera = currentTrans.GetComponent<Camera>();
				
				while (!parentCamera && currentTrans != null) {
					currentTrans = currentTrans.parent;
					
					if (currentTrans == null) {
						break;
					}
					
					parentCamera = currentTrans.GetComponent<Camera>();
				}
				
				if (!parentCamera) {
					parentCamera = Camera.main;
				}
				
				_target = parentCamera.transform;
			}
			return _target;
		}
	}
	
	// Cache any commonly referenced object:
	private Material _cachedMaterial;
	public Material CachedMaterial {
		get {
			if (_cachedMaterial == null && CachedRenderer != null) {
				_cachedMaterial = CachedRenderer.sharedMaterial;
			}
			return _cachedMaterial;
		}
	}
	private MeshRenderer _cachedRenderer;
	public MeshRenderer CachedRenderer {
		get {
			if (_cachedRenderer == null) {
				_cachedRenderer = GetComponentInChildren<MeshRenderer>();
			}
			return _cachedRenderer;
		}
	}
	private MainMenu_RotationSmoother _rotator;
	public MainMenu_RotationSmoother Rotator {
		get {
			if (_rotator == null) {
				Transform currentTrans = transform;
				MainMenu_RotationSmoother rotator = currentTrans.GetComponent<MainMenu_RotationSmoother>();
				
				while (rotator == null && currentTrans != null) {
					currentTrans = currentTrans.parent;
					
					if (currentTrans == null) {
						break;
					}
					
					rotator = currentTrans.GetComponent<MainMenu_RotationSmoother>();
				}
				
				_rotator = rotator;
			}
			return _rotator;
		}
	}
	
	[HideInInspector]
	public float ScaleMultiplier = 1f;
	
	/// <summary>
	/// Holds the base pose. The island's own transform is overwritten every frame, so the offsets
	/// are applied on top of this copy.
	/// </summary>
	private Transform Looker;
	float angleOffset = 0f;
	bool initialized = false;
	
	void Start () {
		GameObject lkr = new GameObject("Looker_" + gameObject.name);
		Looker = lkr.transform;
		Looker.parent = CachedTransform.parent;
		Looker.position = CachedTransform.position;
		Looker.rotation = CachedTransform.rotation;
		
		if (Target == null) {
			return;
		}
			
		// t is 0 at distance 10 or more and 1 at 8 or less. At distance 9, t is 0.5.
		float t = Mathf.Max(0f, Mathf.Min(1f, (10f - Vector3.Distance(CachedTransform.position, Target.position)) * 0.5f));
		
		float a = 1f - t;
		float c = t * 0.5f;
				
		angleOffset = a * 7f * (CachedTransform.position.x >= 0 ? 1 : -1);
		
		Material mat = GetComponentInChildren<MeshRenderer>().material;
		
		if (mat != null) {
			mat.SetColor("_Color", new Color(c, c, c, 1f));
		}
		initialized = true;
	}
	
	void Update () {
		if (!initialized) {
			return;
		}
		
		if (Target == null) {
			return;
		}
			
		// Calculate proper reaction:
		float t = Mathf.Max(0f, Mathf.Min(1f, (10f - Vector3.Distance(CachedTransform.position, Target.position)) * 0.5f));
		
		Looker.LookAt(Target);

		float a = 1f - t;
		float c = a * 0.5f;
				
		float newAngleOffset = a * 7f * (CachedTransform.position.x >= 0 ? 1 : -1);
		// Eases toward the new offset, closing about deltaTime*3 of the gap each frame.
		angleOffset = Mathf.Lerp(angleOffset, newAngleOffset, Time.deltaTime * 3f);
		
		// With t at 0 on the positive-x side, the offset settles at 7, giving a roll of 7 degrees
		// and a yaw of -35.
		CachedTransform.localEulerAngles = Looker.localEulerAngles + new Vector3(0, -angleOffset * 5f, angleOffset);
		
		// At t = 1 the island sits 25 units above the Looker at full ScaleMultiplier. At t = 0 it
		// sits on the Looker at half scale.
		CachedTransform.localPosition = Looker.localPosition + (Vector3.up * t * 25f);
		CachedTransform.localScale = ((t * 0.5f) + 0.5f) * ScaleMultiplier * Vector3.one;
		
		// .material gives this renderer its own material copy, so other islands sharing the
		// material keep their colour.
		Material mat = GetComponentInChildren<MeshRenderer>().material;
		
		if (mat != null) {
			mat.SetColor("_Color", new Color(c, c, c, 1f));
		} else {
		}
		
		// c runs from 0.5 when far to 0 when close.
		LastColorValue = c;
	}
}
