using System;
using UnityEngine;

/// <summary>
/// Loads the pictures of a game from the project's files (through the external loader) and hands
/// them out by their relative path once loaded.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Loaders/Image Loader")]
public class ImageLoader : MonoBehaviour {
	protected System.Collections.Generic.List<string> requested = new System.Collections.Generic.List<string>();

	/// <summary>
	/// The picture at the relative path (e.g. "images/alma.png"), or null while it is loading; the
	/// first call starts the load.
	/// </summary>
	public virtual Texture GetImage(string url) {
		if (kUtils.StringEmpty(url)) return null;
		if (kExternal.files.ContainsKey(url)) return kExternal.files[url].texture;
		if (!requested.Contains(url)) {
			requested.Add(url);
			k.external.LoadTexture(url, url);
		}
		return null;
	}
}
