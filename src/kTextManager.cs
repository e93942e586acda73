using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the scene's texts (2D texts, old 3D texts, lines and the objects that belong to
/// the texts), applies the text mode and the font size, and switches the text colours for
/// screenshots.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/TextManager")]
public class kTextManager : kAsset {
	/// <summary>
	/// Objects shown only while the texts are on.
	/// </summary>
	public GameObject[] objects = new GameObject[0];
	public Color screenshotTextColor = Color.black;
	public Color screenshotLineColor = Color.black;

	[NonSerialized]
	public kText2D[] text2Ds = new kText2D[0];
	[NonSerialized]
	public Text3D[] text3Ds = new Text3D[0];
	[NonSerialized]
	public Line[] lines = new Line[0];
	[HideInInspector]
	public TextMode textMode = TextMode.Common;

	public override void Initialize() {
		base.Initialize();
		if (!initialized) {
			FindTexts();
			initialized = true;
		}
	}

	public virtual void FindTexts() {
		text2Ds = ToArray<kText2D>(FindObjectsOfType(typeof(kText2D)));
		text3Ds = ToArray<Text3D>(FindObjectsOfType(typeof(Text3D)));
		lines = ToArray<Line>(FindObjectsOfType(typeof(Line)));
	}

	private static T[] ToArray<T>(UnityEngine.Object[] found) where T : UnityEngine.Object {
		List<T> list = new List<T>();
		foreach (UnityEngine.Object o in found) if (o is T) list.Add((T)o);
		return list.ToArray();
	}

	// Texts
	public virtual void ActivateTexts() { ActivateTexts(null, false); }
	public virtual void ActivateTexts(kCameraControl camera, bool immediately) {
		ActivateText2Ds(camera);
		ActivateText3Ds();
	}
	public virtual void DeactivateTexts() { DeactivateTexts(false); }
	public virtual void DeactivateTexts(bool immediately) {
		DeactivateText2Ds();
		DeactivateText3Ds();
	}

	public virtual void ActivateText2Ds() { ActivateText2Ds(null); }
	public virtual void ActivateText2Ds(kCameraControl camera) {
		foreach (kText2D text2D in text2Ds) if (text2D) text2D.SetVisible(text2D.BelongsTo(camera));
		ApplyTextMode();
	}
	public virtual void DeactivateText2Ds() {
		foreach (kText2D text2D in text2Ds) if (text2D) text2D.SetVisible(false);
	}

	public virtual void ActivateText3Ds() {
		foreach (Text3D text3D in text3Ds) if (text3D) text3D.visible = true;
	}
	public virtual void DeactivateText3Ds() {
		foreach (Text3D text3D in text3Ds) if (text3D) text3D.visible = false;
	}

	public virtual void ActivateLines() { ActivateLines(null); }
	public virtual void ActivateLines(kCameraControl camera) {
		foreach (Line line in lines) if (line) line.SetVisible(camera == null || line.BelongsTo(camera));
	}
	public virtual void DeactivateLines() {
		foreach (Line line in lines) if (line) line.SetVisible(false);
	}

	public virtual void ActivateObjects() { ActivateObjects(null); }
	public virtual void ActivateObjects(kCameraControl camera) {
		foreach (GameObject o in objects) if (o) o.SetActive(true);
	}
	public virtual void DeactivateObjects() {
		foreach (GameObject o in objects) if (o) o.SetActive(false);
	}

	public virtual void ClearSelected() {
		if (k.textHint) k.textHint.Hide();
	}

	/// <summary>
	/// An exercise can be made from the texts when at least one movable text is on.
	/// </summary>
	public virtual bool HasExerciseForTexts() {
		foreach (kText2D text2D in text2Ds) if (text2D && !text2D.@fixed && text2D.GetStoredVisible() && !kUtils.StringEmpty(text2D.GetRawText())) return true;
		return false;
	}

	// Text mode
	public virtual TextMode TextModeStringToEnum(string mode) {
		switch (mode.ToLower()) {
			case "extrahidden": return TextMode.ExtraHidden;
			case "extravisible": return TextMode.ExtraVisible;
			case "extra": return TextMode.ExtraVisible;
			case "game": return TextMode.Game;
			default: return TextMode.Common;
		}
	}

	/// <summary>
	/// Sets the mode: the extra hidden mode conceals the texts, the game mode starts the text game;
	/// leaving the game stops it. The new mode is echoed to kControl as a value.
	/// </summary>
	public virtual void SetTextMode(TextMode mode) {
		TextMode lastMode = textMode;
		textMode = mode;
		if (lastMode == TextMode.Game && mode != TextMode.Game && k.textGame.isPlaying) k.textGame.Stop(false);
		ApplyTextMode();
		if (mode == TextMode.Game && lastMode != TextMode.Game && k.textGame.CanPlay()) k.textGame.Play();
		k.control.SetTextMode(mode, SenderType.Value);
	}

	protected virtual void ApplyTextMode() {
		if (textMode == TextMode.Game) return;
		foreach (kText2D text2D in text2Ds) if (text2D && !text2D.@fixed) text2D.Conceal(textMode == TextMode.ExtraHidden);
	}

	public virtual void SetRelativeFontSize(float size) {
		foreach (kText2D text2D in text2Ds) if (text2D) text2D.SetRelativeFontSize(size);
	}

	// Screenshots
	/// <summary>
	/// Gives the texts the screenshot colour and starts the screenshot mode (kImageDrop takes the
	/// picture and calls SetOriginalColors).
	/// </summary>
	public virtual void SetScreenshotColors(ImageDropType type) {
		foreach (kText2D text2D in text2Ds) if (text2D) text2D.SetTextColor(screenshotTextColor);
		k.events.DoScreenshotModeEnabled(type);
	}

	public virtual void SetOriginalColors(ImageDropType type) {
		foreach (kText2D text2D in text2Ds) if (text2D) text2D.RestoreTextColor();
		k.events.DoScreenshotModeDisabled();
	}

	public virtual void OnText2DClick(object[] @params) {
		kText2D text2D = @params[0] as kText2D;
		if (text2D && textMode == TextMode.ExtraHidden) text2D.Conceal(false);
	}
}
