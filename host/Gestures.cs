// The host's typed input turned into the engine's input state and GUI events, a frame at a time.
using System;
using UnityEngine;

namespace Host {

	public static class Gestures {

		/// <summary>Presses and releases the left mouse button at a point in GUI coordinates (y from the top).</summary>
		public static void Click(Vector2 gui) {
			MoveTo(gui);
			Input.SetMouseButton(0, true);
			Event.Enqueue(Event.MouseDown(gui));
			EngineLoop.RunFrame();
			Input.SetMouseButton(0, false);
			Event.Enqueue(Event.MouseUp(gui));
			EngineLoop.RunFrame();
			EngineLoop.RunFrame();
		}

		/// <summary>Drags with the left mouse button from one point to another over ten frames.</summary>
		public static void Drag(Vector2 from, Vector2 to) {
			MoveTo(from);
			Input.SetMouseButton(0, true);
			Event.Enqueue(Event.MouseDown(from));
			EngineLoop.RunFrame();
			Vector2 last = from;
			for (int i = 1; i <= 10; i++) {
				Vector2 p = Vector2.Lerp(from, to, i / 10f);
				MoveTo(p);
				Event.Enqueue(Event.MouseDrag(p, p - last));
				last = p;
				EngineLoop.RunFrame();
			}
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

		private static void MoveTo(Vector2 gui) {
			Input.SetMousePosition(new Vector3(gui.x, Screen.height - gui.y, 0));
		}
	}
}
