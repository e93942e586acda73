// Stand-in for UnityEngine's screen-space GUI elements of Unity 4: GUILayer, GUIElement, GUITexture, GUIText.
// Nothing is drawn: they keep their values; hit tests use the element's rectangle on the screen.
using System.Collections.Generic;

namespace UnityEngine {
	/// The camera component that draws GUIElements; HitTest finds the element under a screen point.
	public class GUILayer : Behaviour {
		/// The enabled element on an active object under the screen point (the nearest, by z, when several).
		public GUIElement HitTest(Vector3 screenPosition) {
			GUIElement best = null;
			foreach (Object o in Object.FindObjectsOfType(typeof(GUIElement))) {
				GUIElement e = o as GUIElement;
				if (e == null || !e.enabled || !e.gameObject.activeInHierarchy || !e.HitTest(screenPosition)) continue;
				if (best == null || e.transform.position.z > best.transform.position.z) best = e;
			}
			return best;
		}
	}

	public class GUIElement : Behaviour {
		/// The element's rectangle on the screen (pixels, origin bottom left).
		public virtual Rect GetScreenRect() { return GetScreenRect(null); }

		public virtual Rect GetScreenRect(Camera camera) { return new Rect(0f, 0f, 0f, 0f); }

		public bool HitTest(Vector3 screenPosition) {
			return GetScreenRect(null).Contains(new Vector2(screenPosition.x, screenPosition.y));
		}
	}

	public class GUITexture : GUIElement {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset = new Rect(0f, 0f, 0f, 0f);
		public RectOffset border = new RectOffset(0, 0, 0, 0);

		/// The transform's x/y place it on the screen (0..1), its scale sizes it in screen fractions around that
		/// point, and pixelInset adds pixels.
		public override Rect GetScreenRect(Camera camera) {
			float sw = Screen.width, sh = Screen.height;
			if (camera != null) {
				Rect p = camera.pixelRect;
				sw = p.width;
				sh = p.height;
			}
			Vector3 pos = transform.position, scale = transform.localScale;
			return new Rect(pos.x * sw - scale.x * sw * 0.5f + pixelInset.x, pos.y * sh - scale.y * sh * 0.5f + pixelInset.y,
				scale.x * sw + pixelInset.width, scale.y * sh + pixelInset.height);
		}
	}

	public class GUIText : GUIElement {
		public string text = "";
		public int fontSize;
		public FontStyle fontStyle = FontStyle.Normal;
		/// The text's own material of the text shader (the engine gives the font's material when none is set).
		public Material material = new Material(Shader.Find("GUI/Text Shader"));
		public Vector2 pixelOffset;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float lineSpacing = 1f;

		/// The text's rectangle: placed at the transform's screen point and anchored there, sized with the GUI's
		/// plain metric (about half the font size per character, 1.2 font sizes per line).
		public override Rect GetScreenRect(Camera camera) {
			float sw = Screen.width, sh = Screen.height;
			float size = fontSize > 0 ? fontSize : 16f;
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) if (l.Length > longest) longest = l.Length;
			float w = longest * size * 0.5f, h = lines.Length * size * 1.2f * lineSpacing;
			Vector3 pos = transform.position;
			float x = pos.x * sw + pixelOffset.x, y = pos.y * sh + pixelOffset.y;
			int anchorIndex = (int)anchor;
			int column = anchorIndex % 3, row = anchorIndex / 3;
			x -= column * w * 0.5f;
			y -= (2 - row) * h * 0.5f;
			return new Rect(x, y, w, h);
		}
	}
}
