using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Loads the GUI skin named by dbinit or service data ("skins/&lt;base id&gt;/skinSizes" lists the
/// sizes in percent) through the scene's InternalSkinManager, switches and resizes it, and hands out
/// its GUISkin and assets. A full skin id is the base id and the size in percent, such as "light_100".
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/SkinManager")]
public class kSkinManager : kAsset {
	public static string SKINS_PATH = "Skins";
	public static string SKIN_ID_SEPARATOR = "_";

	[NonSerialized]
	public static SkinStruct skin;
	[NonSerialized]
	public static string skinId = string.Empty;

	public string defaultSkin = "default";
	/// <summary>
	/// Development skins take their icons straight from Resources, named with developmentSkinPrefix.
	/// </summary>
	public bool developmentSkin;
	public string developmentSkinPrefix = string.Empty;
	/// <summary>
	/// Loads each skin's resources by its base id: the settings file (the styles) and the fonts.
	/// </summary>
	public InternalSkinManager internalSkinManager;

	private List<SkinStruct> loadedSkins = new List<SkinStruct>();
	private GUISkin currentGUISkin;
	private bool changing;
	private bool applied;

	public static string MakeSkinId(string baseId, float size) {
		return baseId + SKIN_ID_SEPARATOR + Mathf.RoundToInt(size * 100f);
	}

	public override void Initialize() {
		base.Initialize();
		if (!initialized) {
			string baseId = defaultSkin;
			if (kJson.JsonContainsKey(kData.dbinit, "settings/skin")) baseId = kJson.JsonToString(kData.dbinit["settings"]["skin"]);
			else if (kJson.JsonContainsKey(kData.service, "settings/skin")) baseId = kJson.JsonToString(kData.service["settings"]["skin"]);
			float size = 1f;
			if (kJson.JsonContainsKey(kData.dbinit, "settings/skinSize")) size = kJson.JsonToFloat(kData.dbinit["settings"]["skinSize"]);
			else if (kJson.JsonContainsKey(kData.service, "settings/skinSize")) size = kJson.JsonToFloat(kData.service["settings"]["skinSize"]);
			StartCoroutine(InitializeSkin(GetSkinBaseId(baseId), size));
		}
	}

	private IEnumerator InitializeSkin(string baseId, float size) {
		yield return StartCoroutine(ApplySkin(baseId, size));
		if (!applied) yield return StartCoroutine(ApplySkin(defaultSkin, 1f));
		initialized = true;
	}

	public virtual GUISkin GetCurrentGUISkin() {
		return currentGUISkin;
	}

	public virtual UnityEngine.Object LoadAsset(string name, Type type) {
		return skin != null ? skin.LoadAsset(name, type) : null;
	}

	/// <summary>
	/// The base id of a full skin id: "light_150" gives "light"; an id without a size is returned as
	/// it is.
	/// </summary>
	public virtual string GetSkinBaseId(string id) {
		if (id == null) return string.Empty;
		int index = id.LastIndexOf(SKIN_ID_SEPARATOR);
		int number;
		if (index > 0 && int.TryParse(id.Substring(index + 1), out number)) return id.Substring(0, index);
		return id;
	}

	public virtual string GetCurrentSkinBaseId() {
		return skin != null ? skin.baseId : string.Empty;
	}

	/// <summary>
	/// The sizes (percent) the service data lists for the current skin; only 100 when none is listed.
	/// </summary>
	public virtual int[] GetAvailableSkinSizes() {
		List<int> sizes = new List<int>();
		string baseId = GetCurrentSkinBaseId();
		if (kJson.JsonContainsKey(kData.service, "skins/" + baseId + "/skinSizes")) {
			JsonData list = kData.service["skins"][baseId]["skinSizes"];
			for (int i = 0; i < list.Count; i++) sizes.Add((int)kJson.JsonToFloat(list[i]));
		}
		if (sizes.Count == 0) sizes.Add(100);
		return sizes.ToArray();
	}

	/// <summary>
	/// Switches to another skin (a base id or a full id); the bars are hidden first and shown again
	/// by OnSkinChanged receivers.
	/// </summary>
	public virtual void SetSkin(string id) {
		string baseId = GetSkinBaseId(id);
		float size = kGlobals.skinSize > 0f ? kGlobals.skinSize : 1f;
		if (baseId != id) {
			int percent;
			if (int.TryParse(id.Substring(baseId.Length + SKIN_ID_SEPARATOR.Length), out percent)) size = percent / 100f;
		}
		ChangeSkin(baseId, size);
	}

	public virtual void ResizeSkin(float size) {
		ChangeSkin(GetCurrentSkinBaseId(), size);
	}

	/// <summary>
	/// Takes the GUISkin variant of the current text direction again (after a language change).
	/// </summary>
	public virtual void UpdateTexts() {
		if (skin != null) currentGUISkin = (k.data != null && k.data.IsRightToLeft()) ? skin.guiSkinRTL : skin.guiSkin;
	}

	private void ChangeSkin(string baseId, float size) {
		if (skin != null && skin.baseId == baseId && Mathf.Approximately(skin.size, size)) return;
		if (!initialized || !kGlobals.sceneStarted) {
			StartCoroutine(ApplySkin(baseId, size));
			return;
		}
		if (!changing) StartCoroutine(ChangeSkinAnimated(baseId, size));
	}

	private IEnumerator ChangeSkinAnimated(string baseId, float size) {
		changing = true;
		k.events.DoSkinReady();
		// The bars slide out with the old skin before the new one is applied.
		float waited = 0f;
		while (waited < 2f && ((k.toolBar && k.toolBar.enabled) || (k.controlBar && k.controlBar.enabled))) {
			waited += Time.deltaTime;
			yield return null;
		}
		yield return StartCoroutine(ApplySkin(baseId, size));
		// A skin that can't be loaded leaves the old one, and the bars hidden for the change come back.
		if (!applied) k.events.DoSkinChanged();
		changing = false;
	}

	/// <summary>
	/// Makes the skin current, its resources loaded first when it is new; applied tells whether it could.
	/// </summary>
	private IEnumerator ApplySkin(string baseId, float size) {
		applied = false;
		SkinStruct newSkin = null;
		foreach (SkinStruct loaded in loadedSkins) if (loaded.baseId == baseId && Mathf.Approximately(loaded.size, size)) newSkin = loaded;
		if (newSkin == null) {
			yield return StartCoroutine(internalSkinManager.LoadSkin(baseId));
			newSkin = new SkinStruct(baseId, size);
			if (!newSkin.Load(internalSkinManager.GetSkin(baseId))) {
				Debug.LogError("Skin not found: " + newSkin.id);
				yield break;
			}
			loadedSkins.Add(newSkin);
		}
		bool changed = skin != null;
		skin = newSkin;
		skinId = newSkin.id;
		kGlobals.skinId = skinId;
		kGlobals.skinSize = size;
		UpdateTexts();
		if (changed) {
			if (k.toolButtons && k.toolButtons.initialized) k.toolButtons.UpdateIcons();
			if (k.controlButtons && k.controlButtons.IsInitialized()) k.controlButtons.UpdateIcons();
			if (k.controlIcons && k.controlIcons.IsInitialized()) k.controlIcons.UpdateIcons();
			if (k.popupMenu && k.popupMenu.initialized) k.popupMenu.UpdateIcons();
			if (k.settingsPage && k.settingsPage.initialized) k.settingsPage.UpdateIcons();
			k.events.DoSkinChanged();
		}
		applied = true;
	}
}
