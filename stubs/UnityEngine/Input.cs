// Stands in for the Unity engine's Input: static state that the host and tests set through the public helpers below
// (SetKey, PressKey, SetMouseButton, PressMouseButton, SetMousePosition, SetAxis).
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

		public static Vector3 acceleration;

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

		/// <summary>Characters typed this frame.</summary>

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
		}

		internal static void Reset() {
			held.Clear(); down.Clear(); up.Clear(); releaseNextFrame.Clear(); axes.Clear(); buttonsLastFrame.Clear();
			m_mousePosition = Vector3.zero; lastFrameMousePosition = Vector3.zero; m_touches = new Touch[0];
			acceleration = Vector3.zero;
		}

		// ---- keys ----

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return m_mousePosition; } }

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
