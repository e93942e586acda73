// Stands in for the Unity engine's GUISettings (skin-wide text field settings).
using System;

namespace UnityEngine {
	[Serializable]
	public class GUISettings {
		public bool doubleClickSelectsWord = true;
		public bool tripleClickSelectsLine = true;
		public Color cursorColor = Color.white;
		public float cursorFlashSpeed = -1f;
		public Color selectionColor = new Color(0.5f, 0.5f, 1f);
	}
}
