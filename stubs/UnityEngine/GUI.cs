// Stands in for the Unity engine's GUI (immediate mode GUI). Nothing is drawn: during the Repaint event each
// control is recorded in GUI.drawn (kind, screen rect, text) so the host can print the screen; buttons and
// toggles answer a MouseUp inside their rect, sliders a MouseDown and the drag that began on them, text fields the keys while focused.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	/// One thing the last Repaint pass drew: kind (label, box, button, toggle, textfield, textarea, password,
	/// slider, scrollbar, texture, window, group, area), rect in screen coordinates (y from the top), text.
	public class GUIDrawn {
		public string kind;
		public Rect rect;
		public string text;

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0} {3:0}x{4:0}] {5}", kind, rect.x, rect.y, rect.width, rect.height, text);
		}
	}

	public class GUI {
		public delegate void WindowFunction(int id);

		/// What the last Repaint pass drew, in drawing order (the frame loop clears it before the Repaint pass).
		public static List<GUIDrawn> drawn = new List<GUIDrawn>();

		private static GUISkin s_Skin;
		private static Matrix4x4 s_Matrix = Matrix4x4.identity;

		public static Color color = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;

		// Keyboard focus: the root-space rect of the focused text field.
		private static bool s_HasFocus;
		private static Rect s_FocusRect;
		// The root-space rect of the slider being dragged.
		private static bool s_Dragging;
		private static Rect s_DragRect;

		private class WindowState { public int id; public Rect rect; }
		private static readonly Stack<WindowState> s_Windows = new Stack<WindowState>();
		private static int s_DragWindowId = int.MinValue;

		private class ScrollState { public Rect position; public Rect rootPosition; public Rect viewRect; public Vector2 scroll; }
		private static readonly Stack<ScrollState> s_Scrolls = new Stack<ScrollState>();
		private static readonly Dictionary<Rect, Vector2> s_ScrollApply = new Dictionary<Rect, Vector2>();

		public static GUISkin skin {
			get { return s_Skin == null ? GUISkin.Default : s_Skin; }
			set { s_Skin = value; }
		}

		public static Matrix4x4 matrix { get { return s_Matrix; } set { s_Matrix = value; } }

		internal static void ResetState() {
			drawn.Clear();
			s_Skin = null;
			depth = 0;
			s_HasFocus = false;
			s_Dragging = false;
			s_Windows.Clear(); s_DragWindowId = int.MinValue;
			s_Scrolls.Clear(); s_ScrollApply.Clear();
		}

		// ---- recording and input helpers ----

		private static bool IsRepaint { get { return Event.current != null && Event.current.type == EventType.Repaint; } }

		internal static void Record(string kind, Rect position, string text) {
			if (!IsRepaint || !GUIUtility.Visible(position)) return;
			GUIDrawn d = new GUIDrawn();
			d.kind = kind;
			d.rect = GUIUtility.ToScreen(position);
			d.text = text ?? string.Empty;
			drawn.Add(d);
		}

		private static void Record(string kind, Rect position, GUIContent content) {
			if (content == null) content = GUIContent.none;
			Record(kind, position, content.RecordText);
		}

		private static GUIContent C(string text) { return new GUIContent(text); }
		private static GUIContent C(Texture image) { return new GUIContent(image); }
		private static GUIStyle S(GUIStyle style, GUIStyle fallback) { return style ?? fallback ?? GUIStyle.none; }

		/// A MouseDown inside is taken (the control becomes hot); a MouseUp inside answers true.
		private static bool DoButton(Rect position, GUIContent content, string kind) {
			int id = GUIUtility.GetControlID(FocusType.Passive);
			Record(kind, position, content);
			Event e = Event.current;
			if (e == null || !enabled) return false;
			if (e.type == EventType.MouseDown && GUIUtility.MouseIn(position)) {
				GUIUtility.hotControl = id;
				e.Use();
			} else if (e.type == EventType.MouseUp && GUIUtility.MouseIn(position)) {
				GUIUtility.hotControl = 0;
				e.Use();
				changed = true;
				return true;
			}
			return false;
		}

		// ---- Label, Box, DrawTexture ----

		public static void Label(Rect position, string text) { Label(position, C(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, C(image), skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, C(text), style); }
		/// <summary>
		/// The style argument is ignored, while Unity draws the content with it.
		/// </summary>
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("label", position, content); }

		public static void Box(Rect position, string text) { Box(position, C(text), skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, C(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("box", position, content); }

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) {
			if ((object)image == null || image == null) {
				if (IsRepaint) Debug.LogError("Texture is null");
				return;
			}
			Record("texture", position, image.name);
		}

		// ---- Button, Toggle ----

		public static bool Button(Rect position, string text) { return Button(position, C(text), skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, C(text), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return DoButton(position, content, "button"); }

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, C(text), skin.toggle); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) {
			if (DoButton(position, content, "toggle")) { value = !value; changed = true; }
			return value;
		}

		// ---- text fields ----

		public static string TextField(Rect position, string text) {
			if (text == null) text = string.Empty;
			GUIUtility.GetControlID(FocusType.Keyboard);
			Rect root = GUIUtility.ToRoot(position);
			bool focused = s_HasFocus && s_FocusRect == root;
			Event e = Event.current;
			if (e != null && enabled) {
				if (e.type == EventType.MouseDown && GUIUtility.MouseIn(position)) {
					s_HasFocus = true; s_FocusRect = root;
					e.Use();
				} else if (e.type == EventType.KeyDown && focused) {
					string before = text;
					// Only Backspace and typed characters are handled, always at the end of the
					// text, whereas Unity's text field also keeps a cursor and a selection and
					// handles arrow keys, Delete and the like.
					if (e.keyCode == KeyCode.Backspace) {
						if (text.Length > 0) text = text.Substring(0, text.Length - 1);
						e.Use();
					} else if (e.character != '\0') {
						char c = e.character;
						if (c == '\r') c = '\n';
						bool accept = !char.IsControl(c);
						if (accept) text += c;
						if (accept || c == '\n') e.Use();
					}
					if (text != before) changed = true;
				}
			}
			Record("textfield", position, text);
			return text;
		}

		// ---- sliders and scrollbars ----

		/// Value from the mouse position along the rect: start..end less the thumb size.
		private static float DoSlider(Rect position, float value, float size, float start, float end, bool horizontal, string kind) {
			int id = GUIUtility.GetControlID(FocusType.Passive);
			Event e = Event.current;
			if (e != null && enabled) {
				Rect root = GUIUtility.ToRoot(position);
				bool inside = GUIUtility.MouseIn(position);
				bool drag = e.type == EventType.MouseDrag && s_Dragging && s_DragRect == root;
				if ((e.type == EventType.MouseDown && inside) || drag) {
					if (e.type == EventType.MouseDown) { s_Dragging = true; s_DragRect = root; GUIUtility.hotControl = id; }
					Vector2 m = e.mousePosition;
					float t = horizontal ? (position.width > 0f ? (m.x - position.x) / position.width : 0f) : (position.height > 0f ? (m.y - position.y) / position.height : 0f);
					t = Mathf.Clamp01(t);
					float span = end - start;
					float range = span - Math.Sign(span) * Math.Min(Math.Abs(size), Math.Abs(span));
					float v = start + t * range;
					if (v != value) { value = v; changed = true; }
					e.Use();
				} else if (e.type == EventType.MouseUp && s_Dragging && s_DragRect == root) {
					s_Dragging = false;
					GUIUtility.hotControl = 0;
					e.Use();
				}
			}
			Record(kind, position, value.ToString("0.##", CultureInfo.InvariantCulture));
			return value;
		}

		/// <summary>
		/// The slider and thumb styles are ignored, while Unity uses them to draw and to size the
		/// thumb.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return DoSlider(position, value, 0f, leftValue, rightValue, true, "slider"); }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style) { return DoSlider(position, value, size, topValue, bottomValue, false, "scrollbar"); }

		// ---- groups and scroll views ----

		public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, C(text), style); }
		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) {
			if (content != null && content.RecordText.Length > 0) Record("group", position, content);
			Rect root = GUIUtility.ToRoot(position);
			GUIUtility.Push(root, root.position);
		}
		public static void EndGroup() { GUIUtility.Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return BeginScrollView(position, scrollPosition, viewRect, false, false, skin.horizontalScrollbar, skin.verticalScrollbar, skin.scrollView); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return BeginScrollView(position, scrollPosition, viewRect, false, false, horizontalScrollbar, verticalScrollbar, skin.scrollView); }
		/// Contents are offset by -scrollPosition - viewRect.position and clipped to position; scroll is kept within the view.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background) {
			GUIUtility.GetControlID(FocusType.Passive);
			Rect root = GUIUtility.ToRoot(position);
			Vector2 applied;
			if (s_ScrollApply.TryGetValue(root, out applied)) { scrollPosition = applied; s_ScrollApply.Remove(root); }
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Math.Max(viewRect.width - position.width, 0f));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Math.Max(viewRect.height - position.height, 0f));
			ScrollState s = new ScrollState();
			s.position = position; s.rootPosition = root; s.viewRect = viewRect; s.scroll = scrollPosition;
			s_Scrolls.Push(s);
			GUIUtility.Push(root, new Vector2(root.x - scrollPosition.x - viewRect.x, root.y - scrollPosition.y - viewRect.y));
			return scrollPosition;
		}
		public static void EndScrollView() { EndScrollView(true); }
		/// A scroll wheel event over the view is taken; it scrolls by 20 per step from the next event on.
		public static void EndScrollView(bool handleScrollWheel) {
			GUIUtility.Pop();
			if (s_Scrolls.Count == 0) return;
			ScrollState s = s_Scrolls.Pop();
			Event e = Event.current;
			if (handleScrollWheel && e != null && e.type == EventType.ScrollWheel && GUIUtility.MouseIn(s.position)) {
				Vector2 scroll = s.scroll;
				scroll.x = Mathf.Clamp(scroll.x + e.delta.x * 20f, 0f, Math.Max(s.viewRect.width - s.position.width, 0f));
				scroll.y = Mathf.Clamp(scroll.y + e.delta.y * 20f, 0f, Math.Max(s.viewRect.height - s.position.height, 0f));
				s_ScrollApply[s.rootPosition] = scroll;
				e.Use();
			}
		}

		// ---- windows ----

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return DoWindow(id, clientRect, func, C(text), style); }

		/// Records the window, then calls func(id) with GUI coordinates inside the window; returns the (dragged) rect.
		private static Rect DoWindow(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style) {
			style = S(style, skin.window);
			Record("window", clientRect, title != null ? title.text : string.Empty);
			WindowState w = new WindowState();
			w.id = id; w.rect = clientRect;
			s_Windows.Push(w);
			Rect root = GUIUtility.ToRoot(clientRect);
			GUIUtility.Push(root, root.position);
			GUILayoutUtility.BeginWindow(clientRect, style);
			try {
				// The window function runs at once, inside the caller's pass, unlike Unity, which
				// calls window functions after the rest of OnGUI.
				if (func != null) func(id);
			} finally {
				GUILayoutUtility.EndWindow();
				GUIUtility.Pop();
				s_Windows.Pop();
			}
			return w.rect;
		}

		/// Inside a window function: a MouseDown in position starts dragging the window; MouseDrag moves it.
		public static void DragWindow(Rect position) {
			if (s_Windows.Count == 0) return;
			WindowState w = s_Windows.Peek();
			Event e = Event.current;
			if (e == null) return;
			if (e.type == EventType.MouseDown && GUIUtility.MouseIn(position)) {
				s_DragWindowId = w.id;
				e.Use();
			} else if (e.type == EventType.MouseDrag && s_DragWindowId == w.id) {
				Vector3 d = matrix.inverse.MultiplyVector(new Vector3(e.delta.x, e.delta.y, 0f));
				w.rect.x += d.x;
				w.rect.y += d.y;
				e.Use();
			} else if (e.type == EventType.MouseUp && s_DragWindowId == w.id) {
				s_DragWindowId = int.MinValue;
				e.Use();
			}
		}
	}
}
