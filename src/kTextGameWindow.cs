/*
 * Draws the text game's window with a title, the asked text or the result, and the score, all in
 * one window. UpdateTexts builds these three strings from the language service, falling back to
 * fixed defaults, and turns them right-to-left when needed. UpdateHeight then sizes the window to
 * fit them. Show measures before it appears, and a language change rebuilds and re-measures an
 * initialized window. The strings must be built before they are measured.
 */
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// The window of the text game: the asked text and the score, or the result when the game is over.
/// Texts come from the language service "textGame" (title, question, found, missed, result).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/TextGameWindow")]
public class kTextGameWindow : kCustomWindow {
	private string title = string.Empty;
	private string question = string.Empty;
	private string score = string.Empty;

	public override void Awake() {
		horizontalAlign = HorizontalAlign.Center;
		verticalAlign = VerticalAlign.Top;
		width = 300;
		height = 100;
		base.Awake();
		// Set after base.Awake, so the window starts disabled and OnGUI draws nothing until it is
		// shown.
		enabled = false;
	}

	private string GetText(string key, string fallback) {
		// The whole "textGame/key" path is checked before indexing, so a missing language or key
		// gives the fallback instead of a lookup failure.
		if (kData.language != null && kJson.JsonContainsKey(kData.language.service, "textGame/" + key)) return kJson.JsonToString(kData.language.service["textGame"][key]);
		return fallback;
	}

	public virtual void UpdateTexts() {
		title = GetText("title", kConstants.STRING_TRIPLE_DOTS);
		kText2D current = k.textGame.GetCurrentText();
		// GetCurrentText is null once the game has stopped, so the same line switches from the
		// question to the result text.
		if (current) question = GetText("question", string.Empty) + " " + current.GetRawText();
		else question = GetText("result", string.Empty);
		// With the fallbacks, 2 found of 5 and 1 missed gives "+ 2 / 5   - 1".
		score = GetText("found", "+") + " " + k.textGame.found + " / " + k.textGame.GetCount() + "   " + GetText("missed", "-") + " " + k.textGame.missed;
		if (k.data.IsRightToLeft()) {
			title = kConverter.TextToRTL(title);
			question = kConverter.TextToRTL(question);
			score = kConverter.TextToRTL(score);
		}
	}

	/// <summary>
	/// Fits the height to the texts at the current width.
	/// </summary>
	public virtual void UpdateHeight() {
		GUISkin skin = k.skinManager.GetCurrentGUISkin();
		if (!skin) return;
		GUIStyle windowStyle = skin.GetStyle("Text Game Window");
		GUIStyle labelStyle = skin.GetStyle("Text Game Label");
		// The three heights use the label style at the full window width, plus the window style's
		// top and bottom padding; the sum is truncated to an int.
		float contentHeight = labelStyle.CalcHeight(new GUIContent(title), width) + labelStyle.CalcHeight(new GUIContent(question), width) + labelStyle.CalcHeight(new GUIContent(score), width);
		SetSize(width, (int)(contentHeight + windowStyle.padding.top + windowStyle.padding.bottom));
	}

	public override void Show() {
		UpdateHeight();
		base.Show();
	}

	public override void OnGUI() {
		if (!initialized) return;
		GUI.skin = k.skinManager.GetCurrentGUISkin();
		GUI.depth = depth;
		Color color = GUI.color;
		color.a = currentAlpha;
		GUI.color = color;
		StickToScreen();
		windowRect = GUI.Window(internalId, windowRect, WindowFunc, string.Empty, "Text Game Window");
		KeepOnScreen();
		color.a = 1f;
		GUI.color = color;
	}

	protected override void WindowFunc(int windowID) {
		GUILayout.Label(title, "Text Game Title");
		GUILayout.Label(question, "Text Game Label");
		GUILayout.Label(score, "Text Game Label");
	}

	public override void OnLanguageChanged() {
		if (initialized) {
			UpdateTexts();
			UpdateHeight();
		}
	}
}
