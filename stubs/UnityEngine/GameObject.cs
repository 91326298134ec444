// Stand-in for the Unity engine: GameObject (name, tag, layer, active flags, transform, components, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_dontDestroyOnLoad;
		/// <summary>A placeholder of Resources (a prefab the repo does not have), a copy of one or a child made for one: it answers as the prefab would.</summary>
		internal bool m_placeholder;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		/// <summary>A GameObject outside the scene (a loaded asset or a prefab): its scripts do not run.</summary>
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset) Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// This stub accepts any string as a tag, unlike Unity, which throws when the assigned tag
		/// is not defined in the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// This stub stores any integer as the layer, unlike Unity, which accepts only layers 0 to
		/// 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string tag) { return this.tag == tag; }

		#region Active

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && ((object)m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Scripts of this object may run: it is in the scene and not being destroyed.</summary>
		internal bool InScene { get { return !m_isAsset && !m_dying && !m_destroyed; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			ActivateTree();
		}

		/// <summary>Brings every script of this hierarchy in line with its active state (Awake/OnEnable/OnDisable).</summary>
		internal void ActivateTree()
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb) Engine.Refresh(mb);
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.ActivateTree();
		}

		#endregion

		#region Components

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type type = Engine.FindType(className, typeof(Component));
			if (type == null) { Debug.LogError("AddComponent: no script class named " + className); return null; }
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType) { return AddComponent(componentType, null); }

		/// <summary>Adds the component; <paramref name="fill"/> sets its fields before it wakes, as a prefab's are.</summary>
		internal Component AddComponent(Type componentType, Action<Component> fill)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (!componentType.IsInstanceOfType(m_transform)) m_transform.ReplaceWith((Transform)Activator.CreateInstance(componentType, true));
				return m_transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && (object)GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			fill?.Invoke(c);
			if (c is MonoBehaviour mb) Engine.Refresh(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			// When no component matches, a placeholder object may create one on the spot through
			// Supply, unlike Unity, where GetComponent returns null for a component the object
			// lacks.
			return Supply(type);
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (c.GetType().Name == type) return c;
			return m_placeholder ? Supply(Engine.FindType(type, typeof(Component))) : null;
		}

		/// <summary>
		/// On a placeholder, the concrete component asked for and lacked, added now as the prefab would hold it; else null.
		/// One that an object up the hierarchy holds is the prefab's own, there and not here (code that walks up the
		/// parents asking each for it finds it there).
		/// </summary>
		Component Supply(Type type)
		{
			return Supplies(type) && Collect<Component>(type, false, true, true).Length == 0 ? Resources.Supply(this, type) : null;
		}

		bool Supplies(Type type)
		{
			return m_placeholder && !m_destroyed && !m_dying && type != null && !type.IsAbstract && typeof(Component).IsAssignableFrom(type);
		}

		public Component[] GetComponents(Type type) { return Collect<Component>(type, false, false, true); }
		public T[] GetComponents<T>() { return Collect<T>(typeof(T), false, false, true); }

		public Component GetComponentInChildren(Type type) { return InChildren<Component>(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return InChildren<Component>(type, includeInactive); }
		public T GetComponentInChildren<T>() { return InChildren<T>(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return InChildren<T>(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect<Component>(type, true, false, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return Collect<T>(typeof(T), true, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(typeof(T), true, false, includeInactive); }

		public Component GetComponentInParent(Type type) { return First<Component>(Collect<Component>(type, false, true, false)); }
		public T GetComponentInParent<T>() { return First<T>(Collect<T>(typeof(T), false, true, false)); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return Collect<Component>(type, false, true, includeInactive); }
		public T[] GetComponentsInParent<T>() { return Collect<T>(typeof(T), false, true, false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Collect<T>(typeof(T), false, true, includeInactive); }

		static T First<T>(T[] all) { return all.Length > 0 ? all[0] : default(T); }

		/// <summary>The first such component here or below; a placeholder that has none (and is searched) gets one on a new child, named after its type.</summary>
		T InChildren<T>(Type type, bool includeInactive)
		{
			T[] all = Collect<T>(type, true, false, includeInactive);
			if (all.Length > 0 || !Supplies(type) || (!includeInactive && !activeInHierarchy)) return all.Length > 0 ? all[0] : default(T);
			return (T)(object)Resources.Child(m_transform, type.Name).Supply(type);
		}

		T[] Collect<T>(Type type, bool children, bool parents, bool includeInactive)
		{
			var found = new List<T>();
			CollectInto(found, type, children, includeInactive);
			if (parents)
				for (Transform p = m_transform.m_parent; (object)p != null; p = p.m_parent)
					p.gameObject.CollectInto(found, type, false, includeInactive);
			return found.ToArray();
		}

		void CollectInto<T>(List<T> found, Type type, bool children, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) found.Add((T)(object)c);
			if (children)
				foreach (Transform child in m_transform.m_children)
					child.gameObject.CollectInto(found, type, true, includeInactive);
		}

		#endregion

		#region Unity 4 shortcuts

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		#endregion

		#region Find

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.m_transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.m_parent;
					if ((object)t == null || t.gameObject.name != parts[i]) break;
				}
				if (i < 0 && (!name.StartsWith("/") || (object)t.m_parent == null)) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// An undefined tag gives an empty array in this stub, unlike Unity, which throws a
		/// UnityException for a tag not defined in the Tag Manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Calls the method of that name on each script of this (active) object; true if any had one.</summary>
		bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy || !InScene) return false;
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
				MethodInfo m = Engine.FindMessage(mb.GetType(), methodName);
				if (m == null) continue;
				received = true;
				Engine.Call(mb, m, value);
			}
			return received;
		}

		#endregion

		#region Destroy and copy

		internal override void DestroyNow()
		{
			if (m_destroyed || m_dying) return;
			List<GameObject> tree = m_transform.Descendants(true);
			foreach (GameObject go in tree) go.m_dying = true;
			foreach (GameObject go in tree) go.ActivateTreeLocal();
			foreach (GameObject go in tree)
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour mb && mb.m_awoken) Engine.CallMessage(mb, "OnDestroy");
			if ((object)m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
			m_transform.m_parent = null;
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_components) c.m_destroyed = true;
				go.m_destroyed = true;
				Engine.Unregister(go);
			}
		}

		void ActivateTreeLocal()
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb) Engine.Refresh(mb);
		}

		/// <summary>Copies this hierarchy (objects, components and their fields) into the scene, without running scripts yet.</summary>
		internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
		{
			GameObject clone = CloneStructure(null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			return clone;
		}

		GameObject CloneStructure(Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(name);
			clone.m_activeSelf = m_activeSelf;
			clone.m_placeholder = m_placeholder;
			clone.tag = tag;
			clone.layer = layer;
			map[this] = clone;
			if (m_transform.GetType() != typeof(Transform)) clone.m_transform.ReplaceWith((Transform)Activator.CreateInstance(m_transform.GetType(), true));
			clone.m_transform.CopyLocal(m_transform);
			if ((object)parent != null) clone.m_transform.Attach(parent);
			map[m_transform] = clone.m_transform;
			foreach (Component c in m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = clone;
				clone.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in m_transform.m_children)
				child.gameObject.CloneStructure(clone.m_transform, map);
			return clone;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Every instance field not marked NonSerialized is copied, including private fields
			// without SerializeField and readonly fields, unlike Unity's Instantiate, which copies
			// only serialized fields and leaves the others at their initial values.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, CopyValue(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).m_enabled = b.m_enabled;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array && array.Rank == 1)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) copy.SetValue(me, i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
				return copy;
			}
			// Any other reference, such as an instance of a Serializable class, is shared with the
			// original in this stub, unlike Unity's Instantiate, which gives the clone its own
			// deep copy.
			return value;
		}

		#endregion
	}
}
