// Stands in for the Unity engine's GUIContent (text, image and tooltip of a GUI control).
using System;

namespace UnityEngine {
	[Serializable]
	public class GUIContent {
		private string m_Text = string.Empty;
		private Texture m_Image;
		private string m_Tooltip = string.Empty;

		public static GUIContent none = new GUIContent(string.Empty);

		public GUIContent() { }
		public GUIContent(string text) : this(text, null, string.Empty) { }
		public GUIContent(Texture image) : this(string.Empty, image, string.Empty) { }
		public GUIContent(string text, Texture image) : this(text, image, string.Empty) { }
		public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
		public GUIContent(Texture image, string tooltip) : this(string.Empty, image, tooltip) { }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { m_Text = src.m_Text; m_Image = src.m_Image; m_Tooltip = src.m_Tooltip; }

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Texture image { get { return m_Image; } set { m_Image = value; } }
		public string tooltip { get { return m_Tooltip; } set { m_Tooltip = value ?? string.Empty; } }

		/// The text the GUI record shows: the text, else the image's name.
		internal string RecordText {
			get {
				if (!string.IsNullOrEmpty(m_Text)) return m_Text;
				if ((object)m_Image != null && m_Image != null) return m_Image.name ?? string.Empty;
				return string.Empty;
			}
		}
	}
}
