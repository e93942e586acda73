// Stands in for the Unity engine's GUILayout (automatically laid out GUI controls; see GUILayoutUtility for the
// plain single-pass layout). Each control gets its rect from the layout, then acts as the GUI control of that name.
using System;

namespace UnityEngine {
	public class GUILayout {
		private static GUIContent C(string text) { return new GUIContent(text); }
		private static GUIContent C(Texture image) { return new GUIContent(image); }
		/// <summary>
		/// Each control's rect comes from a single pass that places it as soon as it is called.
		/// Unity instead lays out all controls during the Layout event and hands the rects back in
		/// later events.
		/// </summary>
		private static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options) {
			if (style == null) style = GUIStyle.none;
			return GUILayoutUtility.Place(style.CalcSize(content), style, options, content);
		}

		// ---- options ----
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Type.minHeight, minHeight); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchHeight, expand ? 1f : 0f); }

		// ---- Label, Box ----
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(C(text), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Place(content, style, options), content, style); }

		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(C(text), style, options); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { Box(C(image), style, options); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Place(content, style, options), content, style); }

		// ---- Button ----
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(C(text), style, options); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(C(image), style, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Place(content, style, options), content, style); }

		// ---- sliders and scrollbars ----
		/// Base size of a slider or scrollbar along its length when nothing else decides it.
		private const float BarLength = 100f;

		/// <summary>
		/// A bar's length is a fixed base of BarLength pixels before the options apply. Unity
		/// measures the slider or scrollbar style with sample text instead.
		/// </summary>
		private static Rect PlaceBar(bool horizontal, GUIStyle bar, GUIStyle thumb, GUILayoutOption[] options) {
			if (bar == null) bar = GUIStyle.none;
			if (thumb == null) thumb = GUIStyle.none;
			float across = horizontal ? Math.Max(bar.fixedHeight, thumb.fixedHeight) : Math.Max(bar.fixedWidth, thumb.fixedWidth);
			if (across == 0f) across = bar.lineHeight;
			return GUILayoutUtility.Place(horizontal ? new Vector2(BarLength, across) : new Vector2(across, BarLength), bar, options, null);
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) {
			return GUI.HorizontalSlider(PlaceBar(true, slider, thumb, options), value, leftValue, rightValue, slider, thumb);
		}
		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, GUIStyle style, params GUILayoutOption[] options) {
			return GUI.VerticalScrollbar(PlaceBar(false, style, GUI.skin.verticalScrollbarThumb, options), value, size, topValue, bottomValue, style);
		}

		// ---- spacing ----
		public static void Space(float pixels) { GUILayoutUtility.Space(pixels); }
		/// Takes a share of the room the group's content left (see GUILayoutUtility).
		public static void FlexibleSpace() { GUILayoutUtility.FlexibleSpace(); }

		// ---- groups ----
		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginHorizontal(GUIContent.none, GUIStyle.none, options); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(GUIContent.none, style, options); }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(C(text), style, options); }
		public static void BeginHorizontal(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, content, style, options); }
		public static void EndHorizontal() { GUILayoutUtility.EndGroup(); }

		public static void BeginVertical(params GUILayoutOption[] options) { BeginVertical(GUIContent.none, GUIStyle.none, options); }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { BeginVertical(C(text), style, options); }
		public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, content, style, options); }
		public static void EndVertical() { GUILayoutUtility.EndGroup(); }

		public static void BeginArea(Rect screenRect) { BeginArea(screenRect, GUIContent.none, GUIStyle.none); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect, GUIContent.none, style); }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { BeginArea(screenRect, C(text), style); }
		/// A fixed-position group (as GUI.BeginGroup) in which a new vertical layout starts.
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) {
			if (style == null) style = GUIStyle.none;
			GUI.BeginGroup(screenRect, content, style);
			GUILayoutUtility.BeginArea(screenRect, style);
		}
		public static void EndArea() {
			GUILayoutUtility.EndArea();
			GUI.EndGroup();
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return GUILayoutUtility.BeginScrollView(scrollPosition, false, false, horizontalScrollbar, verticalScrollbar, GUI.skin.scrollView, options); }
		public static void EndScrollView() { GUILayoutUtility.EndScrollView(true); }
	}
}
