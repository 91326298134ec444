using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public static class RawImageExtensions {

	static GameObject _instanceObj;
	static Transform _instance;
	static float _nextPosition = 0;
	
	public static Camera Render3D(this RawImage targetImage, GameObject obj, Camera targetCamera = null, bool fitToBounds = false, float focusDistance = 1f, bool focusNewOnly = false) {
		List<GameObject> objs = new List<GameObject>() { obj };
		return AttachToUI(targetImage, objs, targetCamera, fitToBounds, focusDistance, focusNewOnly);
	}

	public static Camera Render3D(this RawImage targetImage, List<GameObject> objs, Camera targetCamera = null, bool fitToBounds = false, float focusDistance = 1f, bool focusNewOnly = false) {
		return AttachToUI(targetImage, objs, targetCamera, fitToBounds, focusDistance, focusNewOnly);
	}
	
	public static Camera AttachToUI(RawImage targetImage, List<GameObject> objs, Camera targetCamera = null, bool fitToBounds = false, float focusDistance = 1f, bool focusNewOnly = false) {
		if(objs == null || targetImage == null) return null;
		
		if(targetCamera == null) {
			targetCamera = RawImageExtensions.nextCamera;
		}

		Resources.UnloadUnusedAssets();
		
		if(targetCamera.targetTexture == null) {
			int pow2 = Mathf.ClosestPowerOfTwo(Screen.width > Screen.height ? Screen.width : Screen.height);
			targetCamera.targetTexture = new RenderTexture(pow2, pow2, 24);
		}

		targetImage.texture = targetCamera.targetTexture;
		
		foreach(GameObject obj in objs) {
			if(obj == null) continue;

			Transform t = obj.transform;
			
			t.SetParent(targetCamera.transform);

			t.localPosition = new Vector3(0f, 0f, 500f);
			t.localRotation = Quaternion.Euler(t.localEulerAngles.x, 180, t.localEulerAngles.z);
			t.localScale = Vector3.one;

			RawImageExtensions.SetLayerRecursively(t, "UI");

			if(fitToBounds == true) {
				bool foundCollider = false;
				Bounds fromBounds = new Bounds(t.position, Vector3.zero);
				
				foreach(Collider c in obj.GetComponentsInChildren<Collider>()) {
					foundCollider = true;
					fromBounds.Encapsulate(c.bounds);
				}
				
				if(foundCollider == false) {
					foreach(Renderer r in obj.GetComponentsInChildren<Renderer>()) {
						fromBounds.Encapsulate(r.bounds);
					}
				}

				t.localPosition = new Vector3(t.localPosition.x, fromBounds.extents.y * -1f, t.localPosition.z);
			}
		}

		if(fitToBounds == true) {
#if DEBUG_MODE
			Debug.LogFormat("Fit To Bounds");
#endif
			
			AlertManager.RegisterEvent(0.01f, delegate(object[] o) {
#if DEBUG_MODE
				Debug.LogFormat("Fit To Bounds FINAL");
#endif
				
				targetCamera.orthographicSize = RawImageExtensions.CalculateBounds(focusNewOnly == true ? objs : new List<GameObject>() { targetCamera.gameObject }).extents.y * focusDistance;
			});
		}
		

		
		AutoDestroyWhenTargetIsNull autoDestroy = targetCamera.gameObject.GetComponent<AutoDestroyWhenTargetIsNull>();
		if(autoDestroy == null) {
			autoDestroy = targetCamera.gameObject.AddComponent<AutoDestroyWhenTargetIsNull>();
		}
		autoDestroy.Init(targetImage.transform);
		
		return targetCamera;
	}
	
	static Bounds CalculateBounds(List<GameObject> objs) {
		bool first = false;
		Bounds toBounds = new Bounds();
		foreach(GameObject c in objs) {
			if(first == false) {
				first = true;
				toBounds = new Bounds(c.transform.position, Vector3.zero);
			}
			
			bool foundCollider = false;
			foreach(Collider col in c.GetComponentsInChildren<Collider>()) {
				foundCollider = true;
				toBounds.Encapsulate(col.bounds);
			}
			
			if(foundCollider == false) {
				foreach(Renderer r in c.GetComponentsInChildren<Renderer>()) {
					toBounds.Encapsulate(r.bounds);
				}
			}
		}
		
#if DEBUG_MODE
		Debug.LogFormat("Fit: {0} : {1}", toBounds.extents, toBounds.extents.y);
#endif
		
		return toBounds;
	}

	static void SetLayerRecursively(Transform t, string layerName) {
		foreach(Transform tChild in t.GetComponentsInChildren<Transform>()) {
			if(tChild == t) {
				t.gameObject.layer = LayerMask.NameToLayer(layerName);
			}
			else {
				SetLayerRecursively(tChild, layerName);
			}
		}
	}

	static Camera nextCamera {
		get {
			Camera cam = nextContainer.AddComponent<Camera>();
			
			cam.orthographic = true;
			cam.cullingMask = 1 << LayerMask.NameToLayer("UI");
			cam.clearFlags = CameraClearFlags.SolidColor;
			cam.backgroundColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
			
			cam.orthographicSize = 10f;
			
			return cam;
		}
	}
	
	static GameObject nextContainer {
		get {
			float next = RawImageExtensions.nextPosition;
			float offset = 0f;
			int tries = 0;
			while(cameraExistsInHierarchy(next + offset) == true) {
				next = RawImageExtensions.nextPosition;
				if(++tries % 20 == 0) offset += 20f;
			}
			next += offset;
			GameObject container = new GameObject("Cam" + next);
			
			Transform t = container.transform;
			t.SetParent(instance);
			
			t.localPosition = new Vector3(next * 1000f, 0f, 0f);
			container.AddComponent<AutoDestroyWhenEmpty>();
			
			return container;
		}
	}
	
	static bool cameraExistsInHierarchy(float pos) {
		Transform comps = instance.GetComponentInChildren<Transform>();
		foreach(Transform c in comps) {
			if(c.name == "Cam" + pos) return true;
		}
		return false;
	}
	
	static float nextPosition {
		get {
			RawImageExtensions._nextPosition = (RawImageExtensions._nextPosition + 1f) % 20f;
			return RawImageExtensions._nextPosition;
		}
	}

	static Transform instance {
		get {
			if(_instanceObj == null) {
				_instanceObj = new GameObject("UI3D");
				GameObject.DontDestroyOnLoad(_instanceObj);
				
				_instance = _instanceObj.transform;
				ManagerInit.AddChild(_instance);
			}
			
			return _instance;
		}
	}
	
}
