// Stands in for the Unity engine's GUIStyle (how a GUI control looks; sizes by a plain text metric:
// a character is 0.6 x fontSize wide, a line 1.2 x fontSize high, fontSize 0 meaning 13).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine {
	[Serializable]
	public class GUIStyle {
		private string m_Name = string.Empty;
		private GUIStyleState m_Normal = new GUIStyleState(), m_Hover = new GUIStyleState(), m_Active = new GUIStyleState(), m_Focused = new GUIStyleState();
		private GUIStyleState m_OnNormal = new GUIStyleState(), m_OnHover = new GUIStyleState(), m_OnActive = new GUIStyleState(), m_OnFocused = new GUIStyleState();
		private RectOffset m_Border = new RectOffset(), m_Margin = new RectOffset(), m_Padding = new RectOffset(), m_Overflow = new RectOffset();

		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public TextClipping clipping;
		public Vector2 contentOffset;
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth = true;
		public bool stretchHeight;
		public ImagePosition imagePosition;

		private static GUIStyle s_None;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other) {
			if (other == null) return;
			m_Name = other.m_Name;
			m_Normal = other.m_Normal.Copy(); m_Hover = other.m_Hover.Copy(); m_Active = other.m_Active.Copy(); m_Focused = other.m_Focused.Copy();
			m_OnNormal = other.m_OnNormal.Copy(); m_OnHover = other.m_OnHover.Copy(); m_OnActive = other.m_OnActive.Copy(); m_OnFocused = other.m_OnFocused.Copy();
			m_Border = other.m_Border.Copy(); m_Margin = other.m_Margin.Copy(); m_Padding = other.m_Padding.Copy(); m_Overflow = other.m_Overflow.Copy();
			font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; clipping = other.clipping; contentOffset = other.contentOffset;
			fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			imagePosition = other.imagePosition;
		}

		public static GUIStyle none { get { if (s_None == null) s_None = new GUIStyle(); return s_None; } }

		public string name { get { return m_Name; } set { m_Name = value ?? string.Empty; } }
		/// <summary>
		/// Only normal, hover and active have properties in this stub, and of the offsets only
		/// border, margin and padding do; Unity also offers focused, onNormal, onHover, onActive,
		/// onFocused and overflow. The copy constructor still copies the other five states and
		/// overflow, but no member of this class reads them.
		/// </summary>
		public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
		public GUIStyleState hover { get { return m_Hover; } set { m_Hover = value; } }
		public GUIStyleState active { get { return m_Active; } set { m_Active = value; } }
		public RectOffset border { get { return m_Border; } set { m_Border = value; } }
		public RectOffset margin { get { return m_Margin; } set { m_Margin = value; } }
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

		/// Font size in use: the style's, else its font's, else 13.
		private float EffectiveFontSize {
			get {
				if (fontSize > 0) return fontSize;
				if ((object)font != null && font.fontSize > 0) return font.fontSize;
				return 13f;
			}
		}
		public float lineHeight { get { return EffectiveFontSize * 1.2f; } }
		private float CharWidth { get { return EffectiveFontSize * 0.6f; } }

		private static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

		private string PlainText(GUIContent content) {
			if (content == null || imagePosition == ImagePosition.ImageOnly) return string.Empty;
			string t = content.text ?? string.Empty;
			if (richText) t = s_Tags.Replace(t, string.Empty);
			return t;
		}

		private Vector2 ImageSize(GUIContent content) {
			if (content == null || imagePosition == ImagePosition.TextOnly) return Vector2.zero;
			Texture img = content.image;
			if ((object)img == null || img == null) return Vector2.zero;
			return new Vector2(img.width, img.height);
		}

		/// Lines of the text, each no wider than maxWidth (no limit when maxWidth <= 0).
		private List<string> Lines(string text, float maxWidth) {
			List<string> lines = new List<string>();
			foreach (string raw in text.Replace("\r\n", "\n").Split('\n')) {
				if (maxWidth <= 0f || raw.Length * CharWidth <= maxWidth) { lines.Add(raw); continue; }
				int perLine = Math.Max(1, (int)Math.Floor(maxWidth / CharWidth));
				string line = string.Empty;
				foreach (string word in raw.Split(' ')) {
					string w = word;
					string candidate = line.Length == 0 ? w : line + " " + w;
					if (candidate.Length <= perLine) { line = candidate; continue; }
					if (line.Length > 0) { lines.Add(line); line = string.Empty; }
					while (w.Length > perLine) { lines.Add(w.Substring(0, perLine)); w = w.Substring(perLine); }
					line = w;
				}
				lines.Add(line);
			}
			return lines;
		}

		private Vector2 TextSize(string text, float maxWidth) {
			List<string> lines = Lines(text, maxWidth);
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(longest * CharWidth, lines.Count * lineHeight);
		}

		private Vector2 Combine(Vector2 text, Vector2 image, bool hasText) {
			if (image == Vector2.zero) return text;
			if (!hasText) return image;
			if (imagePosition == ImagePosition.ImageAbove) return new Vector2(Math.Max(text.x, image.x), text.y + image.y);
			return new Vector2(text.x + image.x, Math.Max(text.y, image.y));
		}

		public Vector2 CalcSize(GUIContent content) {
			string text = PlainText(content);
			Vector2 size = Combine(TextSize(text, 0f), ImageSize(content), text.Length > 0 || imagePosition != ImagePosition.ImageOnly);
			size.x += padding.horizontal;
			size.y += padding.vertical;
			if (fixedWidth != 0f) size.x = fixedWidth;
			if (fixedHeight != 0f) size.y = fixedHeight;
			return size;
		}

		public float CalcHeight(GUIContent content, float width) {
			if (fixedHeight != 0f) return fixedHeight;
			string text = PlainText(content);
			Vector2 image = ImageSize(content);
			float textWidth = width - padding.horizontal;
			if (image != Vector2.zero && imagePosition == ImagePosition.ImageLeft) textWidth -= image.x;
			Vector2 t = TextSize(text, wordWrap ? Math.Max(textWidth, CharWidth) : 0f);
			return Combine(t, image, text.Length > 0 || imagePosition != ImagePosition.ImageOnly).y + padding.vertical;
		}

		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		public override string ToString() { return string.Format("GUIStyle '{0}'", m_Name); }
	}
}
