using UnityEngine;
using System;

/// <summary>
/// Places one image of the startup help: its GUITexture goes to positionN (screen fractions, the
/// image's lower left corner) and is shrunk to fit the largest height allowed for the screen's
/// orientation (a screen fraction, maxLandscapeN or maxPortainN).
/// </summary>
[Serializable]
public class StartupHelpGuiTexturePositioner : MonoBehaviour {
	public Vector2 positionN = Vector2.zero;
	public Vector2 maxLandscapeN = Vector2.one;
	public Vector2 maxPortainN = Vector2.one;
	private Vector2 originalSize = Vector2.zero;

	public virtual void Awake() {
		originalSize = new Vector2(guiTexture.pixelInset.width, guiTexture.pixelInset.height);
	}

	public virtual void UpdateGuiTexture() {
		Vector2 maxN = Screen.width >= Screen.height ? maxLandscapeN : maxPortainN;
		float scale = 1;
		if (originalSize.y > maxN.y * Screen.height)
			scale = maxN.y * Screen.height / originalSize.y;
		Rect inset = guiTexture.pixelInset;
		inset.width = originalSize.x * scale;
		inset.height = originalSize.y * scale;
		guiTexture.pixelInset = inset;
		transform.position = new Vector3(positionN.x, positionN.y, transform.position.z);
	}
}
