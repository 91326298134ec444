// Stand-in for the Unity engine: Input. Reports nothing until the Player sets state through the Set... hooks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, BackQuote = 96, UpArrow = 273, DownArrow = 274,
		F1 = 282, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_heldLastFrame = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_frameHeld = new HashSet<KeyCode>();
		static Touch[] s_touches = new Touch[0];
		static Vector3 s_mousePosition;

		#region Stand-in hooks for the Player

		/// <summary>Holds a key (or KeyCode.Mouse0..2) down or lets it go; GetKeyDown/Up report the change for one frame.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) s_held.Add(key); else s_held.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetMousePosition(Vector3 position) { s_mousePosition = position; }
		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }

		#endregion

		internal static void BeginFrame() { s_frameHeld.Clear(); s_frameHeld.UnionWith(s_held); }
		internal static void EndFrame() { s_heldLastFrame.Clear(); s_heldLastFrame.UnionWith(s_frameHeld); }

		public static bool GetKey(KeyCode key) { return s_frameHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_frameHeld.Contains(key) && !s_heldLastFrame.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_frameHeld.Contains(key) && s_heldLastFrame.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return s_mousePosition; } }

		public static bool anyKey { get { return s_frameHeld.Count > 0; } }

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
	}
}
