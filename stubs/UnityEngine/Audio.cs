// Stand-in for the Unity engine: audio sources, clips and the listener. Play state and position follow the
// frame clock; no sound is made.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples;
		public int frequency = 44100;

		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;

		// Play state belongs to this instance; Instantiate copies only serialized fields.
		[NonSerialized] bool m_playing;
		[NonSerialized] bool m_paused;
		[NonSerialized] float m_startClock;   // clock value at which position 0 would have been played
		[NonSerialized] float m_pausedAt;

		static float Clock { get { return Time.realtimeSinceStartup; } }

		float Elapsed { get { return m_paused ? m_pausedAt : (Clock - m_startClock) * pitch; } }

		float ClipLength { get { return clip != null ? clip.length : 0f; } }

		/// <summary>Playing from Play until Stop, Pause, or the end of a clip that does not loop.</summary>
		public bool isPlaying
		{
			get
			{
				if (!m_playing || m_paused || clip == null) return false;
				if (!loop && Elapsed >= ClipLength) { m_playing = false; return false; }
				return true;
			}
		}

		/// <summary>Position in the clip, in seconds.</summary>
		public float time
		{
			get
			{
				if (!m_playing || clip == null) return m_paused ? m_pausedAt : 0f;
				float len = ClipLength, t = Elapsed;
				if (len <= 0f) return 0f;
				return loop ? t % len : Mathf.Min(t, len);
			}
			set
			{
				if (m_paused) m_pausedAt = value;
				else m_startClock = Clock - (pitch != 0f ? value / pitch : 0f);
			}
		}

		public void Play()
		{
			float from = m_paused ? m_pausedAt : 0f;
			m_paused = false;
			m_playing = true;
			time = from;
		}

		public void Stop() { m_playing = false; m_paused = false; m_pausedAt = 0f; }

		public void Pause()
		{
			if (!m_playing) return;
			m_pausedAt = time;
			m_paused = true;
		}
	}
}
