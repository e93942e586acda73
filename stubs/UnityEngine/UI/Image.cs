// Stands in for the Unity engine's UnityEngine.UI.Image (a UI image component; only its sprite and fill amount are kept).
using System;

namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		private float m_FillAmount = 1f;

		/// The image shown.
		public Sprite sprite;

		/// How much of the image shows, 0..1.
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}
}
