using System;
using UnityEngine;

/// <summary>
/// One item of a submenu: a label with an optional left and right icon, each with its own state
/// (the languages submenu marks the primary language on the left and the secondary on the right).
/// data holds the item's value: a font size (float) or a LanguageStruct.
/// </summary>
[Serializable]
public class SubmenuItemStruct {
	public string id = string.Empty;
	public string parentId = string.Empty;
	public string text = kConstants.STRING_TRIPLE_DOTS;
	public object data;
	public bool visible = true;
	public bool state;
	public bool hasIconLeft;
	public bool hasIconRight;
	public bool iconLeftState;
	public bool iconRightState;
	public Texture2D iconLeftEnabled;
	public Texture2D iconLeftDisabled;
	public Texture2D iconRightEnabled;
	public Texture2D iconRightDisabled;
	public Rect rect = kConstants.NULLRECT;

	public SubmenuItemStruct() {
	}

	public SubmenuItemStruct(string _parentId, string _id, object _data, bool _hasIconLeft, bool _hasIconRight) {
		parentId = _parentId;
		id = _id;
		data = _data;
		hasIconLeft = _hasIconLeft;
		hasIconRight = _hasIconRight;
		LoadIcons();
	}

	public virtual void SetText(string _text) {
		text = k.data.IsRightToLeft() ? kConverter.TextToRTL(_text) : _text;
	}

	public virtual void SetState(bool _state) {
		state = _state;
	}

	public virtual void SetIconLeftState(bool _state) {
		iconLeftState = _state;
	}

	public virtual void SetIconRightState(bool _state) {
		iconRightState = _state;
	}

	/// <summary>
	/// Icons "&lt;prefix&gt;Submenu Item &lt;parent&gt; Left|Right Enabled|Disabled", shared by the
	/// items of one submenu; the text mode items have their own "&lt;id&gt;" icons.
	/// </summary>
	public virtual void LoadIcons() {
		if (kSkinManager.skin == null) return;
		string owner = (data is LanguageStruct || data is float) ? parentId : id;
		string basePath = kSkinManager.skin.prefix + "Submenu Item " + owner + " ";
		if (hasIconLeft) {
			iconLeftEnabled = k.skinManager.LoadAsset(basePath + "Left " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
			iconLeftDisabled = k.skinManager.LoadAsset(basePath + "Left " + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
		}
		if (hasIconRight) {
			iconRightEnabled = k.skinManager.LoadAsset(basePath + "Right " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
			iconRightDisabled = k.skinManager.LoadAsset(basePath + "Right " + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
		}
	}
}
