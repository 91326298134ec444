// Stand-in for the Unity engine: RectTransform, Canvas, CanvasGroup, RectTransformUtility and the small UI value types
// of namespace UnityEngine. Rectangles are computed from anchors, pivot and size as the engine lays them out; nothing is drawn.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }

		public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom); }
	}

	/// <summary>
	/// A Transform laid out in its parent's rectangle. Its local position is the anchor reference point (in the parent's
	/// rectangle) plus anchoredPosition, and its size is the anchors' span of the parent plus sizeDelta.
	/// </summary>
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_sizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		/// <summary>The parent's rectangle, or the screen's for a root (as a screen-space canvas is sized).</summary>
		Rect ParentRect
		{
			get
			{
				RectTransform p = parent as RectTransform;
				if (p != null) return p.rect;
				return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
			}
		}

		Vector2 AnchorReference
		{
			get
			{
				if (!(parent is RectTransform)) return Vector2.zero;
				Rect pr = ParentRect;
				float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
				float ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
				return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
			}
		}

		public Vector2 anchoredPosition
		{
			get { Vector3 lp = localPosition; return new Vector2(lp.x, lp.y) - AnchorReference; }
			set { Vector2 r = AnchorReference; localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = new Vector2(value.x, value.y); Vector3 lp = localPosition; localPosition = new Vector3(lp.x, lp.y, value.z); }
		}

		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

		public Vector2 anchorMin { get { return m_anchorMin; } set { Vector2 a = anchoredPosition; m_anchorMin = value; anchoredPosition = a; } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { Vector2 a = anchoredPosition; m_anchorMax = value; anchoredPosition = a; } }
		public Vector2 pivot { get { return m_pivot; } set { Vector2 a = anchoredPosition; m_pivot = value; anchoredPosition = a; } }

		/// <summary>The rectangle in this transform's own space (its pivot at the origin).</summary>
		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				bool hasParent = parent is RectTransform;
				float w = m_sizeDelta.x + (hasParent ? pr.width * (m_anchorMax.x - m_anchorMin.x) : 0f);
				float h = m_sizeDelta.y + (hasParent ? pr.height * (m_anchorMax.y - m_anchorMin.y) : 0f);
				return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				m_sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - m_pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				m_sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, m_pivot);
			}
		}

		/// <summary>Makes the rectangle this size along the axis, keeping anchors and pivot.</summary>
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Rect pr = ParentRect;
			float span = parent is RectTransform ? (i == 0 ? pr.width : pr.height) * (m_anchorMax[i] - m_anchorMin[i]) : 0f;
			Vector2 s = m_sizeDelta;
			s[i] = size - span;
			m_sizeDelta = s;
		}

		/// <summary>The four corners in world space, clockwise from bottom left.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}
	}

	public static class RectTransformUtility
	{
		/// <summary>A world point on the screen; without a camera (an overlay canvas) world and screen coincide.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world;
			if (cam == null) world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			else
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
				float enter;
				if (!plane.Raycast(ray, out enter)) { localPoint = Vector2.zero; return false; }
				world = ray.GetPoint(enter);
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public float scaleFactor = 1f;
		public float referencePixelsPerUnit = 100f;
		public float planeDistance = 100f;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool overrideSorting;
		public bool pixelPerfect;

		public bool isRootCanvas { get { Transform p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform p = transform.parent; p != null; p = p.parent)
				{
					Canvas c = p.GetComponent<Canvas>();
					if (c != null) root = c;
				}
				return root;
			}
		}
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}
