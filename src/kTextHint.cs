using System;
using UnityEngine;

/// <summary>
/// The hint of the 2D texts: a click on a text with a hint shows it above the text; a click
/// elsewhere hides it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/TextHint")]
public class kTextHint : kHint {
	public float uptime = 5f;
	private int shownFrame = -1;

	public virtual void OnText2DClick(object[] @params) {
		kText2D text2D = @params[0] as kText2D;
		if (!text2D || !text2D.HasHint()) {
			Hide();
			return;
		}
		HintStruct newHint = new HintStruct();
		newHint.rawText = text2D.hint;
		newHint.text = k.data.IsRightToLeft() ? kConverter.TextToRTL(text2D.hint) : text2D.hint;
		Rect textRect = text2D.GetGUITextComponent().GetScreenRect();
		newHint.position = new Vector2(textRect.center.x, Screen.height - textRect.yMax);
		newHint.uptime = uptime;
		newHint.owner = text2D;
		Show(newHint);
		shownFrame = Time.frameCount;
	}

	public virtual void OnClickedAnywhere(object[] @params) {
		if (hint != null && Time.frameCount != shownFrame && !hintRect.Contains(kUtils.ReverseY(Input.mousePosition))) Hide();
	}
}
