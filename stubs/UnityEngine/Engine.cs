// Stand-in for the Unity engine: the player hook and the frame loop. Not a Unity type: the stand-in Player calls
// Engine.RunFrame() over and over; each frame runs Start, FixedUpdate, Update, coroutines, LateUpdate,
// end-of-frame coroutines and the pending Destroy calls and scene loads, and advances Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
		static float s_lastFrame = -1f, s_fixedAccumulator;
		static bool s_quitRequested, s_quitSent;

		#region The player hook

		/// <summary>Runs one frame after the real time since the previous one. False once Application.Quit was called.</summary>
		public static bool RunFrame()
		{
			float now = Time.realtimeSinceStartup;
			float elapsed = s_lastFrame < 0f ? 0.02f : Math.Min(now - s_lastFrame, Time.maximumDeltaTime);
			s_lastFrame = now;
			return RunFrame(elapsed);
		}

		/// <summary>Runs one frame of <paramref name="deltaTime"/> seconds (unscaled). False once Application.Quit was called.</summary>
		public static bool RunFrame(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			s_fixedAccumulator += Time.deltaTime;
			for (int i = 0; s_fixedAccumulator >= Time.fixedDeltaTime && i < 10; i++)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				RunScripts("FixedUpdate");
				ResumeCoroutines(typeof(WaitForFixedUpdate));
			}
			RunScripts("Update");
			ResumeCoroutines(null);
			RunScripts("LateUpdate");
			ResumeCoroutines(typeof(WaitForEndOfFrame));
			RunDestroys();
			SceneManagement.SceneManager.LoadPending();
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
			if (s_quitRequested && !s_quitSent)
			{
				s_quitSent = true;
				SendToAll("OnApplicationQuit", null);
				PlayerPrefs.Save();
			}
			return !s_quitRequested;
		}

		/// <summary>Sends a message (e.g. "OnApplicationPause" with true) to every running script.</summary>
		public static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed)
				{
					MethodInfo m = FindMessage(mb.GetType(), message);
					if (m != null) Call(mb, m, value);
				}
		}

		#endregion

		internal static void RequestQuit() { s_quitRequested = true; }

		#region Objects and types

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void Unregister(GameObject go) { s_objects.Remove(go); }
		internal static List<GameObject> SceneObjects() { return s_objects; }

		/// <summary>A class of that name, deriving from <paramref name="baseType"/>, in any loaded assembly.</summary>
		internal static Type FindType(string name, Type baseType)
		{
			lock (s_types)
			{
				if (s_types.TryGetValue(name, out Type known) && baseType.IsAssignableFrom(known)) return known;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && t.Name == name && !t.IsAbstract && baseType.IsAssignableFrom(t)) { s_types[name] = t; return t; }
				}
				return null;
			}
		}

		#endregion

		#region Scripts

		/// <summary>The method a message of that name calls on a script class (private ones too), or null.</summary>
		internal static MethodInfo FindMessage(Type type, string name)
		{
			lock (s_messages)
			{
				if (s_messages.TryGetValue((type, name), out MethodInfo found)) return found;
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
				s_messages[(type, name)] = found;
				return found;
			}
		}

		/// <summary>Calls a script method; an exception it throws is logged, as the engine does.</summary>
		internal static object Call(Object target, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new[] { value == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : value };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); }
			catch (ArgumentException e) { Debug.LogException(e, target); }
			return null;
		}

		internal static object CallMessage(Object target, string name)
		{
			MethodInfo m = FindMessage(target.GetType(), name);
			return m == null ? null : Call(target, m, null);
		}

		static bool IsLive(MonoBehaviour mb)
		{
			GameObject go = mb.gameObject;
			return !mb.m_dying && !mb.m_destroyed && (object)go != null && go.InScene && go.activeInHierarchy;
		}

		/// <summary>Brings a script in line with its state: Awake once its object is active, OnEnable/OnDisable as it turns on and off.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (!IsLive(mb))
			{
				if (mb.m_enableCalled) { mb.m_enableCalled = false; CallMessage(mb, "OnDisable"); }
				if (mb.m_awoken) StopCoroutines(mb, c => true);
				return;
			}
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				s_behaviours.Add(mb);
				CallMessage(mb, "Awake");
				if (!IsLive(mb)) return;
			}
			if (mb.m_enabled && !mb.m_enableCalled) { mb.m_enableCalled = true; CallMessage(mb, "OnEnable"); }
			else if (!mb.m_enabled && mb.m_enableCalled) { mb.m_enableCalled = false; CallMessage(mb, "OnDisable"); }
		}

		static void RunScripts(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_enableCalled || !IsLive(mb)) continue;
				if (!mb.m_started)
				{
					mb.m_started = true;
					if (CallMessage(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
					if (!mb.m_enableCalled || !IsLive(mb)) continue;
				}
				MethodInfo m = FindMessage(mb.GetType(), message);
				if (m != null) Call(mb, m, null);
			}
		}

		#endregion

		#region Coroutines, Invoke, Destroy

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!IsLive(owner))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.m_routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e, c.m_owner); more = false; }
			if (!more || c.m_done) { c.m_done = true; return; }
			object wait = c.m_routine.Current;
			if (wait is IEnumerator nested) wait = StartCoroutine(c.m_owner, nested, null);
			else if (wait is WaitForSeconds w) c.m_resumeTime = Time.time + w.m_Seconds;
			c.m_wait = wait;
			c.m_resumeFrame = Time.frameCount + 1;
		}

		/// <summary>Resumes the coroutines waiting on that kind of instruction (null: all the others) that may go on.</summary>
		static void ResumeCoroutines(Type kind)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				if (!IsLive(c.m_owner)) { c.m_done = true; continue; }
				object wait = c.m_wait;
				if (kind != null ? kind.IsInstanceOfType(wait) : wait is WaitForEndOfFrame || wait is WaitForFixedUpdate ? false
					: wait is WaitForSeconds ? Time.time >= c.m_resumeTime
					: wait is Coroutine inner ? inner.m_done
					: Time.frameCount >= c.m_resumeFrame)
					Step(c);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_coroutines)
				if ((object)c.m_owner == owner && match(c)) c.m_done = true;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in s_destroys.ToArray())
				if (d.Value <= Time.time)
				{
					s_destroys.Remove(d);
					if (!d.Key.m_destroyed) d.Key.DestroyNow();
				}
		}

		#endregion
	}
}
