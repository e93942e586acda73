/*
 * Builds the page once in Initialize from the service JSON, sorts groups and their settings by
 * order and attaches per-group data to each setting, then adds any language toggles requested
 * before the groups existed. Content draws the visible groups with IMGUI as toggle rows or sliders
 * and stores each row's rect on Repaint. A toggle click goes through ClickSetting, which sets the
 * states before raising the event. Texts and icons can be rebuilt later through UpdateTexts and
 * UpdateIcons, and UpdateRects clears the stored row rects so they are measured again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using LitJson;

/// <summary>
/// The settings page: groups and settings from the service "settingsGroups", in "order". Toggles
/// of a group with several toggles are a choice of one; a single toggle switches on and off. A
/// click raises DoSettingClick(group, setting), a slider move DoSettingChange(group, setting,
/// value). Setting data: font sizes and skin sizes as floats, skins as their base id, languages as
/// their LanguageStruct.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/SettingsPage")]
public class kSettingsPage : kPage {
	/// <summary>
	/// Used both as the key in the service data and as the first step of the text paths in the
	/// language data.
	/// </summary>
	public static string SETTINGS_GROUPS_KEY = "settingsGroups";

	/// <summary>
	/// Empty until CreateGroups runs, so lookups made earlier return null instead of failing.
	/// </summary>
	private SettingsGroupStruct[] groups = new SettingsGroupStruct[0];
	/// <summary>
	/// Language ids requested before the groups exist; Contains keeps each id only once.
	/// </summary>
	private List<string> pendingLanguages = new List<string>();

	/// <summary>
	/// The number after the prefix of a setting id: "fontSize1.5" with prefix "fontSize" gives 1.5;
	/// 0 when there is none.
	/// </summary>
	public static float ParseSettingValue(string id, string prefix) {
		float value;
		// The invariant culture makes "1.5" parse the same under any device locale; a different
		// prefix or a non-numeric tail such as "fontSizeX" gives 0.
		if (id.StartsWith(prefix) && float.TryParse(id.Substring(prefix.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
		return 0f;
	}

	public override void Awake() {
		base.Awake();
		id = kConstants.PAGE_ID_SETTINGS;
	}

	public override void Initialize() {
		// Groups are built only on a call made while not yet initialized; after that, only
		// base.Initialize runs.
		if (!initialized) {
			CreateGroups();
			// This runs while initialized is still false. If the data has no languages group, each
			// call finds its id already queued, adds nothing, and Clear then drops the queued
			// languages.
			foreach (string languageId in pendingLanguages) AddSettingsPageLanguageItem(languageId);
			pendingLanguages.Clear();
			UpdateTexts();
		}
		base.Initialize();
	}

	private void CreateGroups() {
		List<SettingsGroupStruct> list = new List<SettingsGroupStruct>();
		// Without the key the page has no groups and Content draws only the base content.
		if (kJson.JsonContainsKey(kData.service, SETTINGS_GROUPS_KEY)) {
			foreach (KeyValuePair<string, JsonData> pair in kData.service[SETTINGS_GROUPS_KEY]) {
				SettingsGroupStruct group = new SettingsGroupStruct();
				group.settingsPage = this;
				group.JsonToObject(pair.Key, pair.Value);
				// OrderBy is a stable sort, so settings with equal order keep their JSON order.
				group.settings = group.settings.OrderBy(s => s.order).ToArray();
				// Data depends on the group id, so it is attached here, group by group.
				foreach (SettingStruct setting in group.settings) setting.data = GetSettingData(group.id, setting.id);
				list.Add(group);
			}
		}
		groups = list.OrderBy(g => g.order).ToArray();
	}

	private object GetSettingData(string groupId, string settingId) {
		// Size settings carry the number after their prefix: a font size "…1.5" gives 1.5, and a
		// skin size "…150" gives 150 / 100 = 1.5. Both are shown as "150%" when the language has
		// no text. Skins keep the id without its prefix, and every other group gets null.
		if (groupId == kConstants.SETTING_GROUP_ID_FONTSIZE) return ParseSettingValue(settingId, kConstants.SETTING_PREFIX_FONTSIZE);
		if (groupId == kConstants.SETTING_GROUP_ID_SKINSIZE) return ParseSettingValue(settingId, kConstants.SETTING_PREFIX_SKINSIZE) / 100f;
		if (groupId == kConstants.SETTING_GROUP_ID_SKINS) return settingId.Substring(kConstants.SETTING_PREFIX_SKINS.Length);
		return null;
	}

	/// <summary>
	/// Adds a toggle for the language to the languages group (kept until the groups exist).
	/// </summary>
	public virtual void AddSettingsPageLanguageItem(string languageId) {
		SettingsGroupStruct group = GetGroup(kConstants.SETTING_GROUP_ID_LANGUAGES);
		// Before initialization a missing group means "not built yet", so the id is queued. After
		// initialization a missing group means the data has none, and the call does nothing.
		if (!initialized && group == null) {
			if (!pendingLanguages.Contains(languageId)) pendingLanguages.Add(languageId);
			return;
		}
		if (group == null) return;
		string settingId = kConstants.SETTING_PREFIX_LANGUAGES + languageId;
		// An existing toggle is reused, so a repeated call only refreshes its data, text and
		// icons.
		SettingStruct setting = GetSetting(group, settingId);
		if (setting == null) {
			setting = new SettingStruct();
			setting.id = settingId;
			setting.type = SettingType.Toggle;
			// The order is the current count, so the new toggle sorts after the existing ones; the
			// array is not sorted again.
			setting.order = group.settings.Length;
			setting.visible = true;
			setting.group = group;
			setting.SetDefaultIcons();
			// Concat builds a new array; loops over group.settings pick it up from their next
			// pass.
			group.settings = group.settings.Concat(new SettingStruct[] { setting }).ToArray();
		}
		setting.data = k.data.GetLanguageStruct(languageId);
		UpdateTexts(setting);
		UpdateIcons(setting);
	}

	public virtual SettingsGroupStruct GetGroup(string groupId) {
		// Returns the first group whose id matches, or null.
		for (int i = 0; i < groups.Length; i++) if (kUtils.StringsEqual(groups[i].id, groupId, true)) return groups[i];
		return null;
	}

	private SettingStruct GetSetting(SettingsGroupStruct group, string settingId) {
		if (group == null) return null;
		for (int i = 0; i < group.settings.Length; i++) if (kUtils.StringsEqual(group.settings[i].id, settingId, true)) return group.settings[i];
		return null;
	}

	public virtual void SetGroupVisible(string groupId, bool visible) {
		SettingsGroupStruct group = GetGroup(groupId);
		if (group != null) group.SetVisible(visible);
	}

	public virtual void SetSettingVisible(string groupId, string settingId, bool visible) {
		SettingStruct setting = GetSetting(GetGroup(groupId), settingId);
		if (setting != null) setting.SetVisible(visible);
	}

	public virtual void SetSettingState(string groupId, string settingId, bool state) {
		SettingStruct setting = GetSetting(GetGroup(groupId), settingId);
		if (setting != null) setting.SetState(state);
	}

	public virtual void ResetSettingStates(string groupId) {
		SettingsGroupStruct group = GetGroup(groupId);
		// Every setting in the group is cleared, sliders included.
		if (group != null) foreach (SettingStruct setting in group.settings) setting.SetState(false);
	}

	public virtual void SetSettingSliderValue(string groupId, string settingId, float value, float minimum, float maximum) {
		SettingStruct setting = GetSetting(GetGroup(groupId), settingId);
		if (setting != null) setting.SetSliderValue(value, minimum, maximum);
	}

	/// <summary>
	/// Texts from the language service "settingsGroups/&lt;group&gt;/text" and
	/// ".../settings/&lt;id&gt;/text"; languages show their caption, sizes their percentage, skins
	/// their base id when the language has no text.
	/// </summary>
	public virtual void UpdateTexts() {
		title = GetPageTitle();
		foreach (SettingsGroupStruct group in groups) {
			UpdateTexts(group);
			foreach (SettingStruct setting in group.settings) UpdateTexts(setting);
		}
	}

	public virtual void UpdateTexts(SettingsGroupStruct group) {
		// The path is checked before indexing, so a group with no text in the language falls back
		// to its id.
		string path = SETTINGS_GROUPS_KEY + "/" + group.id + "/text";
		if (kData.language != null && kJson.JsonContainsKey(kData.language.service, path)) group.SetText(kJson.JsonToString(kData.language.service[SETTINGS_GROUPS_KEY][group.id]["text"]), GetContentMaxWidth());
		else group.SetText(group.id, GetContentMaxWidth());
	}

	public virtual void UpdateTexts(SettingStruct setting) {
		// A setting without a group looks under an empty group id, which normally finds no text.
		string groupId = setting.group != null ? setting.group.id : string.Empty;
		string path = SETTINGS_GROUPS_KEY + "/" + groupId + "/settings/" + setting.id + "/text";
		string text = setting.id;
		// The fallbacks run in this order: language text first, then a language's caption (or its
		// id when the caption is empty), then a float as a rounded percentage (1.5 gives "150%"),
		// then a string such as the skin base id. If none of these applies, the setting id is
		// shown.
		if (kData.language != null && kJson.JsonContainsKey(kData.language.service, path)) text = kJson.JsonToString(kData.language.service[SETTINGS_GROUPS_KEY][groupId]["settings"][setting.id]["text"]);
		else if (setting.data is LanguageStruct) text = kUtils.StringEmpty(((LanguageStruct)setting.data).caption) ? ((LanguageStruct)setting.data).id : ((LanguageStruct)setting.data).caption;
		else if (setting.data is float) text = Mathf.RoundToInt((float)setting.data * 100f) + "%";
		else if (setting.data is string) text = (string)setting.data;
		setting.SetText(text, GetContentMaxWidth());
	}

	public virtual void UpdateIcons() {
		foreach (SettingsGroupStruct group in groups) foreach (SettingStruct setting in group.settings) UpdateIcons(setting);
	}

	/// <summary>
	/// Reloads the toggle icons; a language toggle also shows the language's flag.
	/// </summary>
	public virtual void UpdateIcons(SettingStruct setting) {
		setting.ReloadIcons();
		// The flag is added only when the language has flags; other toggles keep only the reloaded
		// icons.
		if (setting.data is LanguageStruct && ((LanguageStruct)setting.data).flags != null) setting.SetAdditionalIcon(((LanguageStruct)setting.data).flags.large);
	}

	public override void UpdateRects() {
		base.UpdateRects();
		// The cleared rects are stored again on the next Repaint of each row.
		foreach (SettingsGroupStruct group in groups) foreach (SettingStruct setting in group.settings) setting.ResetRect();
	}

	protected override void Content(bool isRTL, Event _event) {
		base.Content(isRTL, _event);
		// Before initialization the groups are not built, so only the base content is drawn.
		if (!initialized) return;
		foreach (SettingsGroupStruct group in groups) {
			if (!group.visible) continue;
			// A visible group draws its box and label even when all of its settings are hidden.
			GUILayout.BeginVertical(string.Empty, "Settings Group");
			GUILayout.Label(group.text, "Settings Group Label");
			foreach (SettingStruct setting in group.settings) {
				if (!setting.visible) continue;
				if (setting.type == SettingType.Slider) DrawSlider(group, setting, isRTL);
				else DrawToggle(group, setting, isRTL);
			}
			GUILayout.EndVertical();
		}
	}

	private void DrawToggle(SettingsGroupStruct group, SettingStruct setting, bool isRTL) {
		bool clicked = false;
		GUILayout.BeginHorizontal(string.Empty, "Setting Toggle");
		// Right to left mirrors the row: the space comes first, then the label, and the state icon
		// sits at the right edge.
		if (isRTL) {
			GUILayout.FlexibleSpace();
			// The label and the state icon are both buttons; |= makes a press on either count as
			// one click.
			clicked |= GUILayout.Button(setting.text, "Setting Toggle Label");
			if (setting.iconAdditional) GUILayout.Box(setting.iconAdditional, "Setting Toggle Additional Icon");
			clicked |= GUILayout.Button(setting.state ? setting.iconEnabled : setting.iconDisabled, "Setting Toggle Icon");
		} else {
			clicked |= GUILayout.Button(setting.state ? setting.iconEnabled : setting.iconDisabled, "Setting Toggle Icon");
			if (setting.iconAdditional) GUILayout.Box(setting.iconAdditional, "Setting Toggle Additional Icon");
			clicked |= GUILayout.Button(setting.text, "Setting Toggle Label");
			GUILayout.FlexibleSpace();
		}
		GUILayout.EndHorizontal();
		// Layout rects are valid only during Repaint, so the row rect is stored then.
		if (Event.current.type == EventType.Repaint) setting.SetRect(GUILayoutUtility.GetLastRect());
		// Presses are ignored while the page is being scrolled and before the scene has started.
		if (clicked && !isScrolling && kGlobals.sceneStarted) ClickSetting(group, setting);
	}

	private void DrawSlider(SettingsGroupStruct group, SettingStruct setting, bool isRTL) {
		GUILayout.BeginVertical(string.Empty, "Setting Slider");
		GUILayout.Label(setting.text, "Setting Slider Label");
		// HorizontalSlider takes the left and right end values, so right to left swaps them and
		// the minimum sits on the right.
		float value = GUILayout.HorizontalSlider(setting.sliderValue, isRTL ? setting.sliderMax : setting.sliderMin, isRTL ? setting.sliderMin : setting.sliderMax, "Setting Slider Track", "Setting Slider Thumb");
		GUILayout.EndVertical();
		if (Event.current.type == EventType.Repaint) setting.SetRect(GUILayoutUtility.GetLastRect());
		isMouseOverSlider = setting.rect.Contains(Event.current.mousePosition);
		// The event fires only when the value changes and the scene has started. Before that the
		// drawn value is dropped, and the slider snaps back to the stored value.
		if (value != setting.sliderValue && kGlobals.sceneStarted) {
			setting.SetSliderValue(value);
			k.events.DoSettingChange(group, setting, value);
		}
	}

	/// <summary>
	/// Marks the clicked toggle (the only one on in its group, or switched for a lone toggle), then
	/// raises the click.
	/// </summary>
	private void ClickSetting(SettingsGroupStruct group, SettingStruct setting) {
		// Only toggles are counted, so a group with one toggle and some sliders still treats that
		// toggle as an on/off switch. Example: with 3 toggles, the clicked one is switched on and
		// the other two off. With 1 toggle, its state flips.
		int toggles = group.settings.Count(s => s.type == SettingType.Toggle);
		if (toggles > 1) {
			ResetSettingStates(group.id);
			setting.SetState(true);
		} else setting.SetState(!setting.state);
		// Raised after the states are set, so receivers see the new state.
		k.events.DoSettingClick(group, setting);
	}
}
