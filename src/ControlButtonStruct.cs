/*
 * Holds one control-bar button: JsonToObject sets the id, reads each dbinit key that is present
 * over the field defaults, then loads the skin icons. SetText, SetState, SetVisible and LoadIcons
 * each reset rect to kConstants.NULLRECT after changing the button.
 */
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// One scene-state button of the control bar, read from dbinit "buttons/&lt;id&gt;": order, type
/// (button, image or separator), toggle, fixed, visible, info, icon, thumbnail, separator and
/// imageStyle. Its text comes from the language dbinit "buttons/&lt;id&gt;/text".
/// </summary>
[Serializable]
public class ControlButtonStruct {
	public string id = string.Empty;
	public string text = kConstants.STRING_TRIPLE_DOTS;
	public string rawText = kConstants.STRING_TRIPLE_DOTS;
	public ControlButtonType type = ControlButtonType.Button;
	public ControlSeparatorStyle separatorStyle = ControlSeparatorStyle.Line;
	public ControlButtonImageStyle imageStyle = ControlButtonImageStyle.None;
	public int order;
	public bool visible = true;
	public bool toggle;
	public bool isFixed;
	public bool state;
	public bool hasIcon;
	public string icon = string.Empty;
	public string infoId = string.Empty;
	public string thumbnailUrl = string.Empty;
	public Texture2D iconEnabled;
	public Texture2D iconDisabled;
	public Texture2D thumbnail;
	public Rect rect = kConstants.NULLRECT;

	public virtual void JsonToObject(string _id, JsonData jsonData) {
		// A null entry changes nothing, not even the id.
		if (jsonData == null) return;
		try {
			id = _id;
			if (kJson.JsonContainsKey(jsonData, "order")) order = kJson.JsonToInt(jsonData["order"]);
			if (kJson.JsonContainsKey(jsonData, "type")) {
				string typeString = kJson.JsonToString(jsonData["type"]).Trim().ToLower();
				// Values are trimmed and lowercased first: " Image " gives Image, "separator"
				// gives Separator, and any other string, such as "label", gives Button.
				type = typeString == "image" ? ControlButtonType.Image : (typeString == "separator" ? ControlButtonType.Separator : ControlButtonType.Button);
			}
			if (kJson.JsonContainsKey(jsonData, "toggle")) toggle = kJson.JsonToBoolean(jsonData["toggle"]);
			if (kJson.JsonContainsKey(jsonData, "fixed")) isFixed = kJson.JsonToBoolean(jsonData["fixed"]);
			if (kJson.JsonContainsKey(jsonData, "visible")) visible = kJson.JsonToBoolean(jsonData["visible"]);
			if (kJson.JsonContainsKey(jsonData, "info")) infoId = kJson.JsonToString(jsonData["info"]);
			if (kJson.JsonContainsKey(jsonData, "icon")) icon = kJson.JsonToString(jsonData["icon"]);
			if (kJson.JsonContainsKey(jsonData, "thumbnail")) thumbnailUrl = kJson.JsonToString(jsonData["thumbnail"]);
			// Only "space" gives Space; any other value gives Line.
			if (kJson.JsonContainsKey(jsonData, "separator")) separatorStyle = kJson.JsonToString(jsonData["separator"]).Trim().ToLower() == "space" ? ControlSeparatorStyle.Space : ControlSeparatorStyle.Line;
			if (kJson.JsonContainsKey(jsonData, "imageStyle")) {
				string styleString = kJson.JsonToString(jsonData["imageStyle"]).Trim().ToLower();
				// Unrecognised values, like a missing key, leave None.
				imageStyle = styleString == "separated" ? ControlButtonImageStyle.Separated : (styleString == "normal" ? ControlButtonImageStyle.Normal : ControlButtonImageStyle.None);
			}
			LoadIcons();
		} catch (Exception) {
			Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_DBINIT);
		}
	}

	public virtual void SetText(string _rawText) {
		rawText = _rawText;
		// rawText keeps the string as given; only text is converted when the current language
		// reads right to left.
		text = k.data.IsRightToLeft() ? kConverter.TextToRTL(_rawText) : _rawText;
		ResetRect();
	}

	public virtual void SetState(bool _state) {
		state = _state;
		ResetRect();
	}

	public virtual void SetVisible(bool _visible) {
		visible = _visible;
		ResetRect();
	}

	public virtual void ResetRect() {
		rect = kConstants.NULLRECT;
	}

	/// <summary>
	/// Icons come from the skin as "&lt;prefix&gt;Control Button &lt;icon&gt; Enabled|Disabled".
	/// </summary>
	public virtual void LoadIcons() {
		hasIcon = false;
		// Without an icon name or a loaded skin, hasIcon stays false, the icon textures stay
		// unchanged and rect is not reset.
		if (kUtils.StringEmpty(icon) || kSkinManager.skin == null) return;
		string basePath = kSkinManager.skin.prefix + "Control Button " + icon + " ";
		iconEnabled = k.skinManager.LoadAsset(basePath + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
		iconDisabled = k.skinManager.LoadAsset(basePath + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
		// A skin with only the Enabled texture uses it for both states; hasIcon depends on the
		// Enabled one alone.
		if (!iconDisabled) iconDisabled = iconEnabled;
		hasIcon = iconEnabled != null;
		ResetRect();
	}
}
