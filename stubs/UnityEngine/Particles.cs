// Stand-in for the Unity engine: ParticleSystem. It keeps its settings and its play state on the frame clock;
// no particle is simulated or drawn.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSize = 1f;
		public float emissionRate = 10f;
		bool m_emission = true;

		/// <summary>Turning emission off while playing ends the production of particles, as stopping does.</summary>
		public bool enableEmission
		{
			get { return m_emission; }
			set { if (m_emission && !value && isPlaying) m_stopClock = Time.time; m_emission = value; }
		}
		public float playbackSpeed = 1f;

		// Play state belongs to this instance; Instantiate copies only serialized fields.
		[NonSerialized] bool m_started;
		[NonSerialized] bool m_playing;
		[NonSerialized] bool m_paused;
		[NonSerialized] float m_playClock;
		[NonSerialized] float m_stopClock = float.NegativeInfinity;
		[NonSerialized] float m_pausedTime;

		/// <summary>Like a system that plays on awake, it counts as playing from the first time it is asked.</summary>
		void Wake()
		{
			if (m_started) return;
			m_started = true;
			if (playOnAwake) { m_playing = true; m_playClock = Time.time; }
		}

		/// <summary>Seconds played since Play.</summary>
		public float time
		{
			get { Wake(); return m_paused ? m_pausedTime : m_playing ? (Time.time - m_playClock) * playbackSpeed : 0f; }
			set { Wake(); if (m_paused) m_pausedTime = value; else m_playClock = Time.time - value / (playbackSpeed == 0f ? 1f : playbackSpeed); }
		}

		/// <summary>Playing from Play until Stop, or, if it does not loop, until its duration has run.</summary>
		public bool isPlaying
		{
			get
			{
				Wake();
				if (!m_playing || m_paused) return false;
				if (!loop && time >= startDelay + duration) { m_playing = false; m_stopClock = m_playClock + (startDelay + duration) / (playbackSpeed == 0f ? 1f : playbackSpeed); return false; }
				return true;
			}
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			Wake();
			if (m_paused) { m_paused = false; time = m_pausedTime; }
			else if (!isPlaying) { m_playing = true; m_playClock = Time.time; }
			if (withChildren) foreach (ParticleSystem child in Children()) child.Play(false);
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			Wake();
			if (m_playing || m_paused) m_stopClock = Time.time;
			m_playing = false;
			m_paused = false;
			if (withChildren) foreach (ParticleSystem child in Children()) child.Stop(false);
		}

		/// <summary>Alive while it produces particles, and for a particle lifetime after it stops producing them.</summary>
		public bool IsAlive(bool withChildren)
		{
			bool alive = isPlaying && m_emission || m_paused || Time.time < m_stopClock + startLifetime;
			if (!alive && withChildren)
				foreach (ParticleSystem child in Children())
					if (child.IsAlive(false)) return true;
			return alive;
		}

		ParticleSystem[] Children()
		{
			ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>();
			return Array.FindAll(all, p => p != this);
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>A view of the system's emission settings; setting through a copy changes the system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem m_system;

			internal EmissionModule(ParticleSystem system) { m_system = system; }

			public bool enabled { get { return m_system.enableEmission; } set { m_system.enableEmission = value; } }
		}
	}
}
