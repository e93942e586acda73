using System;
using UnityEngine;

/// <summary>
/// An element type's item in the chemistry game's menu (a GUITexture icon with a GUIText label):
/// a click on the visible icon selects its type in the game. textRect is the label's screen rect.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Chem Game/Icon Handler")]
public class IconHandler : MonoBehaviour {
	public string label = string.Empty;
	public int atomContainerTypeID;
	public Color color = Color.white;
	public ChemGame logic;

	[HideInInspector]
	public bool visible;
	[HideInInspector]
	public Rect textRect;

	public virtual void Update() {
		GUIText text = (GUIText)GetComponent(typeof(GUIText));
		textRect = text.GetScreenRect();

		GUITexture icon = (GUITexture)GetComponent(typeof(GUITexture));
		icon.color = color;
		if (visible && Input.GetMouseButtonDown(0) && icon.HitTest(Input.mousePosition)) logic.selectedTypeID = atomContainerTypeID;
	}
}
