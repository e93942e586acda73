using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The canvas an iOS web build shows when no host opened a project: it is shown with the website's
/// address in the user's language (valdatroWebOpenUrl with the language template replaced), as a
/// link that a click opens.
/// </summary>
[Serializable]
public class ValdatroWebFreeViewManager : MonoBehaviour {
	public string openUrl = string.Empty;

	public virtual IEnumerator Initialize(string languageId, string langTemplate) {
		openUrl = RenderPlayer.renderPlayer.valdatroWebOpenUrl;
		if (!string.IsNullOrEmpty(langTemplate))
			openUrl = openUrl.Replace(langTemplate, languageId);
		yield return null;
		gameObject.SetActive(true);
	}

	public virtual void OnGUI() {
		if (GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.45f, Screen.width * 0.5f, Screen.height * 0.1f), openUrl))
			Application.OpenURL(openUrl);
	}
}
