/*
 * Reads the dbinit "buttons" entries into one shared array sorted by order, then gives each button
 * its label from the language's dbinit, falling back to three dots. Selection moves the on state
 * from one button to the next and tells the control bar. Thumbnails are requested from k.external
 * after OnReady and are filled in at once when already loaded, or later in OnExternalLoaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

/// <summary>
/// The scene-state buttons of the control bar, built from dbinit "buttons" in "order". Keeps the
/// current button; with none selected the fallback button (or the first one) is current.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/ControlButtons")]
public class kControlButtons : kAsset {
	/// <summary>
	/// The array is static, so every instance shares it and the last CreateButtonsArray call
	/// replaces it; it starts empty so that the loops below run safely before Initialize.
	/// </summary>
	[NonSerialized]
	public static ControlButtonStruct[] buttons = new ControlButtonStruct[0];

	public string fallbackControlButton = string.Empty;
	private ControlButtonStruct currentButton;

	public override void Initialize() {
		base.Initialize();
		// The initialized flag makes building and labelling happen only once, even if Initialize
		// is called again.
		if (!initialized) {
			CreateButtonsArray();
			UpdateTexts();
			initialized = true;
		}
	}

	private void CreateButtonsArray() {
		List<ControlButtonStruct> list = new List<ControlButtonStruct>();
		if (kJson.JsonContainsKey(kData.dbinit, "buttons")) {
			foreach (KeyValuePair<string, JsonData> pair in kData.dbinit["buttons"]) {
				ControlButtonStruct button = new ControlButtonStruct();
				button.JsonToObject(pair.Key, pair.Value);
				list.Add(button);
			}
		}
		// OrderBy is stable, so buttons with equal order keep their dbinit order; currentButton is
		// cleared because it would still point into the old array.
		buttons = list.OrderBy(b => b.order).ToArray();
		currentButton = null;
	}

	public virtual ControlButtonStruct GetButton(string id) {
		for (int i = 0; i < buttons.Length; i++) if (kUtils.StringsEqual(id, buttons[i].id, true)) return buttons[i];
		return null;
	}

	public virtual ControlButtonStruct GetCurrentButton() {
		if (currentButton != null) return currentButton;
		ControlButtonStruct fallback = GetButton(fallbackControlButton);
		if (fallback != null) return fallback;
		// Separators are skipped; with nothing but separators, or no buttons at all, the result is
		// null.
		for (int i = 0; i < buttons.Length; i++) if (buttons[i].type != ControlButtonType.Separator) return buttons[i];
		return null;
	}

	/// <summary>
	/// Selects the button: the previous current button is switched off and this one on.
	/// </summary>
	public virtual void SetCurrentButton(ControlButtonStruct button) {
		if (button == null) return;
		// Selecting the current button again leaves it switched on.
		if (currentButton != null && currentButton != button) currentButton.SetState(false);
		currentButton = button;
		button.SetState(true);
		kGlobals.currentButtonId = button.id;
		if (k.controlBar) k.controlBar.MoveCurrentButton();
	}

	public virtual void UpdateTexts() {
		JsonData texts = null;
		if (kData.language != null && kJson.JsonContainsKey(kData.language.dbinit, "buttons")) texts = kData.language.dbinit["buttons"];
		for (int i = 0; i < buttons.Length; i++) {
			string text = kConstants.STRING_TRIPLE_DOTS;
			if (texts != null && kJson.JsonContainsKey(texts, buttons[i].id + "/text")) text = kJson.JsonToString(texts[buttons[i].id]["text"]);
			buttons[i].SetText(text);
		}
	}

	public virtual void UpdateRects() {
		for (int i = 0; i < buttons.Length; i++) buttons[i].ResetRect();
	}

	public virtual void UpdateIcons() {
		for (int i = 0; i < buttons.Length; i++) buttons[i].LoadIcons();
	}

	/// <summary>
	/// Thumbnails named by "thumbnail" are loaded once the bar asks; they arrive through
	/// OnExternalLoaded.
	/// </summary>
	public virtual void LoadThumbnails() {
		for (int i = 0; i < buttons.Length; i++) {
			string url = buttons[i].thumbnailUrl;
			if (kUtils.StringEmpty(url) || buttons[i].thumbnail) continue;
			if (k.external.IsLoaded(url)) buttons[i].thumbnail = kExternal.files[url].texture;
			else k.external.LoadTexture(url, url);
		}
	}

	public virtual void OnReady() {
		LoadThumbnails();
	}

	public virtual void OnExternalLoaded(object[] @params) {
		string src = (string)@params[0];
		// params carries the source at 0, the file type at 2 and the file at 3; every button whose
		// thumbnail url matches the source gets the texture.
		if ((FileType)@params[2] != FileType.Texture) return;
		ExternalFileStruct file = @params[3] as ExternalFileStruct;
		for (int i = 0; i < buttons.Length; i++) if (buttons[i].thumbnailUrl == src && file != null) buttons[i].thumbnail = file.texture;
	}

	public virtual void OnLanguageChanged(object[] @params) {
		// Changes that arrive before Initialize are ignored, since Initialize reads the texts
		// itself.
		if (initialized) UpdateTexts();
	}
}
