// Stands in for the Unity engine's GUISkin (the set of styles the GUI draws with; a default skin stands in
// for the engine's built-in one).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Serializable]
	public class GUISkin : ScriptableObject {
		public Font font;
		public GUIStyle box;
		public GUIStyle label;
		public GUIStyle textField;
		public GUIStyle textArea;
		public GUIStyle button;
		public GUIStyle toggle;
		public GUIStyle window;
		public GUIStyle horizontalSlider;
		public GUIStyle horizontalSliderThumb;
		public GUIStyle verticalSlider;
		public GUIStyle verticalSliderThumb;
		public GUIStyle horizontalScrollbar;
		public GUIStyle horizontalScrollbarThumb;
		public GUIStyle horizontalScrollbarLeftButton;
		public GUIStyle horizontalScrollbarRightButton;
		public GUIStyle verticalScrollbar;
		public GUIStyle verticalScrollbarThumb;
		public GUIStyle verticalScrollbarUpButton;
		public GUIStyle verticalScrollbarDownButton;
		public GUIStyle scrollView;
		public GUIStyle[] customStyles = new GUIStyle[0];

		private static GUISkin s_Default;
		private HashSet<string> m_Missing = new HashSet<string>();

		private static GUIStyle Make(string name, RectOffset padding, RectOffset margin, TextAnchor alignment, bool wordWrap, float fixedWidth, float fixedHeight) {
			GUIStyle s = new GUIStyle();
			s.name = name;
			s.padding = padding;
			s.margin = margin;
			s.alignment = alignment;
			s.wordWrap = wordWrap;
			s.fixedWidth = fixedWidth;
			s.fixedHeight = fixedHeight;
			s.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1f);
			return s;
		}

		public GUISkin() {
			box = Make("box", new RectOffset(4, 4, 4, 4), new RectOffset(4, 4, 4, 4), TextAnchor.UpperCenter, false, 0f, 0f);
			label = Make("label", new RectOffset(2, 2, 1, 2), new RectOffset(4, 4, 2, 2), TextAnchor.UpperLeft, true, 0f, 0f);
			textField = Make("textfield", new RectOffset(3, 3, 3, 3), new RectOffset(4, 4, 2, 2), TextAnchor.UpperLeft, false, 0f, 0f);
			textArea = Make("textarea", new RectOffset(3, 3, 3, 3), new RectOffset(4, 4, 2, 2), TextAnchor.UpperLeft, true, 0f, 0f);
			button = Make("button", new RectOffset(6, 6, 3, 3), new RectOffset(4, 4, 2, 2), TextAnchor.MiddleCenter, false, 0f, 0f);
			toggle = Make("toggle", new RectOffset(15, 0, 3, 0), new RectOffset(4, 4, 2, 2), TextAnchor.UpperLeft, false, 0f, 0f);
			window = Make("window", new RectOffset(8, 8, 20, 8), new RectOffset(0, 0, 0, 0), TextAnchor.UpperCenter, false, 0f, 0f);
			horizontalSlider = Make("horizontalslider", new RectOffset(-1, -1, 0, 0), new RectOffset(4, 4, 4, 4), TextAnchor.UpperLeft, false, 0f, 12f);
			horizontalSliderThumb = Make("horizontalsliderthumb", new RectOffset(7, 7, 0, 0), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 10f, 12f);
			verticalSlider = Make("verticalslider", new RectOffset(0, 0, -1, -1), new RectOffset(4, 4, 4, 4), TextAnchor.UpperLeft, false, 12f, 0f);
			verticalSliderThumb = Make("verticalsliderthumb", new RectOffset(0, 0, 7, 7), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 12f, 10f);
			horizontalScrollbar = Make("horizontalscrollbar", new RectOffset(0, 0, 0, 0), new RectOffset(4, 4, 1, 4), TextAnchor.UpperLeft, false, 0f, 15f);
			horizontalScrollbarThumb = Make("horizontalscrollbarthumb", new RectOffset(6, 6, 0, 0), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 0f, 13f);
			horizontalScrollbarLeftButton = Make("horizontalscrollbarleftbutton", new RectOffset(0, 0, 0, 0), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 0f, 0f);
			horizontalScrollbarRightButton = Make("horizontalscrollbarrightbutton", new RectOffset(0, 0, 0, 0), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 0f, 0f);
			verticalScrollbar = Make("verticalscrollbar", new RectOffset(0, 0, 0, 0), new RectOffset(1, 4, 4, 4), TextAnchor.UpperLeft, false, 15f, 0f);
			verticalScrollbarThumb = Make("verticalscrollbarthumb", new RectOffset(0, 0, 6, 6), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 13f, 0f);
			verticalScrollbarUpButton = Make("verticalscrollbarupbutton", new RectOffset(0, 0, 0, 0), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 0f, 0f);
			verticalScrollbarDownButton = Make("verticalscrollbardownbutton", new RectOffset(0, 0, 0, 0), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 0f, 0f);
			scrollView = Make("scrollview", new RectOffset(0, 0, 0, 0), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false, 0f, 0f);
		}

		/// The skin GUI.skin gives when none is set.
		internal static GUISkin Default {
			get {
				if ((object)s_Default == null) { s_Default = new GUISkin(); s_Default.name = "GameSkin"; }
				return s_Default;
			}
		}

		private IEnumerable<GUIStyle> Builtins() {
			yield return box; yield return label; yield return textField; yield return textArea; yield return button;
			yield return toggle; yield return window; yield return horizontalSlider; yield return horizontalSliderThumb;
			yield return verticalSlider; yield return verticalSliderThumb; yield return horizontalScrollbar;
			yield return horizontalScrollbarThumb; yield return horizontalScrollbarLeftButton; yield return horizontalScrollbarRightButton;
			yield return verticalScrollbar; yield return verticalScrollbarThumb; yield return verticalScrollbarUpButton;
			yield return verticalScrollbarDownButton; yield return scrollView;
		}

		/// The builtin or custom style of that name (case does not matter), or null.
		public GUIStyle FindStyle(string styleName) {
			if (styleName == null) return null;
			foreach (GUIStyle s in Builtins())
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}

		/// As FindStyle, but a missing style gives GUIStyle.none and a warning (once per name).
		public GUIStyle GetStyle(string styleName) {
			GUIStyle s = FindStyle(styleName);
			if (s != null) return s;
			// A missing name is warned about only once per skin here, because m_Missing remembers
			// it. Unity logs the warning on every call.
			if (m_Missing.Add(styleName ?? string.Empty))
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "' " + (Event.current != null ? Event.current.type.ToString() : "<called outside OnGUI>"));
			return GUIStyle.none;
		}
	}
}
