using System;
using UnityEngine;

/// <summary>
/// Information content that a window draws inside its own content area: its text.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Windows/Window Info")]
public class WindowInfo : MonoBehaviour {
	public string text = string.Empty;

	/// <summary>
	/// Lays out (and with draw, draws) the text at the top of rect and returns the rect it takes,
	/// margins included, in rect's coordinates.
	/// </summary>
	public virtual Rect Content(Rect rect, bool isRTL, Event e, bool draw) {
		GUIStyle style = GUI.skin.GetStyle("Quiz Game Question Label");
		string content = text;
		if (isRTL) content = kConverter.TextToRTL(content, rect.width, style);
		float textHeight = style.CalcHeight(new GUIContent(content), rect.width);
		Rect textRect = new Rect(0, style.margin.top, rect.width, textHeight);
		if (draw) GUI.Label(textRect, content, style);
		return new Rect(0, 0, rect.width, textRect.y + textHeight + style.margin.bottom);
	}
}
