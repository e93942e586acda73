using UnityEngine;
using System;

/// <summary>
/// One row of the development server menu: a category or project name, its optional translation,
/// whether it is a loadable bundle, its preview picture and whether the filter hides it. Sorted by
/// name.
/// </summary>
[Serializable]
public class LoaderMenuItem : IComparable {
	public string menuText = string.Empty;
	public string translation = string.Empty;
	public bool isBundle;
	public bool isLoaded;
	public bool isFiltered;
	public Texture2D picture;

	public LoaderMenuItem(string menuText, bool isBundle) {
		this.menuText = menuText;
		this.isBundle = isBundle;
	}

	public int CompareTo(object other) {
		return menuText.CompareTo(((LoaderMenuItem)other).menuText);
	}
}
