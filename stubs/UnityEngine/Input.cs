// Stand-in for the Unity engine: Input. No mouse button is ever held; the keys pressed and the touches are what the Player sets.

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
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>No keyboard or mouse here: the keys pressed and the touches are what the Player's hooks set.</summary>
	public static class Input
	{
		static Touch[] s_touches = new Touch[0];
		static KeyCode[] s_keysDown = new KeyCode[0];

		/// <summary>Stand-in hook for the Player: the touches on the screen from now on.</summary>
		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }

		/// <summary>Stand-in hook for the Player: the keys pressed down from now on (for one frame, the Player clears them after it).</summary>
		public static void SetKeysDown(params KeyCode[] keys) { s_keysDown = keys ?? new KeyCode[0]; }

		public static bool GetKeyDown(KeyCode key) { return System.Array.IndexOf(s_keysDown, key) >= 0; }
		public static bool GetMouseButton(int button) { return false; }
		/// <summary>The left button goes down as a first finger touches (the engine reports a touch as the mouse).</summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return false; }
		/// <summary>Where the first finger is (the engine reports a touch as the mouse); the corner without one.</summary>
		public static Vector3 mousePosition { get { return s_touches.Length > 0 ? (Vector3)s_touches[0].position : Vector3.zero; } }
		/// <summary>A key pressed or a finger on the screen (a touch counts as the mouse button it stands for).</summary>
		public static bool anyKey { get { return s_keysDown.Length > 0 || s_touches.Length > 0; } }

		public static int touchCount { get { return s_touches.Length; } }
	}
}
