using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Sits on the loading screen prefab: its progress bar image, and the logo image showing the
/// loaded project's category (the category type from logoData, the sprite from logos).
/// </summary>
[Serializable]
public class RenderPlayerLoadingProgressData : MonoBehaviour {
	public Image progressBarImage;
	public Image logoImage;
	public SerializableRenderPlayerMenuProjectLogoData logoData;
	public RenderPlayerLoadingProgressLogoData[] logos = new RenderPlayerLoadingProgressLogoData[0];

	/// <summary>
	/// The form LoaderObjectManager sends: main category, sub category, project id.
	/// </summary>
	public virtual void SetupLogo(string[] @params) {
		SetupLogo(@params[0], @params[1], @params[2]);
	}

	/// <summary>
	/// Shows the logo of the project's category; with no matching logo the logo image is hidden.
	/// </summary>
	public virtual void SetupLogo(string mainCategory, string subCategory, string projectId) {
		RenderPlayerMenuSyntheticCategoryType categoryType = logoData ? logoData.GetCategoryType(mainCategory, subCategory, projectId) : RenderPlayerMenuSyntheticCategoryType.None;
		Sprite sprite = null;
		for (int i = 0; i < logos.Length; i++) {
			if (logos[i].categoryType == categoryType) {
				sprite = logos[i].sprite;
				break;
			}
		}
		if (logoImage) {
			logoImage.sprite = sprite;
			logoImage.enabled = sprite != null;
		}
	}
}
