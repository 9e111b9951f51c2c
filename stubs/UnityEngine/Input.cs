// Stand-in for Unity's Input, Touch and KeyCode: the host sets the pointer, buttons, keys and touches
// between frames; Down and Up are true during the one frame after the change; a touch's deltaPosition
// is its move since the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		BackQuote = 96
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		static readonly List<Touch> touches = new List<Touch>();

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		public static void SetMousePosition(Vector3 position) { mousePosition = position; }

		public static void SetMouseButton(int button, bool pressed)
		{
			if (held[button] == pressed) return;
			held[button] = pressed;
			(pressed ? down : up)[button] = true;
		}

		/// <summary>The fingers on the screen now, in order (none lifts them all).</summary>
		public static void SetTouches(params Vector2[] positions)
		{
			for (int i = 0; i < positions.Length; i++)
			{
				Vector2 moved = i < touches.Count ? positions[i] - touches[i].position : Vector2.zero;
				if (i < touches.Count)
					touches[i] = new Touch { position = positions[i], deltaPosition = moved };
				else
					touches.Add(new Touch { position = positions[i] });
			}
			touches.RemoveRange(positions.Length, touches.Count - positions.Length);
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed ? !keys.Add(key) : !keys.Remove(key)) return;
			(pressed ? keysDown : keysUp).Add(key);
		}

		/// <summary>Called at the end of each frame: the Down and Up flags last one frame.</summary>
		internal static void NextFrame()
		{
			for (int i = 0; i < held.Length; i++) down[i] = up[i] = false;
			for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { position = touches[i].position };
			keysDown.Clear();
			keysUp.Clear();
		}
	}
}
