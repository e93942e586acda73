using System;
using UnityEngine;

/// <summary>
/// One item of the popup menu: an icon with a label, a slider for the volume, and an icon that
/// opens its submenu. Texts come from the language service "popupMenuItems/&lt;id&gt;/text", icons
/// from the skin as "&lt;prefix&gt;Popup Menu Item &lt;id&gt; Enabled|Disabled".
/// </summary>
[Serializable]
public class PopupMenuItemStruct {
	public string id = string.Empty;
	public string text = kConstants.STRING_TRIPLE_DOTS;
	public string rawText = kConstants.STRING_TRIPLE_DOTS;
	public bool visible;
	public bool state;
	public bool hasSubmenu;
	public bool hasSlider;
	public float sliderMin;
	public float sliderMax = 1f;
	public float sliderValue;
	public Texture2D iconEnabled;
	public Texture2D iconDisabled;
	public Rect rect = kConstants.NULLRECT;

	public PopupMenuItemStruct() {
	}

	public PopupMenuItemStruct(string _id, bool _hasSubmenu, bool _hasSlider) {
		id = _id;
		hasSubmenu = _hasSubmenu;
		hasSlider = _hasSlider;
		LoadIcons();
	}

	public virtual void SetText(string _rawText) {
		rawText = _rawText;
		text = k.data.IsRightToLeft() ? kConverter.TextToRTL(_rawText) : _rawText;
	}

	public virtual void SetVisible(bool _visible) {
		visible = _visible;
		rect = kConstants.NULLRECT;
	}

	public virtual void SetState(bool _state) {
		state = _state;
	}

	public virtual void SetSliderValue(float _value) {
		sliderValue = _value;
	}

	/// <summary>
	/// Replaces the enabled or the disabled icon (the text mode item shows the chosen mode's icon);
	/// null restores the item's own icon.
	/// </summary>
	public virtual void SetIcon(Texture2D icon, bool enabledIcon) {
		if (icon == null) {
			LoadIcons();
			return;
		}
		if (enabledIcon) iconEnabled = icon; else iconDisabled = icon;
	}

	public virtual void LoadIcons() {
		if (kSkinManager.skin == null) return;
		string basePath = kSkinManager.skin.prefix + "Popup Menu Item " + id + " ";
		iconEnabled = k.skinManager.LoadAsset(basePath + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
		iconDisabled = k.skinManager.LoadAsset(basePath + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
	}
}
