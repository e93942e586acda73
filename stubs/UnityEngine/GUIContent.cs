// Stands in for the Unity engine's GUIContent (text and image of a GUI control).
using System;

namespace UnityEngine {
	[Serializable]
	public class GUIContent {
		private string m_Text = string.Empty;
		private Texture m_Image;

		public static GUIContent none = new GUIContent(string.Empty);

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Texture image { get { return m_Image; } set { m_Image = value; } }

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
