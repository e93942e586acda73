/*
 * Show stores the hint, computes its rectangle and raises DoHintShow. Update counts up the uptime,
 * OnGUI draws the hint as a button, and Hide clears both the hint and its rectangle.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows one hint box at a screen position (GUI coordinates) until it is hidden, clicked away or
/// its uptime ends. Raises DoHintShow when a hint appears.
/// </summary>
[Serializable]
public class kHint : kAsset {
	protected HintStruct hint;
	protected Rect hintRect = kConstants.NULLRECT;
	protected float currentTime;

	public virtual HintStruct GetHint() {
		return hint;
	}

	public virtual void Show(HintStruct _hint) {
		// A null hint or one without text is ignored, and the hint already shown stays.
		if (_hint == null || kUtils.StringEmpty(_hint.rawText)) return;
		hint = _hint;
		currentTime = 0f;
		UpdateRect();
		k.events.DoHintShow(hint);
	}

	public virtual void Hide() {
		hint = null;
		hintRect = kConstants.NULLRECT;
	}

	protected virtual void UpdateRect() {
		GUISkin skin = k.skinManager.GetCurrentGUISkin();
		if (!skin || hint == null) return;
		GUIStyle style = skin.GetStyle("Hint");
		// The width is the text's natural width, capped at maxWidth times skinSize. For example,
		// text 400 pixels wide with a cap of 250 wraps at 250, and the height grows to fit.
		float width = Mathf.Min(style.CalcSize(new GUIContent(hint.text)).x, hint.maxWidth * kGlobals.skinSize);
		float height = style.CalcHeight(new GUIContent(hint.text), width);
		// The box is centred on the x of the position and sits above it, clamped so that it stays
		// on the screen.
		hintRect = new Rect(Mathf.Clamp(hint.position.x - width / 2f, 0f, Mathf.Max(0f, Screen.width - width)), Mathf.Clamp(hint.position.y - height, 0f, Mathf.Max(0f, Screen.height - height)), width, height);
	}

	public virtual void Update() {
		if (hint == null) return;
		// An uptime of 0 or less keeps the hint until it is hidden or clicked.
		if (hint.uptime > 0f) {
			currentTime += Time.deltaTime;
			if (currentTime >= hint.uptime) Hide();
		}
	}

	public virtual void OnGUI() {
		if (hint == null) return;
		GUI.skin = k.skinManager.GetCurrentGUISkin();
		GUI.depth = kConstants.GUI_DEPTH_PAGE;
		if (GUI.Button(hintRect, hint.text, "Hint")) Hide();
	}

	public virtual void OnLanguageChanged(object[] @params) {
		Hide();
	}
}
