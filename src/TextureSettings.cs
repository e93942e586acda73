using System;
using UnityEngine;

/// <summary>
/// Background texture of a 3D label: the texture and its padding around the text in world units.
/// </summary>
[Serializable]
public class TextureSettings {
	public Texture2D texture;
	public Vector2 padding = new Vector2(0.2f, 0.1f);
}
