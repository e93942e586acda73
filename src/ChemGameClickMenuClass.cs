using System;
using UnityEngine;

/// <summary>
/// The chemistry game's side menu, built of GUITextures: window, header, body and footer, the
/// header icon, the evaluate box (with a GUIText) and one item per element type; with its layout
/// sizes (in pixels at skin size 1), colours and font.
/// </summary>
[Serializable]
public class ChemGameClickMenuClass {
	public bool visible;
	public GUITexture window;
	public GUITexture header;
	public GUITexture body;
	public GUITexture footer;
	public GUITexture icon;
	public GUITexture evaluate;
	public IconHandler[] items = new IconHandler[0];

	public Color rightColor = Color.green;
	public Color wrongColor = Color.red;
	public Color fontColor = Color.white;
	public int fontSize = 16;

	public int iconSpace = 10;
	public int iconSize = 40;
	public float iconOffset;
	public int labelHeight = 20;
	public float verticalMargin = 10;
	public float horizontalMargin = 20;
	public float verticalOffset = 10;
	public float horizontalOffset = 10;
	public bool verticalAlignToCenter = true;
	public float scaleMultiplier = 1.2f;

	[HideInInspector]
	public float originalHeaderHeight;
	[HideInInspector]
	public float originalFooterHeight;
}
