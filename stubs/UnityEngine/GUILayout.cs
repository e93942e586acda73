// Stands in for the Unity engine's GUILayout (automatically laid out GUI controls; see GUILayoutUtility for the
// plain single-pass layout). Each control gets its rect from the layout, then acts as the GUI control of that name.
using System;

namespace UnityEngine {
	public class GUILayout {
		private static GUIContent C(string text) { return new GUIContent(text); }
		private static GUIContent C(Texture image) { return new GUIContent(image); }
		private static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options) {
			if (style == null) style = GUIStyle.none;
			return GUILayoutUtility.Place(style.CalcSize(content), style, options, content);
		}

		// ---- options ----
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Type.minHeight, minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Type.maxHeight, maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand ? 1f : 0f); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchHeight, expand ? 1f : 0f); }

		// ---- Label, Box ----
		public static void Label(string text, params GUILayoutOption[] options) { Label(C(text), GUI.skin.label, options); }
		public static void Label(Texture image, params GUILayoutOption[] options) { Label(C(image), GUI.skin.label, options); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { Label(content, GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(C(text), style, options); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { Label(C(image), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Place(content, style, options), content, style); }

		public static void Box(string text, params GUILayoutOption[] options) { Box(C(text), GUI.skin.box, options); }
		public static void Box(Texture image, params GUILayoutOption[] options) { Box(C(image), GUI.skin.box, options); }
		public static void Box(GUIContent content, params GUILayoutOption[] options) { Box(content, GUI.skin.box, options); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(C(text), style, options); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { Box(C(image), style, options); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Place(content, style, options), content, style); }

		// ---- Button, RepeatButton, Toggle ----
		public static bool Button(string text, params GUILayoutOption[] options) { return Button(C(text), GUI.skin.button, options); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(C(image), GUI.skin.button, options); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, GUI.skin.button, options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(C(text), style, options); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(C(image), style, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Place(content, style, options), content, style); }

		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return RepeatButton(C(text), GUI.skin.button, options); }
		public static bool RepeatButton(Texture image, params GUILayoutOption[] options) { return RepeatButton(C(image), GUI.skin.button, options); }
		public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options) { return RepeatButton(content, GUI.skin.button, options); }
		public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return RepeatButton(C(text), style, options); }
		public static bool RepeatButton(Texture image, GUIStyle style, params GUILayoutOption[] options) { return RepeatButton(C(image), style, options); }
		public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.RepeatButton(Place(content, style, options), content, style); }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, C(text), GUI.skin.toggle, options); }
		public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options) { return Toggle(value, C(image), GUI.skin.toggle, options); }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return Toggle(value, content, GUI.skin.toggle, options); }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, C(text), style, options); }
		public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, C(image), style, options); }
		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Toggle(Place(content, style, options), value, content, style); }

		// ---- text fields ----
		public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, -1, GUI.skin.textField, options); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return TextField(text, maxLength, GUI.skin.textField, options); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.TextField(Place(C(text), style, options), text, maxLength, style); }

		public static string TextArea(string text, params GUILayoutOption[] options) { return TextArea(text, -1, GUI.skin.textArea, options); }
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return TextArea(text, maxLength, GUI.skin.textArea, options); }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return TextArea(text, -1, style, options); }
		public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.TextArea(Place(C(text), style, options), text, maxLength, style); }

		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return PasswordField(password, maskChar, -1, GUI.skin.textField, options); }
		public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options) { return PasswordField(password, maskChar, maxLength, GUI.skin.textField, options); }
		public static string PasswordField(string password, char maskChar, GUIStyle style, params GUILayoutOption[] options) { return PasswordField(password, maskChar, -1, style, options); }
		public static string PasswordField(string password, char maskChar, int maxLength, GUIStyle style, params GUILayoutOption[] options) {
			return GUI.PasswordField(Place(C(new string(maskChar, (password ?? string.Empty).Length)), style, options), password, maskChar, maxLength, style);
		}

		// ---- sliders and scrollbars ----
		/// Base size of a slider or scrollbar along its length when nothing else decides it.
		private const float BarLength = 100f;

		private static Rect PlaceBar(bool horizontal, GUIStyle bar, GUIStyle thumb, GUILayoutOption[] options) {
			if (bar == null) bar = GUIStyle.none;
			if (thumb == null) thumb = GUIStyle.none;
			float across = horizontal ? Math.Max(bar.fixedHeight, thumb.fixedHeight) : Math.Max(bar.fixedWidth, thumb.fixedWidth);
			if (across == 0f) across = bar.lineHeight;
			return GUILayoutUtility.Place(horizontal ? new Vector2(BarLength, across) : new Vector2(across, BarLength), bar, options, null);
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return HorizontalSlider(value, leftValue, rightValue, GUI.skin.horizontalSlider, GUI.skin.horizontalSliderThumb, options); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) {
			return GUI.HorizontalSlider(PlaceBar(true, slider, thumb, options), value, leftValue, rightValue, slider, thumb);
		}
		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) { return VerticalSlider(value, topValue, bottomValue, GUI.skin.verticalSlider, GUI.skin.verticalSliderThumb, options); }
		public static float VerticalSlider(float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) {
			return GUI.VerticalSlider(PlaceBar(false, slider, thumb, options), value, topValue, bottomValue, slider, thumb);
		}
		public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, params GUILayoutOption[] options) { return HorizontalScrollbar(value, size, leftValue, rightValue, GUI.skin.horizontalScrollbar, options); }
		public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, GUIStyle style, params GUILayoutOption[] options) {
			return GUI.HorizontalScrollbar(PlaceBar(true, style, GUI.skin.horizontalScrollbarThumb, options), value, size, leftValue, rightValue, style);
		}
		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, params GUILayoutOption[] options) { return VerticalScrollbar(value, size, topValue, bottomValue, GUI.skin.verticalScrollbar, options); }
		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, GUIStyle style, params GUILayoutOption[] options) {
			return GUI.VerticalScrollbar(PlaceBar(false, style, GUI.skin.verticalScrollbarThumb, options), value, size, topValue, bottomValue, style);
		}

		// ---- SelectionGrid, Toolbar ----
		private static GUIContent[] Contents(string[] texts) { GUIContent[] c = new GUIContent[texts.Length]; for (int i = 0; i < texts.Length; i++) c[i] = C(texts[i]); return c; }
		private static GUIContent[] Contents(Texture[] images) { GUIContent[] c = new GUIContent[images.Length]; for (int i = 0; i < images.Length; i++) c[i] = C(images[i]); return c; }

		private static int DoGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, GUILayoutOption[] options) {
			if (style == null) style = GUI.skin.button;
			int n = contents.Length;
			if (xCount <= 0) xCount = 1;
			int rows = Math.Max(1, (n + xCount - 1) / xCount);
			Vector2 cell = Vector2.zero;
			foreach (GUIContent c in contents) cell = Vector2.Max(cell, style.CalcSize(c));
			float spacingX = Math.Max(style.margin.left, style.margin.right), spacingY = Math.Max(style.margin.top, style.margin.bottom);
			Vector2 size = new Vector2(cell.x * xCount + spacingX * (xCount - 1), cell.y * rows + spacingY * (rows - 1));
			Rect r = GUILayoutUtility.Place(size, style, options, null);
			return GUI.DoGrid(r, selected, contents, xCount, style);
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return DoGrid(selected, Contents(texts), xCount, null, options); }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options) { return DoGrid(selected, Contents(images), xCount, null, options); }
		public static int SelectionGrid(int selected, GUIContent[] content, int xCount, params GUILayoutOption[] options) { return DoGrid(selected, content, xCount, null, options); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return DoGrid(selected, Contents(texts), xCount, style, options); }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] options) { return DoGrid(selected, Contents(images), xCount, style, options); }
		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] options) { return DoGrid(selected, contents, xCount, style, options); }

		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return DoGrid(selected, Contents(texts), texts.Length, null, options); }
		public static int Toolbar(int selected, Texture[] images, params GUILayoutOption[] options) { return DoGrid(selected, Contents(images), images.Length, null, options); }
		public static int Toolbar(int selected, GUIContent[] content, params GUILayoutOption[] options) { return DoGrid(selected, content, content.Length, null, options); }
		public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return DoGrid(selected, Contents(texts), texts.Length, style, options); }
		public static int Toolbar(int selected, Texture[] images, GUIStyle style, params GUILayoutOption[] options) { return DoGrid(selected, Contents(images), images.Length, style, options); }
		public static int Toolbar(int selected, GUIContent[] contents, GUIStyle style, params GUILayoutOption[] options) { return DoGrid(selected, contents, contents.Length, style, options); }

		// ---- spacing ----
		public static void Space(float pixels) { GUILayoutUtility.Space(pixels); }
		/// Takes a share of the room the group's content left (see GUILayoutUtility).
		public static void FlexibleSpace() { GUILayoutUtility.FlexibleSpace(); }

		// ---- groups ----
		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginHorizontal(GUIContent.none, GUIStyle.none, options); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(GUIContent.none, style, options); }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(C(text), style, options); }
		public static void BeginHorizontal(Texture image, GUIStyle style, params GUILayoutOption[] options) { BeginHorizontal(C(image), style, options); }
		public static void BeginHorizontal(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, content, style, options); }
		public static void EndHorizontal() { GUILayoutUtility.EndGroup(); }

		public static void BeginVertical(params GUILayoutOption[] options) { BeginVertical(GUIContent.none, GUIStyle.none, options); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { BeginVertical(GUIContent.none, style, options); }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { BeginVertical(C(text), style, options); }
		public static void BeginVertical(Texture image, GUIStyle style, params GUILayoutOption[] options) { BeginVertical(C(image), style, options); }
		public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, content, style, options); }
		public static void EndVertical() { GUILayoutUtility.EndGroup(); }

		public static void BeginArea(Rect screenRect) { BeginArea(screenRect, GUIContent.none, GUIStyle.none); }
		public static void BeginArea(Rect screenRect, string text) { BeginArea(screenRect, C(text), GUIStyle.none); }
		public static void BeginArea(Rect screenRect, Texture image) { BeginArea(screenRect, C(image), GUIStyle.none); }
		public static void BeginArea(Rect screenRect, GUIContent content) { BeginArea(screenRect, content, GUIStyle.none); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect, GUIContent.none, style); }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { BeginArea(screenRect, C(text), style); }
		public static void BeginArea(Rect screenRect, Texture image, GUIStyle style) { BeginArea(screenRect, C(image), style); }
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

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return GUILayoutUtility.BeginScrollView(scrollPosition, false, false, null, null, GUI.skin.scrollView, options); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return GUILayoutUtility.BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, null, null, GUI.skin.scrollView, options); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return GUILayoutUtility.BeginScrollView(scrollPosition, false, false, horizontalScrollbar, verticalScrollbar, GUI.skin.scrollView, options); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return GUILayoutUtility.BeginScrollView(scrollPosition, false, false, null, null, style, null); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return GUILayoutUtility.BeginScrollView(scrollPosition, false, false, null, null, style, options); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return GUILayoutUtility.BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, horizontalScrollbar, verticalScrollbar, GUI.skin.scrollView, options); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options) { return GUILayoutUtility.BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, horizontalScrollbar, verticalScrollbar, background, options); }
		public static void EndScrollView() { GUILayoutUtility.EndScrollView(true); }
	}
}
