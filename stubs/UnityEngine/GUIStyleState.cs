// Stands in for the Unity engine's GUIStyleState (background texture and text colour of one style state).
using System;

namespace UnityEngine {
	[Serializable]
	public class GUIStyleState {
		public Texture2D background;
		public Texture2D[] scaledBackgrounds;
		public Color textColor = Color.black;

		public GUIStyleState() { }

		internal GUIStyleState Copy() {
			GUIStyleState s = new GUIStyleState();
			s.background = background;
			s.scaledBackgrounds = scaledBackgrounds;
			s.textColor = textColor;
			return s;
		}
	}
}
