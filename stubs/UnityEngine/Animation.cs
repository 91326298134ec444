// Stand-in for the Unity engine: legacy Animation (clips and states), Animator (parameters and the current state),
// AnimationCurve and their small types. States keep time on the frame clock; nothing is posed or drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>An event a clip sends to its object's scripts; the game only passes it on.</summary>
	public class AnimationEvent
	{
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode = WrapMode.Default;
	}

	/// <summary>One clip's play state in an <see cref="Animation"/>; its time runs with the scaled frame clock while enabled.</summary>
	public class AnimationState
	{
		float m_time;
		float m_clock;
		float m_speed = 1f;
		bool m_enabled;

		internal Animation owner;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }

		void Advance()
		{
			float now = Time.time;
			if (m_enabled) m_time += (now - m_clock) * m_speed;
			m_clock = now;
		}

		public bool enabled
		{
			get { Advance(); return m_enabled; }
			set { Advance(); m_enabled = value; }
		}

		public float speed
		{
			get { return m_speed; }
			set { Advance(); m_speed = value; }
		}

		public float time
		{
			get { Advance(); return m_time; }
			set { Advance(); m_time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>A state that does not loop ends at the end of its clip.</summary>
		internal bool Running(WrapMode fallback)
		{
			if (!enabled) return false;
			WrapMode mode = wrapMode == WrapMode.Default ? fallback : wrapMode;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
			float t = time;
			if (m_speed >= 0f ? t < length : t > 0f) return true;
			m_enabled = false;
			m_time = 0f;
			return false;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_stateList = new List<AnimationState>();
		AnimationClip m_clip;

		/// <summary>The states; a copy made by Instantiate starts with fresh, stopped states of the same clips.</summary>
		List<AnimationState> m_states
		{
			get
			{
				if (m_stateList.Exists(s => s.owner != this))
					m_stateList = m_stateList.ConvertAll(s => new AnimationState(this, s.clip, s.name) { wrapMode = s.wrapMode, speed = s.speed });
				return m_stateList;
			}
		}

		public WrapMode wrapMode = WrapMode.Default;

		/// <summary>The default clip; setting it also adds it as a state of its own name.</summary>
		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; if (value != null && this[value.name] == null) m_states.Add(new AnimationState(this, value, value.name)); }
		}

		public AnimationState this[string name]
		{
			get { return m_states.Find(s => s.name == name); }
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states).GetEnumerator(); }

		/// <summary>Starts the named state and stops the others; an already running state does not rewind.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in m_states)
				if (s != state) { s.enabled = false; s.time = 0f; }
			if (!state.Running(wrapMode)) state.time = 0f;
			state.enabled = true;
			return true;
		}

		/// <summary>Poses the object at the current state; nothing is posed here.</summary>
		public void Sample() { }
	}

	public struct AnimatorStateInfo
	{
		internal int m_fullPath;
		internal float m_normalizedTime;

		public int nameHash { get { return m_fullPath; } }
		public float normalizedTime { get { return m_normalizedTime; } }
	}

	/// <summary>
	/// Keeps its parameters and the state last entered per layer (by Play/CrossFade). No state machine asset is here,
	/// so states have no motion: like an empty engine state, each lasts one second and no transition runs.
	/// </summary>
	public class Animator : Behaviour
	{
		const float EmptyStateLength = 1f;

		class LayerState { public int fullPath; public float enteredAt, timeOffset; }

		// Parameters and states are this instance's run-time state; Instantiate copies only serialized fields.
		[NonSerialized] Dictionary<int, object> m_paramTable;
		[NonSerialized] Dictionary<int, LayerState> m_layerTable;
		float m_speed = 1f;

		Dictionary<int, object> m_params { get { return m_paramTable ?? (m_paramTable = new Dictionary<int, object>()); } }
		Dictionary<int, LayerState> m_layers { get { return m_layerTable ?? (m_layerTable = new Dictionary<int, LayerState>()); } }

		public float speed
		{
			get { return m_speed; }
			set
			{
				foreach (LayerState l in m_layers.Values) { l.timeOffset = Elapsed(l); l.enteredAt = Time.time; }
				m_speed = value;
			}
		}

		float Elapsed(LayerState l) { return l.timeOffset + (Time.time - l.enteredAt) * m_speed; }

		static readonly uint[] s_crc = BuildCrc();
		static uint[] BuildCrc()
		{
			uint[] t = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[i] = c;
			}
			return t;
		}

		/// <summary>The CRC-32 of the UTF-8 name.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
				crc = s_crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return (int)~crc;
		}

		T GetParam<T>(int id) { object v; return m_params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

		public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
		public bool GetBool(string name) { return GetParam<bool>(StringToHash(name)); }
		public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }

		/// <summary>A trigger stays set until a transition would use it; with no transitions, until reset.</summary>
		public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }

		/// <summary>Enters the state (a name without a layer is in "Base Layer"); entering the current state again does not restart it.</summary>
		public void Play(string stateName)
		{
			int fullPath = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
			LayerState l;
			if (m_layers.TryGetValue(0, out l) && l.fullPath == fullPath) return;
			m_layers[0] = new LayerState { fullPath = fullPath, enteredAt = Time.time };
		}

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			LayerState l;
			if (!m_layers.TryGetValue(layerIndex, out l)) return info;
			info.m_fullPath = l.fullPath;
			info.m_normalizedTime = Elapsed(l) / EmptyStateLength;
			return info;
		}

		/// <summary>No transitions run, so there is never a next state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
	}

	/// <summary>A curve through keys, evaluated by cubic Hermite interpolation with the keys' tangents.</summary>
	public class AnimationCurve
	{
		List<Keyframe> m_keys;

		public AnimationCurve() { m_keys = new List<Keyframe>(); }

		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public Keyframe[] keys { get { return m_keys.ToArray(); } set { m_keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
		public int length { get { return m_keys.Count; } }

		void Sort() { m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }

		public float Evaluate(float time)
		{
			int n = m_keys.Count;
			if (n == 0) return 0f;
			if (n == 1) return m_keys[0].value;
			float start = m_keys[0].time, end = m_keys[n - 1].time, span = end - start;
			if (time < start) time = Wrap(time, start, span, preWrapMode);
			else if (time > end) time = Wrap(time, start, span, postWrapMode);
			if (time <= start) return m_keys[0].value;
			if (time >= end) return m_keys[n - 1].value;
			int i = 1;
			while (m_keys[i].time < time) i++;
			Keyframe a = m_keys[i - 1], b = m_keys[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}

		static float Wrap(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
			return time;
		}
	}
}
