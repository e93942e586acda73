// Stands in for the Unity engine's GUIUtility (GUI matrix helpers, control ids, hot control), and
// holds the GUI pass state: the stack of group/window/scroll offsets and clips.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIUtility {
		public static int hotControl;
		/// The system clipboard's stand-in: a string kept here.
		public static string systemCopyBuffer = string.Empty;

		private static int s_ControlId;

		/// Offset of the current GUI space from the root GUI space (before GUI.matrix), and its clip in root space.
		internal static Vector2 s_Offset;
		internal static Rect s_Clip;
		private static readonly Stack<KeyValuePair<Vector2, Rect>> s_Stack = new Stack<KeyValuePair<Vector2, Rect>>();
		private static readonly Rect s_NoClip = new Rect(-1e7f, -1e7f, 2e7f, 2e7f);

		static GUIUtility() { s_Clip = s_NoClip; }

		/// Starts one event's GUI pass (called when Event.current is set): ids, GUI state, groups and layout start afresh.
		internal static void BeginEvent() {
			s_ControlId = 0;
			BeginGUI();
		}

		private static void ResetStacks() {
			s_Stack.Clear();
			s_Offset = Vector2.zero;
			s_Clip = s_NoClip;
			GUILayoutUtility.Reset();
		}

		/// Called by the frame loop before each behaviour's OnGUI, as the engine does: the GUI state
		/// (skin, colours, enabled, matrix, changed) and the groups and layout start afresh.
		public static void BeginGUI() {
			GUI.skin = null;
			GUI.color = Color.white;
			GUI.enabled = true;
			GUI.changed = false;
			GUI.matrix = Matrix4x4.identity;
			ResetStacks();
		}

		/// Forgets focus, hot control, windows and the record (EngineLoop.Reset).
		public static void ResetAll() {
			hotControl = 0;
			s_ControlId = 0;
			BeginGUI();
			GUI.ResetState();
			GUILayoutUtility.ClearCaches();
		}

		internal static void Push(Rect rootRect, Vector2 newOffset) {
			s_Stack.Push(new KeyValuePair<Vector2, Rect>(s_Offset, s_Clip));
			s_Clip = Intersect(s_Clip, rootRect);
			s_Offset = newOffset;
		}

		internal static void Pop() {
			if (s_Stack.Count == 0) return;
			KeyValuePair<Vector2, Rect> top = s_Stack.Pop();
			s_Offset = top.Key;
			s_Clip = top.Value;
		}

		private static Rect Intersect(Rect a, Rect b) {
			float x0 = Math.Max(a.xMin, b.xMin), y0 = Math.Max(a.yMin, b.yMin);
			float x1 = Math.Min(a.xMax, b.xMax), y1 = Math.Min(a.yMax, b.yMax);
			return Rect.MinMaxRect(x0, y0, Math.Max(x0, x1), Math.Max(y0, y1));
		}

		/// A rect of the current GUI space in root space.
		internal static Rect ToRoot(Rect r) { return new Rect(r.x + s_Offset.x, r.y + s_Offset.y, r.width, r.height); }

		/// A rect of the current GUI space on the screen (root space through GUI.matrix).
		internal static Rect ToScreen(Rect r) {
			Rect root = ToRoot(r);
			Matrix4x4 m = GUI.matrix;
			Vector3 a = m.MultiplyPoint3x4(new Vector3(root.xMin, root.yMin, 0f));
			Vector3 b = m.MultiplyPoint3x4(new Vector3(root.xMax, root.yMax, 0f));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}

		/// The current event's mouse position in root space.
		internal static Vector2 RootMouse() {
			Event e = Event.current;
			if (e == null) return new Vector2(float.NaN, float.NaN);
			return GUI.matrix.inverse.MultiplyPoint3x4(e.screenMousePosition);
		}

		/// True when the current event's mouse is inside the rect (current GUI space) and inside the clip.
		internal static bool MouseIn(Rect r) {
			Vector2 m = RootMouse();
			return ToRoot(r).Contains(m) && s_Clip.Contains(m);
		}

		/// True when the rect (current GUI space) is at least partly inside the clip.
		internal static bool Visible(Rect r) {
			Rect root = ToRoot(r);
			return root.xMax >= s_Clip.xMin && root.xMin <= s_Clip.xMax && root.yMax >= s_Clip.yMin && root.yMin <= s_Clip.yMax;
		}

		public static int GetControlID(FocusType focus) { return ++s_ControlId; }

		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) {
			return GUI.matrix.MultiplyPoint3x4(new Vector3(guiPoint.x + s_Offset.x, guiPoint.y + s_Offset.y, 0f));
		}
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) {
			Vector3 root = GUI.matrix.inverse.MultiplyPoint3x4(screenPoint);
			return new Vector2(root.x - s_Offset.x, root.y - s_Offset.y);
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) {
			Vector3 pivot = new Vector3(pivotPoint.x + s_Offset.x, pivotPoint.y + s_Offset.y, 0f);
			Matrix4x4 m = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}
	}
}
