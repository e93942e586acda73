using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the windows of the scene (and those added at run time, such as the dialogs), initializes
/// them and lists the visible ones.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/WindowManager")]
public class kWindowManager : kAsset {
	private List<kCustomWindow> windows = new List<kCustomWindow>();

	public override void Initialize() {
		base.Initialize();
		if (!initialized) {
			foreach (kCustomWindow window in FindObjectsOfType(typeof(kCustomWindow))) AddWindow(window);
			initialized = true;
		}
	}

	public virtual void AddWindow(kCustomWindow window) {
		if (!window || windows.Contains(window)) return;
		windows.Add(window);
		if (!window.initialized) window.Initialize();
	}

	/// <summary>
	/// The windows that are enabled and visible.
	/// </summary>
	public virtual kCustomWindow[] GetActiveWindows() {
		windows.RemoveAll(w => !w);
		return windows.FindAll(w => w.enabled && w.GetVisible()).ToArray();
	}
}
