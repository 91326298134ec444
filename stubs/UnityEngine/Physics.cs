// Stand-in for the Unity engine: rigidbodies, colliders and raycasts. Bodies and colliders keep what callers set;
// no physics is simulated. A collider's own Raycast and bounds are computed for boxes and spheres; the scene-wide
// Physics queries have no physics scene here and find nothing.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		/// <summary>Applies the force's change of velocity at once (one fixed step for Force and Acceleration).</summary>
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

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
			hitInfo.m_Distance = distance;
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

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		public override Bounds bounds
		{
			get { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); }
		}

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f) return false;
			distance = t;
			normal = (ray.GetPoint(t) - c).normalized;
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
				size[direction] = Math.Max(height, radius * 2f);
				return WorldBox(center, size);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;

		public override Bounds bounds
		{
			get { return sharedMesh == null ? base.bounds : WorldBox(sharedMesh.bounds.center, sharedMesh.bounds.size); }
		}
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>Scene-wide queries: there is no physics scene, so nothing is hit.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int IgnoreRaycastLayer = 4;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float maxDistance) { return false; }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}
}
