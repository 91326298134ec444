// Stand-in for the Unity engine: RectTransform, Canvas, CanvasGroup, RectTransformUtility and the small UI value types
// of namespace UnityEngine. Rectangles are computed from anchors, pivot and size as the engine lays them out; nothing is drawn.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	/// <summary>
	/// A Transform laid out in its parent's rectangle. Its local position is the anchor reference point (in the parent's
	/// rectangle) plus anchoredPosition, and its size is the anchors' span of the parent plus sizeDelta.
	/// </summary>
	public class RectTransform : Transform
	{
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
	}

	public static class RectTransformUtility
	{
		/// <summary>A world point on the screen; without a camera (an overlay canvas) world and screen coincide.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
		public int sortingOrder;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}
}
