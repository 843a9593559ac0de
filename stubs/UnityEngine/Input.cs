// Stand-in for the engine (UnityEngine): Input, fed by the host (mouse, keys; no touches here).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static class Input
	{
		internal static Vector3 hostMouse;
		internal static bool hostButton;
		internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
		static bool button, lastButton;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();

		internal static void NextFrame()
		{
			lastButton = button;
			button = hostButton;
			lastKeys = keys;
			keys = new HashSet<KeyCode>(hostKeys);
			mousePosition = hostMouse;
		}

		internal static void Reset()
		{
			hostMouse = mousePosition = Vector3.zero;
			hostButton = button = lastButton = false;
			hostKeys.Clear();
			keys.Clear();
			lastKeys.Clear();
		}

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 is tracked; other buttons always give false here, while Unity also reports
		/// the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Input.button; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Input.button && !lastButton; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !Input.button && lastButton; }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}
}
