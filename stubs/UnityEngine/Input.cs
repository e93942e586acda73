// Stands in for the Unity engine's Input: static state that the host and tests set through the public helpers below
// (SetKey, PressKey, SetMouseButton, PressMouseButton, SetMousePosition, SetAxis, SetTouches, SetInputString).
// "Down"/"Up" marks last one frame: EngineLoop.RunFrame clears them at its end.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> up = new HashSet<KeyCode>();
		static HashSet<KeyCode> releaseNextFrame = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> buttonsLastFrame = new HashSet<string>();
		static Vector3 m_mousePosition;
		static Vector3 lastFrameMousePosition;
		static Touch[] m_touches = new Touch[0];
		static string m_inputString = "";

		public static Vector3 acceleration;
		public static bool multiTouchEnabled = true;
		public static bool simulateMouseWithTouches = true;
		public static bool mousePresent = true;
		public static bool compensateSensors = true;

		// ---- host-side helpers ----

		/// <summary>Holds or releases a key; a change marks it down or up for this frame.</summary>
		public static void SetKey(KeyCode key, bool pressed) {
			if (pressed) { if (held.Add(key)) down.Add(key); releaseNextFrame.Remove(key); }
			else if (held.Remove(key)) up.Add(key);
		}

		/// <summary>Key down this frame, released (up) the next.</summary>
		public static void PressKey(KeyCode key) { SetKey(key, true); releaseNextFrame.Add(key); }

		public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }

		/// <summary>Mouse button down this frame, released (up) the next.</summary>
		public static void PressMouseButton(int button) { PressKey(KeyCode.Mouse0 + button); }

		public static void SetMousePosition(Vector3 position) { m_mousePosition = position; }

		/// <summary>Sets an axis or button value ("Mouse X", "Horizontal", "Fire1", ...); it stays until set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void SetTouches(Touch[] touches) { m_touches = touches ?? new Touch[0]; }

		/// <summary>Characters typed this frame.</summary>
		public static void SetInputString(string text) { m_inputString = text ?? ""; }

		/// <summary>End of frame: clears this frame's down/up marks, releases pressed keys, remembers buttons and mouse.</summary>
		internal static void EndFrame() {
			buttonsLastFrame.Clear();
			foreach (string b in buttonNames) if (ButtonHeld(b)) buttonsLastFrame.Add(b);
			foreach (KeyValuePair<string, float> kv in axes) if (kv.Value != 0f) buttonsLastFrame.Add(kv.Key);
			down.Clear();
			up.Clear();
			foreach (KeyCode k in releaseNextFrame) if (held.Remove(k)) up.Add(k);
			releaseNextFrame.Clear();
			lastFrameMousePosition = m_mousePosition;
			m_inputString = "";
		}

		internal static void Reset() {
			held.Clear(); down.Clear(); up.Clear(); releaseNextFrame.Clear(); axes.Clear(); buttonsLastFrame.Clear();
			m_mousePosition = Vector3.zero; lastFrameMousePosition = Vector3.zero; m_touches = new Touch[0]; m_inputString = "";
			acceleration = Vector3.zero;
		}

		// ---- keys ----

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static string inputString { get { return m_inputString; } }
		public static Vector3 mousePosition { get { return m_mousePosition; } }

		/// <summary>The engine's key names: "a", "1", "[1]", "up", "left shift", "space", "f1", "mouse 0", ...</summary>
		static KeyCode KeyFromName(string name) {
			string n = name.ToLowerInvariant();
			if (n.Length == 1) {
				char c = n[0];
				if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
				if (c >= '0' && c <= '9') return KeyCode.Alpha0 + (c - '0');
			}
			if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9') return KeyCode.Keypad0 + (n[1] - '0');
			if (n.StartsWith("mouse ")) return KeyCode.Mouse0 + int.Parse(n.Substring(6));
			switch (n) {
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
				case "left cmd": return KeyCode.LeftCommand;
				case "right cmd": return KeyCode.RightCommand;
				case "enter": return KeyCode.KeypadEnter;
				case "[+]": return KeyCode.KeypadPlus;
				case "[-]": return KeyCode.KeypadMinus;
				case "[*]": return KeyCode.KeypadMultiply;
				case "[/]": return KeyCode.KeypadDivide;
				case "[.]": return KeyCode.KeypadPeriod;
				case "page up": return KeyCode.PageUp;
				case "page down": return KeyCode.PageDown;
				case "caps lock": return KeyCode.CapsLock;
			}
			KeyCode k;
			if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// ---- axes and buttons ----

		static readonly string[] buttonNames = { "Fire1", "Fire2", "Fire3", "Jump", "Submit", "Cancel" };

		static KeyCode[] ButtonKeys(string name) {
			switch (name) {
				case "Fire1": return new KeyCode[] { KeyCode.LeftControl, KeyCode.Mouse0 };
				case "Fire2": return new KeyCode[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
				case "Fire3": return new KeyCode[] { KeyCode.LeftCommand, KeyCode.Mouse2 };
				case "Jump": return new KeyCode[] { KeyCode.Space };
				case "Submit": return new KeyCode[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
				case "Cancel": return new KeyCode[] { KeyCode.Escape };
			}
			return new KeyCode[0];
		}

		static bool ButtonHeld(string name) {
			foreach (KeyCode k in ButtonKeys(name)) if (held.Contains(k)) return true;
			return false;
		}

		public static float GetAxis(string axisName) {
			float v;
			if (axes.TryGetValue(axisName, out v) && v != 0f) return v;
			switch (axisName) {
				case "Horizontal":
					return (held.Contains(KeyCode.RightArrow) || held.Contains(KeyCode.D) ? 1f : 0f) - (held.Contains(KeyCode.LeftArrow) || held.Contains(KeyCode.A) ? 1f : 0f);
				case "Vertical":
					return (held.Contains(KeyCode.UpArrow) || held.Contains(KeyCode.W) ? 1f : 0f) - (held.Contains(KeyCode.DownArrow) || held.Contains(KeyCode.S) ? 1f : 0f);
				case "Mouse X": return (m_mousePosition.x - lastFrameMousePosition.x) * 0.1f;
				case "Mouse Y": return (m_mousePosition.y - lastFrameMousePosition.y) * 0.1f;
			}
			return ButtonHeld(axisName) ? 1f : 0f;
		}

		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static bool GetButton(string buttonName) {
			float v;
			return (axes.TryGetValue(buttonName, out v) && v != 0f) || ButtonHeld(buttonName);
		}

		public static bool GetButtonDown(string buttonName) {
			if (GetButton(buttonName) && !buttonsLastFrame.Contains(buttonName)) return true;
			foreach (KeyCode k in ButtonKeys(buttonName)) if (down.Contains(k)) return true;
			return false;
		}

		public static bool GetButtonUp(string buttonName) {
			if (!GetButton(buttonName) && buttonsLastFrame.Contains(buttonName)) return true;
			foreach (KeyCode k in ButtonKeys(buttonName)) if (up.Contains(k)) return true;
			return false;
		}

		/// <summary>Clears the axes and buttons (and held keys), as the engine does.</summary>
		public static void ResetInputAxes() {
			axes.Clear(); held.Clear(); releaseNextFrame.Clear(); buttonsLastFrame.Clear();
		}

		// ---- touches ----

		public static int touchCount { get { return m_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])m_touches.Clone(); } }
		public static Touch GetTouch(int index) { return m_touches[index]; }
	}
}
