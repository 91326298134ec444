// Stand-in for the Unity engine: Time, advanced by the frame loop (Engine.RunFrame).
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static float s_timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal const float maximumDeltaTime = 1f / 3f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0f ? 0f : value; } }

		/// <summary>Starts a frame that follows <paramref name="elapsed"/> seconds of real time.</summary>
		internal static void BeginFrame(float elapsed)
		{
			frameCount++;
			unscaledDeltaTime = elapsed;
			deltaTime = unscaledDeltaTime * s_timeScale;
			time += deltaTime;
			unscaledTime += unscaledDeltaTime;
		}
	}
}
