using System;
using UnityEngine;

/// <summary>
/// The menu button in the bottom corner, above the control bar (the left corner in right-to-left
/// languages). A click opens or closes the popup menu.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/MenuButtonBar")]
public class kMenuButtonBar : kAsset {
	private Rect buttonRect = kConstants.NULLRECT;

	public virtual void Awake() {
		enabled = false;
	}

	public override void Initialize() {
		base.Initialize();
		if (!initialized) initialized = true;
	}

	public virtual void Show() {
		UpdateRects();
		enabled = true;
	}

	public virtual void Hide() {
		enabled = false;
		if (k.popupMenu) k.popupMenu.Hide();
	}

	/// <summary>
	/// The rect of the menu button in GUI coordinates.
	/// </summary>
	public virtual Rect GetRightTextureRect() {
		UpdateRects();
		return buttonRect;
	}

	public virtual void UpdateRects() {
		GUISkin skin = k.skinManager.GetCurrentGUISkin();
		if (!skin) return;
		GUIStyle style = skin.GetStyle("Menu Button");
		float barHeight = (k.controlBar && k.controlBar.enabled) ? k.controlBar.GetVisibleHeight() : 0f;
		float x = k.data.IsRightToLeft() ? style.margin.left : Screen.width - style.fixedWidth - style.margin.right;
		buttonRect = new Rect(x, Screen.height - barHeight - style.fixedHeight - style.margin.bottom, style.fixedWidth, style.fixedHeight);
	}

	public virtual void OnGUI() {
		if (!initialized) return;
		GUI.skin = k.skinManager.GetCurrentGUISkin();
		GUI.depth = kConstants.GUI_DEPTH_CONTROLBAR;
		if (Event.current.type == EventType.Layout) UpdateRects();
		if (GUI.Button(buttonRect, string.Empty, "Menu Button") && kGlobals.sceneStarted && k.popupMenu.popupMenuEnabled) k.popupMenu.Toggle();
	}
}
