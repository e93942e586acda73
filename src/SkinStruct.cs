using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// One loaded skin: its base id and size, the GUISkin built from the skin's style file scaled by the
/// size, and the skin's assets (icons, fonts) loaded from its Resources folder.
/// </summary>
[Serializable]
public class SkinStruct {
	public string id = string.Empty;
	public string baseId = string.Empty;
	/// <summary>
	/// Size multiplier: 1 is the skin's own size.
	/// </summary>
	public float size = 1f;
	public string prefix = string.Empty;
	public string path = string.Empty;
	public GUISkin guiSkin;
	/// <summary>
	/// The bundle a skin came in; null for the skins loaded from Resources.
	/// </summary>
	public AssetBundle assetBundle;
	public GUISkin guiSkinRTL;
	public Font font;
	public Font fontBold;

	public SkinStruct() {
	}

	public SkinStruct(string _baseId, float _size) {
		baseId = _baseId;
		size = _size;
		id = kSkinManager.MakeSkinId(_baseId, _size);
		path = kSkinManager.SKINS_PATH + "/" + _baseId + "/";
	}

	/// <summary>
	/// Loads an asset of the skin by name; null when the skin has no such asset.
	/// </summary>
	public virtual UnityEngine.Object LoadAsset(string name, Type type) {
		return Resources.Load(path + name, type);
	}

	/// <summary>
	/// Builds the GUISkins from the skin's settings file (its styles) and fonts, as InternalSkinManager
	/// loaded them. False when the file is missing or broken.
	/// </summary>
	public virtual bool Load(InternalSkinStruct resources) {
		TextAsset styleFile = resources.settingsDataString;
		if (!styleFile) return false;
		try {
			JsonData json = JsonMapper.ToObject(styleFile.text);
			if (kJson.JsonContainsKey(json, "prefix")) prefix = kJson.JsonToString(json["prefix"]);
			font = resources.fontRegular;
			fontBold = resources.fontBold;
			guiSkin = BuildGUISkin(json, "styles", null);
			guiSkinRTL = kJson.JsonContainsKey(json, "stylesRTL") ? BuildGUISkin(json, "stylesRTL", json["styles"]) : guiSkin;
		} catch (Exception e) {
			Debug.LogError("Skin " + baseId + ": " + e.Message);
			return false;
		}
		return true;
	}

	private GUISkin BuildGUISkin(JsonData json, string key, JsonData baseStyles) {
		GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
		skin.name = id;
		if (font) skin.font = font;
		Dictionary<string, JsonData> styleData = new Dictionary<string, JsonData>();
		if (baseStyles != null) foreach (KeyValuePair<string, JsonData> pair in baseStyles) styleData[pair.Key] = pair.Value;
		foreach (KeyValuePair<string, JsonData> pair in json[key]) styleData[pair.Key] = pair.Value;
		List<GUIStyle> styles = new List<GUIStyle>();
		foreach (KeyValuePair<string, JsonData> pair in styleData) styles.Add(BuildStyle(pair.Key, pair.Value));
		skin.customStyles = styles.ToArray();
		return skin;
	}

	private GUIStyle BuildStyle(string name, JsonData data) {
		GUIStyle style = new GUIStyle();
		style.name = name;
		style.fontSize = (int)(GetFloat(data, "fontSize", 14f) * size);
		style.fixedWidth = GetFloat(data, "fixedWidth", 0f) * size;
		style.fixedHeight = GetFloat(data, "fixedHeight", 0f) * size;
		style.padding = GetOffset(data, "padding");
		style.margin = GetOffset(data, "margin");
		style.border = GetOffset(data, "border");
		style.wordWrap = kJson.JsonContainsKey(data, "wordWrap") && kJson.JsonToBoolean(data["wordWrap"]);
		style.stretchWidth = !kJson.JsonContainsKey(data, "stretchWidth") || kJson.JsonToBoolean(data["stretchWidth"]);
		style.stretchHeight = kJson.JsonContainsKey(data, "stretchHeight") && kJson.JsonToBoolean(data["stretchHeight"]);
		if (kJson.JsonContainsKey(data, "alignment")) style.alignment = (TextAnchor)Enum.Parse(typeof(TextAnchor), kJson.JsonToString(data["alignment"]));
		if (kJson.JsonContainsKey(data, "fontStyle")) style.fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), kJson.JsonToString(data["fontStyle"]));
		if (kJson.JsonContainsKey(data, "background")) style.normal.background = LoadAsset(kJson.JsonToString(data["background"]), typeof(Texture2D)) as Texture2D;
		if (kJson.JsonContainsKey(data, "activeBackground")) style.active.background = LoadAsset(kJson.JsonToString(data["activeBackground"]), typeof(Texture2D)) as Texture2D;
		style.normal.textColor = kJson.JsonContainsKey(data, "textColor") ? kConverter.HexToColor(kJson.JsonToString(data["textColor"])) : Color.white;
		style.active.textColor = kJson.JsonContainsKey(data, "activeTextColor") ? kConverter.HexToColor(kJson.JsonToString(data["activeTextColor"])) : style.normal.textColor;
		style.hover.textColor = style.normal.textColor;
		if (kJson.JsonContainsKey(data, "bold") && kJson.JsonToBoolean(data["bold"]) && fontBold) style.font = fontBold;
		return style;
	}

	private float GetFloat(JsonData data, string key, float defaultValue) {
		return kJson.JsonContainsKey(data, key) ? kJson.JsonToFloat(data[key]) : defaultValue;
	}

	/// <summary>
	/// Offsets are [left, right, top, bottom], scaled by the skin size.
	/// </summary>
	private RectOffset GetOffset(JsonData data, string key) {
		if (!kJson.JsonContainsKey(data, key)) return new RectOffset(0, 0, 0, 0);
		JsonData offsets = data[key];
		return new RectOffset((int)(kJson.JsonToFloat(offsets[0]) * size), (int)(kJson.JsonToFloat(offsets[1]) * size), (int)(kJson.JsonToFloat(offsets[2]) * size), (int)(kJson.JsonToFloat(offsets[3]) * size));
	}
}
