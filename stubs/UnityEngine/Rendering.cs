// Stand-in for the Unity engine: cameras, renderers, materials, shaders, textures, meshes, lights and lightmaps.
// They keep what callers set and read it back; nothing is drawn. Camera projections are computed for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		static readonly List<Camera> s_cameras = new List<Camera>();

		Matrix4x4? m_projection;

		public Camera()
		{
			lock (s_cameras) s_cameras.Add(this);
		}

		/// <summary>The first enabled, active camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				lock (s_cameras)
				{
					s_cameras.RemoveAll(c => c == null);
					return s_cameras.FindAll(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
				}
			}
		}

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public int cullingMask = -1;
		public float orthographicSize = 5f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_projection.HasValue) return m_projection.Value;
				if (orthographic)
				{
					float h = orthographicSize, w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set { m_projection = value; }
		}

		/// <summary>View space: the camera at the origin looking down -z (the transform's forward is +z).</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
			float w = clip.w == 0f ? 1f : clip.w;
			return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -view.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inv = projectionMatrix.inverse;
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
			Vector3 nearP = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
			Vector3 farP = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
			float dz = farP.z - nearP.z;
			float t = dz == 0f ? 0f : (-position.z - nearP.z) / dz;
			Vector3 view = Vector3.LerpUnclamped(nearP, farP, t);
			return cameraToWorldMatrix.MultiplyPoint3x4(view);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 b = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(a, b - a);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public class Renderer : Component
	{
		Material[] m_shared = new Material[0];
		bool m_instanced;

		public bool enabled = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

		public Material sharedMaterial
		{
			get { return m_shared.Length > 0 ? m_shared[0] : null; }
			set { m_shared = new[] { value }; m_instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_shared.Clone(); }
			set { m_shared = value == null ? new Material[0] : (Material[])value.Clone(); m_instanced = false; }
		}

		/// <summary>This renderer's own copies of its materials, made on first use.</summary>
		public Material material
		{
			get { Instance(); return m_shared.Length > 0 ? m_shared[0] : null; }
			set { sharedMaterial = value; m_instanced = true; }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])m_shared.Clone(); }
			set { sharedMaterials = value; m_instanced = true; }
		}

		void Instance()
		{
			if (m_instanced) return;
			m_instanced = true;
			m_shared = (Material[])m_shared.Clone();
			for (int i = 0; i < m_shared.Length; i++)
			{
				if (m_shared[i] == null) continue;
				Material copy = new Material(m_shared[i]);
				copy.name = m_shared[i].name + " (Instance)";
				m_shared[i] = copy;
			}
		}

		/// <summary>World-space box of what it draws: the mesh's box moved by the transform, else a point at the transform.</summary>
		public virtual Bounds bounds
		{
			get
			{
				Mesh mesh = RendererMesh();
				if (mesh == null || mesh.vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(mesh.vertices[0]), Vector3.zero);
				foreach (Vector3 v in mesh.vertices) b.Encapsulate(m.MultiplyPoint3x4(v));
				return b;
			}
		}

		internal virtual Mesh RendererMesh() { return null; }
	}

	public class MeshRenderer : Renderer
	{
		internal override Mesh RendererMesh()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null ? f.sharedMesh : null;
		}
	}

	/// <summary>
	/// With no mesh reported here, its bounds are a zero-size box at the transform; Unity computes
	/// them from the skinned mesh.
	/// </summary>
	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class Shader : Object
	{
		public int renderQueue = 2000;
	}

	/// <summary>A set of named shader properties; a property exists once it has been set.</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();
		int m_renderQueue = -1;

		internal Material() { }
		public Material(Material source)
		{
			shader = source.shader;
			m_props = new Dictionary<string, object>(source.m_props);
			m_renderQueue = source.m_renderQueue;
			name = source.name;
		}

		public Shader shader;

		public int renderQueue
		{
			get { return m_renderQueue >= 0 ? m_renderQueue : (shader != null ? shader.renderQueue : 2000); }
			set { m_renderQueue = value; }
		}

		/// <summary>
		/// True only for names set on this material, or for their _ST entries; Unity asks the
		/// shader, so a property the shader declares counts even if it was never set.
		/// </summary>
		public bool HasProperty(string name) { return m_props.ContainsKey(name) || m_props.ContainsKey(name + "_ST"); }

		T Get<T>(string name, T fallback) { object v; return m_props.TryGetValue(name, out v) && v is T ? (T)v : fallback; }
		// The table is replaced, never changed in place, so engine copies of a material (Instantiate) stay apart.
		void Set(string name, object value)
		{
			var props = new Dictionary<string, object>(m_props);
			props[name] = value;
			m_props = props;
		}

		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { return Get(name, 0f); }

		public void SetTextureOffset(string name, Vector2 value)
		{
			Vector4 st = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f));
			Set(name + "_ST", new Vector4(st.x, st.y, value.x, value.y));
		}
		public Vector2 GetTextureOffset(string name) { Vector4 st = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(st.z, st.w); }
		public void SetTextureScale(string name, Vector2 value)
		{
			Vector4 st = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f));
			Set(name + "_ST", new Vector4(value.x, value.y, st.z, st.w));
		}
	}

	public class Texture : Object
	{
		internal int m_width, m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
		}

		public int depth;
	}

	public class Sprite : Object
	{
		public Rect rect;
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These are public array fields here, so reading vertices gives the mesh's own array, and
		/// changing an element changes the mesh; in Unity each read of these properties returns a
		/// new copy.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		/// <summary>Each vertex normal is the normalised sum of the face normals around it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>This filter's own copy of its mesh, made on first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				else if (!m_owned) sharedMesh = CopyMesh(sharedMesh);
				m_owned = true;
				return sharedMesh;
			}
			set { sharedMesh = value; m_owned = true; }
		}

		bool m_owned;

		static Mesh CopyMesh(Mesh m)
		{
			return new Mesh
			{
				name = m.name + " Instance",
				vertices = (Vector3[])m.vertices.Clone(),
				normals = (Vector3[])m.normals.Clone(),
				uv = (Vector2[])m.uv.Clone(),
				triangles = (int[])m.triangles.Clone()
			};
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Font : Object { }

	public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }

	public class LightmapData
	{
		public Texture2D lightmapFar;
	}

	public static class LightmapSettings
	{
		/// <summary>
		/// This is a plain field here, so changing an element of the array changes the settings;
		/// Unity's property returns a copy, and a change takes effect only when an array is
		/// assigned.
		/// </summary>
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode = LightmapsMode.NonDirectional;
	}

	public class GUIUtility
	{
		/// <summary>The clipboard (kept in memory here); non-public, reached by reflection.</summary>
		internal static string systemCopyBuffer { get; set; } = "";
	}
}
