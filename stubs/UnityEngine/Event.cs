// Stands in for the Unity engine's Event (the GUI event OnGUI handles). The host and tests queue events with
// Enqueue; the frame loop takes them with TakePending and hands each to OnGUI through Event.current (a Layout before each), then a Layout and a Repaint.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Event {
		private static Event s_Current;
		private static readonly List<Event> s_Pending = new List<Event>();

		public EventType type;
		public Vector2 delta;
		public int button;
		public KeyCode keyCode;
		public char character;
		/// Mouse position in screen GUI coordinates (y from the top), before GUI.matrix and group offsets.
		internal Vector2 screenMousePosition;

		public Event() { type = EventType.Layout; }

		/// The event being handled by OnGUI; setting it starts a new GUI event pass (control ids, groups and layout reset).
		public static Event current {
			get { return s_Current; }
			set { s_Current = value; GUIUtility.BeginEvent(); }
		}

		/// Mouse position in the current GUI space (after GUI.matrix, groups, windows and scroll views).
		public Vector2 mousePosition {
			get { return GUIUtility.ScreenToGUIPoint(screenMousePosition); }
			set { screenMousePosition = GUIUtility.GUIToScreenPoint(value); }
		}

		public bool isKey { get { EventType t = type; return t == EventType.KeyDown || t == EventType.KeyUp; } }

		/// Marks the event as handled; Repaint and Layout events can't be used.
		public void Use() {
			if (type == EventType.Repaint || type == EventType.Layout) {
				Debug.LogWarning("Event.Use() should not be called for events of type " + type);
				return;
			}
			type = EventType.Used;
		}

		/// Queues an event for the next frame's GUI pass.
		public static void Enqueue(Event e) { lock (s_Pending) s_Pending.Add(e); }

		/// The queued events, in order; the queue is emptied.
		public static List<Event> TakePending() {
			lock (s_Pending) {
				List<Event> list = new List<Event>(s_Pending);
				s_Pending.Clear();
				return list;
			}
		}

		/// Empties the queue (EngineLoop.Reset).
		public static void ClearPending() { lock (s_Pending) s_Pending.Clear(); }

		private static Event Make(EventType t, Vector2 screenPosition) {
			Event e = new Event();
			e.type = t; e.screenMousePosition = screenPosition;
			return e;
		}
		/// Helpers for the host and tests; positions are screen GUI coordinates (y from the top).
		public static Event MouseDown(Vector2 position, int button = 0) { Event e = Make(EventType.MouseDown, position); e.button = button; return e; }
		public static Event MouseUp(Vector2 position, int button = 0) { Event e = Make(EventType.MouseUp, position); e.button = button; return e; }
		public static Event MouseDrag(Vector2 position, Vector2 delta, int button = 0) { Event e = Make(EventType.MouseDrag, position); e.button = button; e.delta = delta; return e; }
		public static Event ScrollWheel(Vector2 position, Vector2 delta) { Event e = Make(EventType.ScrollWheel, position); e.delta = delta; return e; }
		public static Event KeyDown(KeyCode key, char character = '\0') {
			Event e = Make(EventType.KeyDown, Vector2.zero); e.keyCode = key; e.character = character; return e;
		}
		public static Event Layout(Vector2 position) { return Make(EventType.Layout, position); }
		public static Event Repaint(Vector2 position = default(Vector2)) { return Make(EventType.Repaint, position); }

		public override string ToString() { return "Event:" + type + (isKey ? " " + keyCode + " '" + character + "'" : " " + screenMousePosition); }
	}
}
