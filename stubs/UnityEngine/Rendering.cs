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

		/// <summary>The camera rendering now; nothing renders here, so none.</summary>
		public static Camera current { get { return null; } }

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

		public static int allCamerasCount { get { return allCameras.Length; } }

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public float depth;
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
			set
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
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

		public void ResetProjectionMatrix() { m_projection = null; }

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
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 b = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(a, b - a);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		/// <summary>Nothing is drawn.</summary>
		public void Render() { }
	}

	public class Renderer : Component
	{
		Material[] m_shared = new Material[0];
		bool m_instanced;

		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
		public bool receiveShadows = true;

		/// <summary>Nothing is drawn, so no camera sees it.</summary>
		public bool isVisible { get { return false; } }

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

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;

		internal override Mesh RendererMesh() { return sharedMesh; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;

		public void Clear() { }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];

		public bool useWorldSpace = true;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;

		public int positionCount
		{
			get { return m_positions.Length; }
			set { Array.Resize(ref m_positions, Math.Max(0, value)); }
		}

		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_positions[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

		/// <summary>The shader of that name; shader assets are not here, so each name stands for a blank one.</summary>
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (s_shaders)
			{
				Shader s;
				if (!s_shaders.TryGetValue(name, out s) || s == null) s_shaders[name] = s = new Shader { name = name };
				return s;
			}
		}

		public static int PropertyToID(string name)
		{
			lock (s_ids)
			{
				int id;
				if (!s_ids.TryGetValue(name, out id)) s_ids[name] = id = s_ids.Count + 1;
				return id;
			}
		}

		internal static string IDToProperty(int id)
		{
			lock (s_ids)
				foreach (KeyValuePair<string, int> p in s_ids)
					if (p.Value == id) return p.Key;
			return "";
		}

		public int renderQueue = 2000;
		public bool isSupported { get { return true; } }
	}

	/// <summary>A set of named shader properties; a property exists once it has been set.</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();
		int m_renderQueue = -1;

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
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

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string name) { return m_props.ContainsKey(name) || m_props.ContainsKey(name + "_ST"); }
		public bool HasProperty(int nameID) { return HasProperty(Shader.IDToProperty(nameID)); }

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
		public void SetColor(int nameID, Color value) { SetColor(Shader.IDToProperty(nameID), value); }
		public Color GetColor(int nameID) { return GetColor(Shader.IDToProperty(nameID)); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToProperty(nameID), value); }
		public float GetFloat(int nameID) { return GetFloat(Shader.IDToProperty(nameID)); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetVector(string name, Vector4 value) { Set(name, value); }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }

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
		public Vector2 GetTextureScale(string name) { Vector4 st = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(st.x, st.y); }

		public void CopyPropertiesFromMaterial(Material mat) { m_props = new Dictionary<string, object>(mat.m_props); }
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int m_width, m_height;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		internal Texture2D() : this(0, 0) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			this.format = format;
			m_pixels = new Color[Math.Max(0, width * height)];
		}

		public TextureFormat format;

		public Color GetPixel(int x, int y)
		{
			if (m_pixels.Length == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, m_width - 1);
			y = Mathf.Clamp(y, 0, m_height - 1);
			return m_pixels[y * m_width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = color;
		}
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Resize(int width, int height) { m_width = width; m_height = height; m_pixels = new Color[Math.Max(0, width * height)]; }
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
		public static RenderTexture active;

		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot };
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}

		public int vertexCount { get { return vertices.Length; } }

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void RecalculateBounds() { }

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
				colors = (Color[])m.colors.Clone(),
				triangles = (int[])m.triangles.Clone()
			};
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public int cullingMask = -1;
	}

	public class Font : Object
	{
		public Material material;
		public string[] fontNames = new string[0];
	}

	public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }

	public class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
		public Texture2D lightmapColor { get { return lightmapFar; } set { lightmapFar = value; } }
		public Texture2D lightmapDir { get { return lightmapNear; } set { lightmapNear = value; } }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode = LightmapsMode.NonDirectional;
	}

	public class GUIUtility
	{
		/// <summary>The clipboard (kept in memory here); non-public, reached by reflection.</summary>
		internal static string systemCopyBuffer { get; set; } = "";
	}
}
