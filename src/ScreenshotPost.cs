using UnityEngine;
using System;

/// <summary>
/// Post effect added to the camera while kImageDrop renders a screenshot: the image goes through
/// the current material.
/// </summary>
[Serializable]
public class ScreenshotPost : MonoBehaviour {

	public Material material;

	public virtual void OnRenderImage(RenderTexture source, RenderTexture destination) {
		Graphics.Blit(source, destination, material);
	}
}
