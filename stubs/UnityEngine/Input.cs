// A plain stand-in for the Unity engine, which is not rebuilt here: the input state, which the host
// sets between frames (its fields, SetHeld and SetAxis) and the framework reads during the next one.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, P = 112 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static string inputString = "";
		public static Touch[] touches = new Touch[0];

		// Controls held: mouse buttons by number, keys by KeyCode, buttons by name ("Jump").
		private static readonly HashSet<object> held = new HashSet<object>();
		private static HashSet<object> now = new HashSet<object>();
		private static HashSet<object> before = new HashSet<object>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetHeld(object control, bool down)
		{
			if (down) held.Add(control);
			else held.Remove(control);
		}

		public static void SetAxis(string name, float value) { axes[name] = value; }

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return now.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return now.Contains(button) && !before.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetButton(string name) { return now.Contains(name); }
		public static float GetAxisRaw(string name) { return axes.ContainsKey(name) ? axes[name] : 0; }

		internal static void NextFrame()
		{
			before = now;
			now = new HashSet<object>(held);
		}
	}
}
