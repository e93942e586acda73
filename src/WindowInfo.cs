using System;
using UnityEngine;

/// <summary>
/// Information content that a window draws inside its own content area: a text given here or read
/// from an attribute of the language data XML child xmlChildIndex.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Windows/Window Info")]
public class WindowInfo : MonoBehaviour {
	/// <summary>
	/// The data XML child holding the text; -1 uses text as it is.
	/// </summary>
	public int xmlChildIndex = -1;
	public string xmlAttribute = "szoveg";
	public string text = string.Empty;

	public virtual string GetText() {
		if (xmlChildIndex > -1 && kData.language.dataXML != null && xmlChildIndex < kData.language.dataXML.children.Length && kData.language.dataXML.children[xmlChildIndex].HasAttribute(xmlAttribute))
			return kData.language.dataXML.children[xmlChildIndex].attributes[xmlAttribute];
		return text;
	}

	/// <summary>
	/// Lays out (and with draw, draws) the text at the top of rect and returns the rect it takes,
	/// margins included, in rect's coordinates.
	/// </summary>
	public virtual Rect Content(Rect rect, bool isRTL, Event e, bool draw) {
		GUIStyle style = GUI.skin.GetStyle("Quiz Game Question Label");
		string content = GetText();
		if (isRTL) content = kConverter.TextToRTL(content, rect.width, style);
		float textHeight = style.CalcHeight(new GUIContent(content), rect.width);
		Rect textRect = new Rect(0, style.margin.top, rect.width, textHeight);
		if (draw) GUI.Label(textRect, content, style);
		return new Rect(0, 0, rect.width, textRect.y + textHeight + style.margin.bottom);
	}
}
