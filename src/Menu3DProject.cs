using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A project tile of the 3D menu wall: the project's title in the current language and its image (from the
/// menu's own files); hidden while the project is not visible; a click opens the project through the menu's
/// RenderPlayerMenuControl.
/// </summary>
[Serializable]
public class Menu3DProject : Menu3DTile {
	public RenderPlayerMenuProjectData project;

	public virtual IEnumerator Start() {
		SetTitle(kGlobals.languageId);
		OnVisibilityUpdate();
		if (project.available) {
			yield return StartCoroutine(project.LoadImage(k.dataSource.GetFileUrl(project.GetImagePath())));
			GetComponent<Renderer>().material.mainTexture = project.image;
		}
	}

	public override void SetTitle(string langId) {
		title = project.GetTitleText(langId);
	}

	public virtual void OnVisibilityUpdate() {
		SetVisible(project.IsVisible());
	}

	public virtual void OnMouseUpAsButton() {
		wall.GetManager().GetComponent<RenderPlayerMenuControl>().Open3D(project.mainCategory.id, project.subCategory.id, project.id);
	}
}
