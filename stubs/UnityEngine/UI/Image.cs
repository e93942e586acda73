// Stands in for the Unity engine's UnityEngine.UI.Image (a UI image component; only its sprite and fill amount are kept).
// Nothing is drawn: an enabled image with a sprite is recorded, by the sprite's name, while no main camera covers the
// screen (as a loading screen's canvas shows until the scene's camera takes over).
using System;

namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		private float m_FillAmount = 1f;

		/// The image shown.
		public Sprite sprite;

		/// How much of the image shows, 0..1.
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		void OnGUI() {
			if (sprite != null && Camera.main == null) GUI.Record("image", new Rect(0f, 0f, Screen.width, Screen.height), sprite.name);
		}
	}
}
