using UnityEngine;
using System;

/// <summary>
/// A category tile of the 3D menu wall: the synthetic category's title in the current language.
/// </summary>
[Serializable]
public class Menu3DCategory : Menu3DTile {
	public RenderPlayerMenuSyntheticCategoryData category;

	public virtual void Start() {
		SetTitle(kGlobals.languageId);
	}

	public override void SetTitle(string langId) {
		category.SetTitle(langId);
		title = category.title.GetText();
	}
}
