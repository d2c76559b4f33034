// Stand-in for Unity's Input, KeyCode and Screen: the driver sets keys, axes, mouse and window size;
// press/release edges last for the next Host.Step frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		Return,
		Backspace,
		Space,
		Keypad0,
		Keypad1,
		Keypad2,
		Keypad3,
		Keypad4,
		Keypad5,
		Keypad6,
		Keypad7,
		Keypad8,
		Keypad9,
		Asterisk,
		Hash,
	}

	public static class Input
	{
		static readonly HashSet<string> s_held = new HashSet<string>();
		static readonly HashSet<string> s_pressed = new HashSet<string>();
		static readonly HashSet<string> s_released = new HashSet<string>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static bool s_mouseHeld, s_mousePressed, s_mouseReleased;

		// screen pixels, origin bottom-left
		public static Vector3 mousePosition { get; private set; }

		// driver: key by Unity name ("up", "return", "joystick button 0"...)
		public static void SetKey(string name, bool down)
		{
			if (down ? s_held.Add(name) : s_held.Remove(name))
			{
				(down ? s_pressed : s_released).Add(name);
			}
		}

		// driver: "Joystick Horizontal" / "Joystick Vertical"
		public static void SetAxis(string name, float value)
		{
			s_axes[name] = value;
		}

		// driver: mouse button 0 and pointer position (bottom-left origin)
		public static void SetMouse(bool down, float x, float y)
		{
			mousePosition = new Vector3(x, y, 0f);
			if (down != s_mouseHeld)
			{
				s_mouseHeld = down;
				if (down)
				{
					s_mousePressed = true;
				}
				else
				{
					s_mouseReleased = true;
				}
			}
		}

		public static bool GetKeyDown(string name) { return s_pressed.Contains(name); }
		public static bool GetKeyUp(string name) { return s_released.Contains(name); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mousePressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseReleased; }
		public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }

		public static float GetAxis(string name)
		{
			float v;
			return s_axes.TryGetValue(name, out v) ? v : 0f;
		}

		internal static void EndFrame()
		{
			s_pressed.Clear();
			s_released.Clear();
			s_mousePressed = false;
			s_mouseReleased = false;
		}

		internal static void Reset()
		{
			EndFrame();
			s_held.Clear();
			s_axes.Clear();
			s_mouseHeld = false;
			mousePosition = new Vector3(0f, 0f, 0f);
		}
	}

	public static class Screen
	{
		// the game's portrait canvas (Graphics: 800 px wide, 1024 high in landscape), drawn 1:1
		internal const int DEFAULT_WIDTH = 800;
		internal const int DEFAULT_HEIGHT = 1024;

		public static int width { get; private set; } = DEFAULT_WIDTH;
		public static int height { get; private set; } = DEFAULT_HEIGHT;

		// driver: window size in pixels
		public static void SetSize(int w, int h)
		{
			width = w;
			height = h;
		}
	}
}
