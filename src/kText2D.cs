using System;
using UnityEngine;

/// <summary>
/// A 2D label on the screen, drawn by the GUIText of its object (and the GUITexture child as its
/// background). Holds the raw text and an optional hint; the text manager shows and hides it, and
/// a click on it raises DoText2DClick.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Text/Text2D")]
public class kText2D : kAsset {
	public string text = string.Empty;
	public string hint = string.Empty;
	public bool @fixed;
	public Color textColor = Color.white;
	public Color backgroundColor = Color.black;
	public Line[] lines = new Line[0];
	public kCameraControl[] cameras = new kCameraControl[0];

	protected string rawText = string.Empty;
	protected bool storedVisible = true;
	protected bool concealed;
	protected int originalFontSize;
	protected Color originalTextColor;
	protected GUIText guiTextComponent;

	public virtual void Awake() {
		guiTextComponent = GetComponent<GUIText>();
		if (!guiTextComponent) guiTextComponent = gameObject.AddComponent<GUIText>();
		if (kUtils.StringEmpty(rawText)) rawText = text;
		originalFontSize = guiTextComponent.fontSize;
		originalTextColor = textColor;
		UpdateGUIText();
	}

	public virtual GUIText GetGUITextComponent() {
		return guiTextComponent ? guiTextComponent : GetComponent<GUIText>();
	}

	public virtual GUITexture GetGUIBackgroundComponent() {
		return GetComponentInChildren<GUITexture>();
	}

	public virtual string GetText() {
		return text;
	}

	public virtual string GetRawText() {
		return rawText;
	}

	public virtual void SetText(string _text) {
		rawText = _text;
		text = (k.data != null && k.data.IsRightToLeft()) ? kConverter.TextToRTL(_text) : _text;
		UpdateGUIText();
	}

	public virtual bool HasHint() {
		return !kUtils.StringEmpty(hint);
	}

	/// <summary>
	/// Whether the text manager has the text on.
	/// </summary>
	public virtual bool GetStoredVisible() {
		return storedVisible;
	}

	public virtual bool BelongsTo(kCameraControl camera) {
		return camera == null || cameras.Length == 0 || Array.IndexOf(cameras, camera) > -1;
	}

	public virtual void SetVisible(bool visible) {
		storedVisible = visible;
		if (!guiTextComponent) return;
		guiTextComponent.enabled = visible;
		GUITexture background = GetGUIBackgroundComponent();
		if (background) background.enabled = visible;
		foreach (Line line in lines) if (line) line.SetVisible(visible);
	}

	/// <summary>
	/// A concealed text shows its background only, until a click reveals it (the extra modes and the
	/// text game).
	/// </summary>
	public virtual void Conceal(bool _concealed) {
		concealed = _concealed;
		UpdateGUIText();
	}

	public virtual void SetRelativeFontSize(float size) {
		if (guiTextComponent) guiTextComponent.fontSize = Mathf.RoundToInt((originalFontSize > 0 ? originalFontSize : 14) * size);
	}

	public virtual void SetTextColor(Color color) {
		textColor = color;
	}

	public virtual void RestoreTextColor() {
		textColor = originalTextColor;
	}

	/// <summary>
	/// The GUIText shows the text in textColor; a concealed text keeps its place (and stays
	/// clickable) with a transparent colour.
	/// </summary>
	protected virtual void UpdateGUIText() {
		if (!guiTextComponent) return;
		guiTextComponent.text = text;
		Color color = textColor;
		if (concealed) color.a = 0f;
		guiTextComponent.color = color;
	}

	/// <summary>
	/// A left click on the shown text raises DoText2DClick.
	/// </summary>
	public virtual void Update() {
		UpdateGUIText();
		if (!storedVisible || !guiTextComponent || !guiTextComponent.enabled) return;
		if (Input.GetMouseButtonDown(0) && guiTextComponent.HitTest(Input.mousePosition) && kGlobals.sceneStarted) {
			k.events.DoText2DClick(this, TextRegion.Text);
		}
	}
}
