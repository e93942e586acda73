using UnityEngine;
using System;


/// <summary>
/// Keeps kScreen.rect, the screen area between the tool bar and the control bar, and raises
/// OnScreenResize and OnScreenOrientationChanged when the screen changes.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Screen")]
public class kScreen : kAsset {

	[NonSerialized]
	public static ScreenRectStruct rect = new ScreenRectStruct();

	private int lastWidth;
	private int lastHeight;
	private ScreenOrientation lastOrientation;

	public kScreen () {
	}

	public virtual void Awake() {
		lastWidth = Screen.width;
		lastHeight = Screen.height;
		lastOrientation = Screen.orientation;
		UpdateRect();
	}

	public virtual void Update() {
		bool widthChanged = Screen.width != lastWidth;
		bool heightChanged = Screen.height != lastHeight;
		UpdateRect();
		if (widthChanged || heightChanged) {
			lastWidth = Screen.width;
			lastHeight = Screen.height;
			k.events.DoScreenResize(Screen.width, Screen.height, heightChanged, widthChanged);
		}
		if (Screen.orientation != lastOrientation) {
			lastOrientation = Screen.orientation;
			k.events.DoScreenOrientationChanged(Screen.orientation);
		}
	}

	/// <summary>
	/// A bar that is missing or not yet initialized takes no room.
	/// </summary>
	public virtual void UpdateRect() {
		int top = (k.toolBar && k.toolBar.initialized) ? k.toolBar.GetVisibleHeight() : 0;
		int bottom = (k.controlBar && k.controlBar.initialized) ? Screen.height - k.controlBar.GetVisibleHeight() : Screen.height;
		rect.Set(0, top, Screen.width, bottom);
	}

	public override void Main() {
	}
}
