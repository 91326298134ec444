// Stand-in for the Unity engine: legacy Animation (clips and states), Animator (parameters and the current state),
// AnimationCurve and their small types. States keep time on the frame clock; nothing is posed or drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
		public AnimationState animationState { get; internal set; }
	}

	public class AnimationClip : Object
	{
		List<AnimationEvent> m_events = new List<AnimationEvent>();

		public float length;
		public float frameRate = 60f;
		public WrapMode wrapMode = WrapMode.Default;
		public bool legacy = true;

		public AnimationEvent[] events
		{
			get { return m_events.ToArray(); }
			set { m_events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			var list = new List<AnimationEvent>(m_events) { evt };
			list.Sort((a, b) => a.time.CompareTo(b.time));
			m_events = list;
		}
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
		public float weight = 1f;
		public int layer;
		public AnimationBlendMode blendMode;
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
		[NonSerialized] List<AnimationState> m_queueList;
		AnimationClip m_clip;

		List<AnimationState> m_queue { get { return m_queueList ?? (m_queueList = new List<AnimationState>()); } }

		/// <summary>The states; a copy made by Instantiate starts with fresh, stopped states of the same clips.</summary>
		List<AnimationState> m_states
		{
			get
			{
				if (m_stateList.Exists(s => s.owner != this))
					m_stateList = m_stateList.ConvertAll(s => new AnimationState(this, s.clip, s.name) { wrapMode = s.wrapMode, layer = s.layer, speed = s.speed, weight = s.weight, blendMode = s.blendMode });
				return m_stateList;
			}
		}

		public WrapMode wrapMode = WrapMode.Default;
		public bool playAutomatically = true;
		public bool animatePhysics;

		/// <summary>The default clip; setting it also adds it as a state of its own name.</summary>
		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name]
		{
			get { return m_states.Find(s => s.name == name); }
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states).GetEnumerator(); }

		public int GetClipCount() { return m_states.Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_states.Add(new AnimationState(this, clip, newName));
		}

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }

		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public bool isPlaying
		{
			get
			{
				Dequeue();
				foreach (AnimationState s in m_states)
					if (s.Running(wrapMode)) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			Dequeue();
			AnimationState s = this[name];
			return s != null && s.Running(wrapMode);
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return m_clip != null && Play(m_clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>Starts the named state and stops the others (in its layer, or all); an already running state does not rewind.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in m_states)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) Halt(s);
			if (!state.Running(wrapMode)) state.time = 0f;
			state.weight = 1f;
			state.enabled = true;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Blend(string animation) { Blend(animation, 1f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null) return;
			if (!state.Running(wrapMode)) state.time = 0f;
			state.weight = targetWeight;
			state.enabled = true;
		}

		/// <summary>Plays after the running states end (CompleteOthers), or at once (PlayNow).</summary>
		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			AnimationState state = this[animation];
			if (state == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation);
			else m_queue.Add(state);
			return state;
		}

		void Dequeue()
		{
			while (m_queue.Count > 0)
			{
				foreach (AnimationState s in m_states)
					if (s.Running(wrapMode)) return;
				AnimationState next = m_queue[0];
				m_queue.RemoveAt(0);
				Play(next.name);
			}
		}

		static void Halt(AnimationState s) { s.enabled = false; s.time = 0f; }

		public void Stop() { m_queue.Clear(); foreach (AnimationState s in m_states) Halt(s); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) Halt(s); }
		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }

		/// <summary>Poses the object at the current state; nothing is posed here.</summary>
		public void Sample() { }
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal int m_fullPath, m_shortName, m_tag;
		internal float m_normalizedTime, m_length, m_speed;
		internal bool m_loop;

		public int nameHash { get { return m_fullPath; } }
		public int fullPathHash { get { return m_fullPath; } }
		public int shortNameHash { get { return m_shortName; } }
		public int tagHash { get { return m_tag; } }
		public float normalizedTime { get { return m_normalizedTime; } }
		public float length { get { return m_length; } }
		public float speed { get { return m_speed; } }
		public bool loop { get { return m_loop; } }

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == m_fullPath || h == m_shortName;
		}
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_tag; }
	}

	/// <summary>
	/// Keeps its parameters and the state last entered per layer (by Play/CrossFade). No state machine asset is here,
	/// so states have no motion: like an empty engine state, each lasts one second and no transition runs.
	/// </summary>
	public class Animator : Behaviour
	{
		const float EmptyStateLength = 1f;

		class LayerState { public int fullPath, shortName; public float enteredAt, timeOffset; }

		// Parameters and states are this instance's run-time state; Instantiate copies only serialized fields.
		[NonSerialized] Dictionary<int, object> m_paramTable;
		[NonSerialized] Dictionary<int, LayerState> m_layerTable;
		float m_speed = 1f;

		Dictionary<int, object> m_params { get { return m_paramTable ?? (m_paramTable = new Dictionary<int, object>()); } }
		Dictionary<int, LayerState> m_layers { get { return m_layerTable ?? (m_layerTable = new Dictionary<int, LayerState>()); } }

		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;
		public bool applyRootMotion;
		public AnimatorCullingMode cullingMode;

		public float speed
		{
			get { return m_speed; }
			set
			{
				foreach (LayerState l in m_layers.Values) { l.timeOffset = Elapsed(l); l.enteredAt = Time.time; }
				m_speed = value;
			}
		}

		public int layerCount { get { return 1; } }
		public bool isInitialized { get { return runtimeAnimatorController != null; } }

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
		public void SetBool(int id, bool value) { m_params[id] = value; }
		public bool GetBool(string name) { return GetParam<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return GetParam<bool>(id); }
		public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_params[id] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return GetParam<float>(StringToHash(name)); }
		public float GetFloat(int id) { return GetParam<float>(id); }
		public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_params[id] = value; }
		public int GetInteger(string name) { return GetParam<int>(StringToHash(name)); }
		public int GetInteger(int id) { return GetParam<int>(id); }

		/// <summary>A trigger stays set until a transition would use it; with no transitions, until reset.</summary>
		public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_params[id] = true; }
		public void ResetTrigger(string name) { m_params.Remove(StringToHash(name)); }
		public void ResetTrigger(int id) { m_params.Remove(id); }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			string full = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
			string shortName = stateName.Substring(stateName.LastIndexOf('.') + 1);
			Enter(StringToHash(full), StringToHash(shortName), layer, normalizedTime);
		}
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Enter(stateNameHash, stateNameHash, layer, normalizedTime); }

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }

		void Enter(int fullPath, int shortName, int layer, float normalizedTime)
		{
			if (layer < 0) layer = 0;
			LayerState l;
			if (!m_layers.TryGetValue(layer, out l)) m_layers[layer] = l = new LayerState();
			bool same = l.fullPath == fullPath;
			l.fullPath = fullPath;
			l.shortName = shortName;
			if (float.IsNegativeInfinity(normalizedTime) && same) return;
			l.enteredAt = Time.time;
			l.timeOffset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * EmptyStateLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			LayerState l;
			if (!m_layers.TryGetValue(layerIndex, out l)) return info;
			info.m_fullPath = l.fullPath;
			info.m_shortName = l.shortName;
			info.m_length = EmptyStateLength;
			info.m_speed = 1f;
			info.m_normalizedTime = Elapsed(l) / EmptyStateLength;
			return info;
		}

		/// <summary>No transitions run, so there is never a next state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }

		public void Rebind() { m_layers.Clear(); }
		public void Update(float deltaTime) { }
	}

	public class Avatar : Object
	{
		public bool isValid { get { return false; } }
		public bool isHuman { get { return false; } }
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	/// <summary>A curve through keys, evaluated by cubic Hermite interpolation with the keys' tangents.</summary>
	public class AnimationCurve
	{
		List<Keyframe> m_keys;

		public AnimationCurve(params Keyframe[] keys) { m_keys = new List<Keyframe>(keys ?? new Keyframe[0]); Sort(); }
		public AnimationCurve() : this(new Keyframe[0]) { }

		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public Keyframe[] keys { get { return m_keys.ToArray(); } set { m_keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
		public int length { get { return m_keys.Count; } }
		public Keyframe this[int index] { get { return m_keys[index]; } }

		void Sort() { m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }

		public int AddKey(Keyframe key)
		{
			if (m_keys.Exists(k => k.time == key.time)) return -1;
			m_keys.Add(key);
			Sort();
			return m_keys.IndexOf(key);
		}
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public void RemoveKey(int index) { m_keys.RemoveAt(index); }
		public int MoveKey(int index, Keyframe key) { m_keys.RemoveAt(index); return AddKey(key); }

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

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}
}
