using UnityEngine;
using System;

/// <summary>
/// The 3D menu's root: holds the menu settings that the wall layout reads.
/// </summary>
[Serializable]
public class Menu3DManager : MonoBehaviour {
	public Menu3DManagerData data = new Menu3DManagerData();
}

[Serializable]
public class Menu3DManagerData {
	public Menu3DManagerSettings settings = new Menu3DManagerSettings();
}

/// <summary>
/// Scenes left off the wall, and the placeholders put where a category runs out of projects.
/// </summary>
[Serializable]
public class Menu3DManagerSettings {
	public string[] excludedScenes = new string[0];
	public RenderPlayerMenuData elementDummy;
	public RenderPlayerMenuProjectData projectDummy;
}
