// Stand-in for Unity's Input and KeyCode: the host sets the pointer, buttons and keys between
// frames; Down and Up are true during the one frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		BackQuote = 96
	}

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return 0; } }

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

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed ? !keys.Add(key) : !keys.Remove(key)) return;
			(pressed ? keysDown : keysUp).Add(key);
		}

		/// <summary>Called at the end of each frame: the Down and Up flags last one frame.</summary>
		internal static void NextFrame()
		{
			for (int i = 0; i < held.Length; i++) down[i] = up[i] = false;
			keysDown.Clear();
			keysUp.Clear();
		}
	}
}
