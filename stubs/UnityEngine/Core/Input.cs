// Plain stand-in of the game engine's scripting API (not the engine): input that the host feeds (see Engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32,
		I = 105,
		O = 111,
		P = 112,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public struct Touch
	{
		public Touch(int fingerId, TouchPhase phase, Vector2 position)
		{
			this.fingerId = fingerId;
			this.phase = phase;
			this.position = position;
		}

		public int fingerId { get; }
		public TouchPhase phase { get; }
		public Vector2 position { get; }
	}

	/// <summary>State set by the host through Engine; "Down"/"Up" states and touches last one frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3];
		internal static Touch[] currentTouches = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }

		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch GetTouch(int index) { return currentTouches[index]; }

		/// <summary>Called after each frame.</summary>
		internal static void EndFrame()
		{
			down.Clear();
			for (int i = 0; i < mouseDown.Length; i++) mouseDown[i] = false;
			// Touches are dropped after every frame here, so a held finger has to be fed again
			// each frame; in Unity a touch stays listed, as Stationary, until it ends.
			currentTouches = new Touch[0];
		}

		internal static void Reset()
		{
			EndFrame();
			held.Clear();
			for (int i = 0; i < mouseHeld.Length; i++) mouseHeld[i] = false;
			mousePosition = Vector3.zero;
		}
	}
}
