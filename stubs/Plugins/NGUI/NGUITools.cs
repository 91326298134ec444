// Stand-in for the NGUI plug-in (2.x API): the static helpers NGUITools and NGUIMath, as their callers use them.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A new child of parent (a copy of prefab when given) on the parent's layer, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The first camera whose culling mask draws the layer, or null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	/// <summary>The component T on go or on its nearest ancestor that has one, or null (a search: a placeholder is not given one).</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		T[] found = go.GetComponentsInParent<T>(true);
		return found.Length > 0 ? found[0] : null;
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
}

public static class NGUIMath
{
	/// <summary>
	/// The bounds of every widget under t, in t's local space. A widget covers relativeSize in its own space, placed by
	/// its pivot; an object with no widgets has empty bounds at its origin.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform t)
	{
		Matrix4x4 toLocal = t.worldToLocalMatrix;
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled || !w.gameObject.activeInHierarchy) continue;
			Vector2 size = w.relativeSize;
			int p = (int)w.pivot;
			float x0 = -(p % 3) * 0.5f * size.x;       // left 0, centre -1/2, right -1 of the width
			float y0 = ((p / 3) - 2) * 0.5f * size.y;  // top -1, centre -1/2, bottom 0 of the height
			Matrix4x4 toWorld = w.cachedTransform.localToWorldMatrix;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3(x0 + (i & 1) * size.x, y0 + (i >> 1) * size.y, 0f);
				Vector3 v = toLocal.MultiplyPoint(toWorld.MultiplyPoint(corner));
				if (any) b.Encapsulate(v);
				else { b = new Bounds(v, Vector3.zero); any = true; }
			}
		}
		return b;
	}
}
