// Stand-in for Unity's Input, Touch, KeyCode and TouchScreenKeyboard (UnityEngine): there is no
// device, so input is what a caller (the start or a test) has set; nothing is pressed by default.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<int> held = new HashSet<int>();
		static readonly Dictionary<int, int> releasedAt = new Dictionary<int, int>();
		static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();

		// What a caller sets (kept until changed): the pointer, the touches on the screen, the text typed.
		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static string inputString { get; set; } = "";

		// A key pressed between frames reads as down during the next frame only.
		public static void SetKeyDown(KeyCode key) { pressedAt[key] = UnityPlayer.frameIndex; }

		// Holds or releases a mouse button; a release between frames reads as up during the next frame
		// only.
		public static void SetMouseButton(int button, bool down)
		{
			if (down) held.Add(button);
			else if (held.Remove(button)) releasedAt[button] = UnityPlayer.frameIndex;
		}

		// A finger on the screen at a point, or lifted (null), as the screen reports it: the one touch
		// and the mouse Unity makes from it (the pointer there, button 0 held until the finger lifts).
		public static void SetTouch(Vector2? position)
		{
			touches = position == null ? new Touch[0] : new[] { new Touch { position = position.Value } };
			if (position != null) mousePosition = position.Value;
			SetMouseButton(0, position != null);
		}

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetMouseButton(int button) { return held.Contains(button); }

		public static bool GetMouseButtonUp(int button)
		{
			int f;
			return releasedAt.TryGetValue(button, out f) && f == UnityPlayer.frameIndex;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int f;
			return pressedAt.TryGetValue(key, out f) && f == UnityPlayer.frameIndex;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
	}

	// The on-screen keyboard: with no one to type on it, it is done as soon as it opens; the text
	// entered is Input.inputString.
	public class TouchScreenKeyboard
	{
		public bool done { get; set; } = true;
		public bool wasCanceled { get; set; }
		public string text { get { return Input.inputString; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder = "")
		{
			return new TouchScreenKeyboard();
		}
	}
}
