/*
 * Builds a list of thirteen items once in Initialize and fills the shared k.submenu with font
 * size, text mode and language entries. Each GUI pass then draws the visible items inside a rect
 * placed from the menu button bar's rect. The item objects are handed out through GetItem, so
 * state, visibility and slider changes made by callers show on the next draw; a visibility change
 * also recomputes the rect, because the height depends on the visible count. Show does nothing
 * before Initialize or while popupMenuEnabled is false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The menu that pops up above the menu button: volume slider, texts (font sizes in a submenu),
/// text mode, text game, panning, rotating, text-to-speech, languages, the four pages and the 3D
/// menu. A click raises DoPopupMenuItemClick(item, region), a slider move
/// DoPopupMenuItemChange(item, value); kControl acts on them. It hides itself after uptime seconds
/// without the pointer over it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/PopupMenu")]
public class kPopupMenu : kAsset {
	public float uptime = 5f;
	/// <summary>
	/// When false, Show refuses, kMenuButtonBar ignores the button click and Update hides an open
	/// menu on its next frame.
	/// </summary>
	[HideInInspector]
	public bool popupMenuEnabled = true;

	/// <summary>
	/// Empty until Initialize, so GetItem returns null and UpdateRects counts no rows before it.
	/// </summary>
	private PopupMenuItemStruct[] items = new PopupMenuItemStruct[0];
	private Rect menuRect = kConstants.NULLRECT;
	/// <summary>
	/// Seconds since the last hover, click or slider move; Show, Update, DrawSlider and Click set
	/// it back to zero.
	/// </summary>
	private float currentTime;

	/// <summary>
	/// Disabled so Update and OnGUI do not run until Show enables the component.
	/// </summary>
	public virtual void Awake() {
		enabled = false;
	}

	public override void Initialize() {
		base.Initialize();
		if (!initialized) {
			// The array order is the top-to-bottom drawing order of the rows.
			items = new PopupMenuItemStruct[] {
				new PopupMenuItemStruct(kConstants.PMI_ID_VOLUME, false, true),
				new PopupMenuItemStruct(kConstants.PMI_ID_TEXTS, true, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_TEXTMODE, true, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_TEXTGAME, false, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_PANNING, false, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_ROTATING, false, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_TEXTTOSPEECH, false, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_LANGUAGES, true, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_INFO, false, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_HELP, false, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_RELATED, false, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_SETTINGS, false, false),
				new PopupMenuItemStruct(kConstants.PMI_ID_MENU3D, false, false)
			};
			// The submenu entries are made before UpdateTexts, which also refreshes the submenu
			// texts, and before the submenu icons load.
			CreateFontSizeItems();
			CreateTextModeItems();
			UpdateTexts();
			k.submenu.UpdateIcons();
			initialized = true;
		}
	}

	/// <summary>
	/// The font sizes of the texts submenu are those of the settings page font size group.
	/// </summary>
	private void CreateFontSizeItems() {
		string path = kSettingsPage.SETTINGS_GROUPS_KEY + "/" + kConstants.SETTING_GROUP_ID_FONTSIZE + "/settings";
		// The whole path is checked first so the indexing below cannot hit a missing key; without
		// it the texts submenu stays empty.
		if (!kJson.JsonContainsKey(kData.service, path)) return;
		foreach (KeyValuePair<string, JsonData> pair in kData.service[kSettingsPage.SETTINGS_GROUPS_KEY][kConstants.SETTING_GROUP_ID_FONTSIZE]["settings"]) {
			float size = kSettingsPage.ParseSettingValue(pair.Key, kConstants.SETTING_PREFIX_FONTSIZE);
			// Sizes of zero or below are skipped; a size of 14 gives an id of the prefix followed
			// by "14".
			if (size <= 0f) continue;
			SubmenuItemStruct item = new SubmenuItemStruct(kConstants.PMI_ID_TEXTS, kConstants.SMI_PREFIX_TEXTS + size, size, false, false);
			k.submenu.AddItem(item);
		}
	}

	private void CreateTextModeItems() {
		k.submenu.AddItem(new SubmenuItemStruct(kConstants.PMI_ID_TEXTMODE, kConstants.SMI_ID_TEXTMODECOMMON, TextMode.Common, true, false));
		k.submenu.AddItem(new SubmenuItemStruct(kConstants.PMI_ID_TEXTMODE, kConstants.SMI_ID_TEXTMODEEXTRA, TextMode.ExtraVisible, true, true));
	}

	/// <summary>
	/// Adds the language to the languages submenu, or refreshes its entry when it is already there.
	/// </summary>
	public virtual void AddPopupMenuLanguageItem(string id) {
		LanguageStruct language = k.data.GetLanguageStruct(id);
		// Entries are found by prefix plus language id, so a second call for the same id updates
		// the entry instead of adding a duplicate.
		SubmenuItemStruct item = k.submenu.GetItem(kConstants.PMI_ID_LANGUAGES, kConstants.SMI_PREFIX_LANGUAGES + id);
		if (item == null) {
			item = new SubmenuItemStruct(kConstants.PMI_ID_LANGUAGES, kConstants.SMI_PREFIX_LANGUAGES + id, language, true, kGlobals.secondaryLanguageVisible);
			k.submenu.AddItem(item);
		}
		// Set on both paths, so a newer struct or caption replaces the old one; with no struct or
		// no caption the id is shown.
		item.data = language;
		item.SetText(language != null && !kUtils.StringEmpty(language.caption) ? language.caption : id);
	}

	/// <summary>
	/// Rebuilds the languages submenu, with the secondary language icons only when they are visible.
	/// </summary>
	public virtual void ResetLanguages() {
		// The entries are read before removal and re-added as copies with the same id, data, text
		// and states; only the right icon follows secondaryLanguageVisible, and its state is
		// cleared when secondary languages are hidden.
		SubmenuItemStruct[] languages = k.submenu.GetItems(kConstants.PMI_ID_LANGUAGES);
		k.submenu.RemoveItems(kConstants.PMI_ID_LANGUAGES);
		foreach (SubmenuItemStruct old in languages) {
			SubmenuItemStruct item = new SubmenuItemStruct(kConstants.PMI_ID_LANGUAGES, old.id, old.data, true, kGlobals.secondaryLanguageVisible);
			item.text = old.text;
			item.state = old.state;
			item.iconLeftState = old.iconLeftState;
			item.iconRightState = old.iconRightState && kGlobals.secondaryLanguageVisible;
			k.submenu.AddItem(item);
		}
	}

	public virtual PopupMenuItemStruct GetItem(string id) {
		// Ids match in any case; an unknown id gives null, and the setters below then do nothing.
		for (int i = 0; i < items.Length; i++) if (kUtils.StringsEqual(id, items[i].id, true)) return items[i];
		return null;
	}

	public virtual void SetItemVisible(string id, bool visible) {
		PopupMenuItemStruct item = GetItem(id);
		if (item != null) {
			item.SetVisible(visible);
			// Visibility changes the row count and so the menu height, so the rect is recomputed
			// at once.
			UpdateRects();
		}
	}

	public virtual void SetItemState(string id, bool state) {
		PopupMenuItemStruct item = GetItem(id);
		if (item != null) item.SetState(state);
	}

	public virtual void SetItemSliderValue(string id, float value) {
		PopupMenuItemStruct item = GetItem(id);
		if (item != null) item.SetSliderValue(value);
	}

	public virtual void UpdateTexts() {
		JsonData texts = null;
		if (kData.language != null && kJson.JsonContainsKey(kData.language.service, "popupMenuItems")) texts = kData.language.service["popupMenuItems"];
		for (int i = 0; i < items.Length; i++) {
			// Missing language data or a missing text leaves the triple-dots placeholder, so every
			// item gets some text.
			string text = kConstants.STRING_TRIPLE_DOTS;
			if (texts != null && kJson.JsonContainsKey(texts, items[i].id + "/text")) text = kJson.JsonToString(texts[items[i].id]["text"]);
			items[i].SetText(text);
		}
		k.submenu.UpdateTexts();
	}

	public virtual void UpdateIcons() {
		for (int i = 0; i < items.Length; i++) items[i].LoadIcons();
		k.submenu.UpdateIcons();
	}

	/// <summary>
	/// Places the menu above the menu button, on the button's side of the screen.
	/// </summary>
	public virtual void UpdateRects() {
		GUISkin skin = k.skinManager.GetCurrentGUISkin();
		if (!skin) return;
		GUIStyle menuStyle = skin.GetStyle("Popup Menu");
		GUIStyle itemStyle = skin.GetStyle("Popup Menu Item");
		int count = 0;
		for (int i = 0; i < items.Length; i++) if (items[i].visible) count++;
		// With padding 10 and 10, item height 30 and margins 2 and 2, four visible items give 20 +
		// 4 × 34 = 156 pixels.
		float height = menuStyle.padding.top + menuStyle.padding.bottom + count * (itemStyle.fixedHeight + itemStyle.margin.top + itemStyle.margin.bottom);
		Rect buttonRect = k.menuButtonBar.GetRightTextureRect();
		// Right-to-left aligns the menu's left edge with the button's left edge, otherwise the
		// right edges line up. The clamp keeps the menu on screen, and a menu taller than the
		// space above the button starts at y 0.
		float x = k.data.IsRightToLeft() ? buttonRect.x : buttonRect.x + buttonRect.width - menuStyle.fixedWidth;
		menuRect = new Rect(Mathf.Clamp(x, 0f, Mathf.Max(0f, Screen.width - menuStyle.fixedWidth)), Mathf.Max(0f, buttonRect.y - height), menuStyle.fixedWidth, height);
	}

	public virtual Rect GetRect() {
		return menuRect;
	}

	public virtual void Show() {
		if (!initialized || !popupMenuEnabled) return;
		UpdateRects();
		// A reopened menu gets its full uptime.
		currentTime = 0f;
		enabled = true;
	}

	public virtual void Hide() {
		enabled = false;
		k.submenu.Hide();
	}

	public virtual void Toggle() {
		if (enabled) Hide(); else Show();
	}

	public virtual bool IsMouseOverMenu() {
		// Input.mousePosition counts y from the bottom while menuRect is in GUI coordinates, so
		// the position goes through kUtils.ReverseY first.
		return enabled && menuRect.Contains(kUtils.ReverseY(Input.mousePosition));
	}

	public virtual void Update() {
		if (!popupMenuEnabled) {
			Hide();
			return;
		}
		if (IsMouseOverMenu() || k.submenu.IsMouseOverSubmenu()) currentTime = 0f;
		else if (uptime > 0f) {
			currentTime += Time.deltaTime;
			if (currentTime >= uptime) Hide();
		}
	}

	public virtual void OnGUI() {
		if (!initialized) return;
		GUI.skin = k.skinManager.GetCurrentGUISkin();
		GUI.depth = kConstants.GUI_DEPTH_TOOLBAR;
		bool isRTL = k.data.IsRightToLeft();
		Event e = Event.current;
		GUILayout.BeginArea(menuRect, string.Empty, "Popup Menu");
		for (int i = 0; i < items.Length; i++) {
			PopupMenuItemStruct item = items[i];
			if (!item.visible) continue;
			GUILayout.BeginHorizontal("Popup Menu Item");
			// Right-to-left draws the same four parts in reverse, so the icon ends up at the right
			// edge.
			if (isRTL) {
				DrawSubmenuIcon(item);
				DrawSlider(item);
				DrawLabel(item);
				DrawIcon(item);
			} else {
				DrawIcon(item);
				DrawLabel(item);
				DrawSlider(item);
				DrawSubmenuIcon(item);
			}
			GUILayout.EndHorizontal();
			// Rects are stored only on Repaint, when GUILayoutUtility.GetLastRect gives the
			// laid-out values.
			if (e.type == EventType.Repaint) item.rect = GUILayoutUtility.GetLastRect();
		}
		GUILayout.EndArea();
		// Input events inside the menu are marked used so other OnGUI code handling the same event
		// skips them; Layout and Repaint pass on.
		if (e.type != EventType.Layout && e.type != EventType.Repaint && menuRect.Contains(e.mousePosition)) e.Use();
	}

	private void DrawIcon(PopupMenuItemStruct item) {
		if (GUILayout.Button(item.state ? item.iconEnabled : item.iconDisabled, "Popup Menu Item Icon")) Click(item, PopupMenuItemRegion.Icon);
	}

	private void DrawLabel(PopupMenuItemStruct item) {
		// A slider row has no label button.
		if (item.hasSlider) return;
		if (GUILayout.Button(item.text, "Popup Menu Item Label")) Click(item, PopupMenuItemRegion.Label);
	}

	private void DrawSlider(PopupMenuItemStruct item) {
		if (!item.hasSlider) return;
		float value = GUILayout.HorizontalSlider(item.sliderValue, item.sliderMin, item.sliderMax, "Popup Menu Item Slider", "Popup Menu Item Slider Thumb");
		// Only a real change raises the event and resets the timer, not every GUI pass.
		if (value != item.sliderValue) {
			item.sliderValue = value;
			currentTime = 0f;
			k.events.DoPopupMenuItemChange(item, value);
		}
	}

	private void DrawSubmenuIcon(PopupMenuItemStruct item) {
		if (item.hasSubmenu && GUILayout.Button(string.Empty, "Popup Menu Item Submenu Icon")) Click(item, PopupMenuItemRegion.SubmenuIcon);
	}

	private void Click(PopupMenuItemStruct item, PopupMenuItemRegion region) {
		currentTime = 0f;
		// Before the scene has started, a click keeps the menu open longer but raises no event.
		if (!kGlobals.sceneStarted) return;
		k.events.DoPopupMenuItemClick(item, region);
	}
}
