using System;
using UnityEngine;

/// <summary>
/// Keeps the width the menu button takes at each side of the screen ("Menu Button" style with its
/// margins), which the control bar leaves out of its deadzone.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/MenuButton")]
public class kMenuButton : kAsset {
	[HideInInspector]
	public float rectWidth;

	public virtual void Update() {
		GUISkin skin = k.skinManager ? k.skinManager.GetCurrentGUISkin() : null;
		if (skin) {
			GUIStyle style = skin.GetStyle("Menu Button");
			rectWidth = (kGlobals.menuButtonVisible && style != null) ? style.fixedWidth + style.margin.left + style.margin.right : 0f;
		}
	}
}
