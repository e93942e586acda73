using System;
using UnityEngine;

/// <summary>
/// A thumbnail to show above a control button: the image, the button and the button rect in bar
/// coordinates.
/// </summary>
[Serializable]
public class ThumbnailStruct {
	public Texture2D image;
	public ControlButtonStruct parent;
	public Rect parentRect = kConstants.NULLRECT;
}
