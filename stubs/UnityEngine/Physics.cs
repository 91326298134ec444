// Stand-in for the Unity engine: rigidbodies, colliders and raycasts. Bodies and colliders keep what callers set;
// no physics is simulated. A box collider's own Raycast and bounds are computed; the scene-wide
// Physics queries have no physics scene here and find nothing.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>World-space box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>Casts the ray against this collider alone.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			float distance;
			Vector3 normal;
			if (!Intersect(ray, out distance, out normal) || distance > maxDistance) return false;
			hitInfo.m_Point = ray.GetPoint(distance);
			hitInfo.m_Normal = normal;
			hitInfo.m_Collider = this;
			return true;
		}

		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		/// <summary>The world box of a local box (center, size) under this transform.</summary>
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return WorldBox(center, size); } }

		/// <summary>Slab test in the box's own space.</summary>
		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin) - center;
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 e = size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < -e[i] || o[i] > e[i]) return false;
					continue;
				}
				float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmax < 0f || axis < 0 || tmin < 0f) return false;
			Vector3 localHit = o + d * tmin;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			Vector3 worldHit = transform.localToWorldMatrix.MultiplyPoint3x4(localHit + center);
			distance = Vector3.Distance(ray.origin, worldHit);
			normal = transform.localToWorldMatrix.MultiplyVector(n).normalized;
			return true;
		}
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	/// <summary>Scene-wide queries: there is no physics scene, so nothing is hit.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}
}
