// Stand-in for Unity's Input: keys, buttons, axes and the mouse as the host sets them for the coming frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		static HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>(), nextButtons = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>(), nextAxes = new Dictionary<string, float>();
		static Vector3 nextMouse;

		// ---- the host's side: state for the coming frame ----
		public static void SetKey(KeyCode key, bool down) { if (down) nextKeys.Add(key); else nextKeys.Remove(key); }
		public static void SetButton(string name, bool down) { if (down) nextButtons.Add(name); else nextButtons.Remove(name); }
		public static void SetAxis(string name, float value) { nextAxes[name] = value; }
		public static void ReleaseAll() { nextKeys.Clear(); nextButtons.Clear(); nextAxes.Clear(); }

		internal static void BeginFrame()
		{
			lastKeys = new HashSet<KeyCode>(keys); keys = new HashSet<KeyCode>(nextKeys);
			lastButtons = new HashSet<string>(buttons); buttons = new HashSet<string>(nextButtons);
			axes = new Dictionary<string, float>(nextAxes);
			mousePosition = nextMouse;
		}
		internal static void ResetState()
		{
			keys.Clear(); lastKeys.Clear(); nextKeys.Clear(); buttons.Clear(); lastButtons.Clear(); nextButtons.Clear();
			axes.Clear(); nextAxes.Clear(); nextMouse = mousePosition = Vector3.zero;
		}

		// ---- the game's side ----
		public static Vector3 mousePosition { get; private set; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An unknown name gives false here, in this and GetButtonDown, while Unity throws an
		/// ArgumentException for a button not set up in its input settings.
		/// </summary>
		public static bool GetButton(string name) { return buttons.Contains(name); }
		public static bool GetButtonDown(string name) { return buttons.Contains(name) && !lastButtons.Contains(name); }
		/// <summary>
		/// A name the host never set gives 0 here, while Unity throws an ArgumentException for an
		/// axis not set up in its input settings.
		/// </summary>
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow,
		F1 = 282, F2, F3, F4, F5,
		RightShift = 303, LeftShift,
		Mouse0 = 323,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
	}
}
