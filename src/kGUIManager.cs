using System;
using UnityEngine;

/// <summary>
/// Keeps the rects of the GUI parts that have no screen events of their own (control buttons,
/// popup menu, submenu) up to date when the screen size changes.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/GUIManager")]
public class kGUIManager : kAsset {
	public override void Initialize() {
		base.Initialize();
		if (!initialized) initialized = true;
	}

	public virtual void OnScreenResize(object[] @params) {
		if (!initialized) return;
		if (k.controlButtons) k.controlButtons.UpdateRects();
		if (k.popupMenu) k.popupMenu.UpdateRects();
		if (k.submenu) k.submenu.UpdateRects();
	}
}
