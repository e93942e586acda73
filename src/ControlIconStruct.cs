using System;
using UnityEngine;

/// <summary>
/// One icon at the end of the control bar (VR, add task, give task), with its skin icons
/// "&lt;prefix&gt;Control Icon &lt;style&gt; Enabled|Disabled".
/// </summary>
[Serializable]
public class ControlIconStruct {
	public string id = string.Empty;
	public ControlIconStyle style;
	public bool state;
	public bool visible;
	public Texture2D iconEnabled;
	public Texture2D iconDisabled;
	public Rect rect = kConstants.NULLRECT;

	public ControlIconStruct() {
	}

	public ControlIconStruct(ControlIconStyle _style, bool _visible) {
		style = _style;
		id = _style.ToString();
		visible = _visible;
		LoadIcons();
	}

	public virtual void SetVisible(bool _visible) {
		visible = _visible;
		ResetRect();
	}

	public virtual void SetState(bool _state) {
		state = _state;
		ResetRect();
	}

	public virtual void ResetRect() {
		rect = kConstants.NULLRECT;
	}

	public virtual void LoadIcons() {
		if (kSkinManager.skin == null) return;
		string basePath = kSkinManager.skin.prefix + "Control Icon " + id + " ";
		iconEnabled = k.skinManager.LoadAsset(basePath + kConstants.ENABLED, typeof(Texture2D)) as Texture2D;
		iconDisabled = k.skinManager.LoadAsset(basePath + kConstants.DISABLED, typeof(Texture2D)) as Texture2D;
		ResetRect();
	}
}
