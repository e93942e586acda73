using UnityEngine;
using System;

/// <summary>
/// A tile of the 3D menu wall: a renderer and a collider shown or hidden together, and its title, in the
/// current language once the service is ready and again when the language changes, drawn over the tile where
/// the main camera sees it.
/// </summary>
[Serializable]
public class Menu3DTile : MonoBehaviour {
	public Menu3DWall wall;
	public string title = string.Empty;

	public virtual void OnReady() {
		SetTitle(kGlobals.languageId);
	}

	public virtual void OnLanguageChanged(object[] @params) {
		SetTitle((string)@params[0]);
	}

	public virtual void SetTitle(string langId) {
	}

	public virtual void SetVisible(bool visible) {
		GetComponent<Renderer>().enabled = visible;
		GetComponent<Collider>().enabled = visible;
	}

	public virtual void OnGUI() {
		Camera camera = Camera.main;
		Renderer tileRenderer = GetComponent<Renderer>();
		if (!camera || !tileRenderer.enabled) {
			return;
		}
		Vector3 min = camera.WorldToScreenPoint(tileRenderer.bounds.min);
		Vector3 max = camera.WorldToScreenPoint(tileRenderer.bounds.max);
		if (min.z > 0 && max.z > 0) {
			GUI.Label(new Rect(min.x, Screen.height - max.y, max.x - min.x, max.y - min.y), title);
		}
	}
}
