// The host's typed input turned into the engine's input state and GUI events, a frame at a time.
using System;
using UnityEngine;

namespace Host {

	public static class Gestures {

		/// <summary>Presses and releases the left mouse button at a point in GUI coordinates (y from the top).</summary>
		public static void Click(Vector2 gui) {
			Press(gui);
			Input.SetMouseButton(0, false);
			Event.Enqueue(Event.MouseUp(gui));
			EngineLoop.RunFrame();
			EngineLoop.RunFrame();
		}

		/// <summary>Drags with the left mouse button from one point to another over ten frames, then holds it there for ten
		/// more before letting go, as a hand waits for what it drags to arrive.</summary>
		public static void Drag(Vector2 from, Vector2 to) {
			Press(from);
			Vector2 last = from;
			for (int i = 1; i <= 10; i++) {
				Vector2 p = Vector2.Lerp(from, to, i / 10f);
				MoveTo(p);
				Event.Enqueue(Event.MouseDrag(p, p - last));
				last = p;
				EngineLoop.RunFrame();
			}
			for (int i = 0; i < 10; i++) EngineLoop.RunFrame();
			Input.SetMouseButton(0, false);
			Event.Enqueue(Event.MouseUp(to));
			EngineLoop.RunFrame();
		}

		/// <summary>Holds the named keys (engine KeyCode names) for one frame.</summary>
		public static void Keys(string[] names) {
			var keys = Array.ConvertAll(names, n => (KeyCode)Enum.Parse(typeof(KeyCode), n.Trim(), true));
			foreach (var k in keys) Input.SetKey(k, true);
			foreach (var k in keys) Event.Enqueue(Event.KeyDown(k));
			EngineLoop.RunFrame();
			foreach (var k in keys) Input.SetKey(k, false);
			EngineLoop.RunFrame();
		}

		/// <summary>Types text into the focused text field.</summary>
		public static void Type(string text) {
			foreach (char c in text) Event.Enqueue(Event.KeyDown(KeyCode.None, c));
			EngineLoop.RunFrame();
		}

		/// <summary>Turns the mouse scroll wheel for one frame, by notches (positive away from the user) at the pointer:
		/// the axis "Mouse ScrollWheel" (0.1 a notch) and a ScrollWheel GUI event (3 lines a notch, downward positive).</summary>
		public static void Wheel(float notches) {
			Vector3 m = Input.mousePosition;
			Input.SetAxis("Mouse ScrollWheel", notches * 0.1f);
			Event.Enqueue(Event.ScrollWheel(new Vector2(m.x, Screen.height - m.y), new Vector2(0, -3 * notches)));
			EngineLoop.RunFrame();
			Input.SetAxis("Mouse ScrollWheel", 0);
		}

		/// <summary>Moves the pointer to the point, then presses the left button in the next frame, as a hand does.</summary>
		private static void Press(Vector2 gui) {
			MoveTo(gui);
			EngineLoop.RunFrame();
			Input.SetMouseButton(0, true);
			Event.Enqueue(Event.MouseDown(gui));
			EngineLoop.RunFrame();
		}

		public static void MoveTo(Vector2 gui) {
			Input.SetMousePosition(new Vector3(gui.x, Screen.height - gui.y, 0));
		}
	}
}
