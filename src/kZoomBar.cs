/*
 * Fades a zoom bar in and out and draws its thumbnail at the current zoom value. Show enables the
 * bar and restarts the countdown. Update advances the fade, and once uptime passes without a new
 * Show it calls Hide to fade out. When the fade-out ends, the bar disables itself, and OnDisable
 * resets alpha, state and timer for the next Show.
 */
using System;
using UnityEngine;

/// <summary>
/// Vertical bar beside the menu button that shows the camera zoom while zooming; it fades in on
/// Show and out after uptime seconds without a new Show.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/ZoomBar")]
public class kZoomBar : kAsset {
	public float speed = 10f;
	public float thumbRelativeHeight = 0.2f;
	public float uptime = 1f;

	private float currentAlpha;
	private float value;
	private GUIFadingState fadingState = GUIFadingState.None;
	private float currentTime;

	public virtual void Awake() {
		enabled = false;
	}

	public override void Initialize() {
		base.Initialize();
		if (!initialized) initialized = true;
	}

	public virtual void Show() {
		if (!kGlobals.zoomVisible) return;
		enabled = true;
		// A bar that is already fully visible stays at full alpha. Show only restarts the
		// countdown, so repeated zoom steps keep the bar up.
		if (currentAlpha < 1f) fadingState = GUIFadingState.FadingIn;
		currentTime = 0f;
	}

	public virtual void Hide() {
		if (enabled) fadingState = GUIFadingState.FadingOut;
	}

	/// <summary>
	/// 0 is zoomed in fully, 1 out fully; the thumb is drawn from the top by this value.
	/// </summary>
	public virtual void SetValue(float _value) {
		value = Mathf.Clamp01(_value);
	}

	public virtual float GetValue() {
		return value;
	}

	public virtual void Update() {
		// The countdown runs only while no fade is in progress. An uptime of 0 or less keeps the
		// bar up until Hide is called.
		if (fadingState == GUIFadingState.None && uptime > 0f) {
			currentTime += Time.deltaTime;
			if (currentTime >= uptime) Hide();
		}
		if (fadingState == GUIFadingState.FadingIn) {
			// This eases the alpha toward 1 by speed times frame time and snaps it to 1 past 0.98.
			// A pure lerp would never reach 1 exactly.
			currentAlpha = Mathf.Lerp(currentAlpha, 1f, Time.deltaTime * speed);
			if (currentAlpha > 0.98f) {
				currentAlpha = 1f;
				fadingState = GUIFadingState.None;
			}
		} else if (fadingState == GUIFadingState.FadingOut) {
			currentAlpha = Mathf.Lerp(currentAlpha, 0f, Time.deltaTime * speed);
			// Disabling the component triggers OnDisable, which clears the fading state.
			if (currentAlpha < 0.02f) enabled = false;
		}
	}

	public virtual void OnGUI() {
		if (!initialized) return;
		GUI.skin = k.skinManager.GetCurrentGUISkin();
		GUI.depth = kConstants.GUI_DEPTH_CONTRASTBAR;
		GUIStyle barStyle = GUI.skin.GetStyle("Zoom Bar");
		GUIStyle thumbStyle = GUI.skin.GetStyle("Zoom Bar Thumb");
		GUIStyle menuButtonStyle = GUI.skin.GetStyle("Menu Button");
		float menuButtonHeight = menuButtonStyle.fixedHeight + menuButtonStyle.margin.top + menuButtonStyle.margin.bottom;
		// The bar takes its share of the screen height, minus the menu button's height and the top
		// margin. It also drops the bottom margin unless the menu button is shown.
		float barHeight = kScreen.rect.height * k.zoom.rectRelativeHeight - menuButtonHeight - barStyle.margin.top - ((kGlobals.menuButtonVisible && k.popupMenu.popupMenuEnabled) ? 0 : barStyle.margin.bottom);
		float bottom = kScreen.rect.top + kScreen.rect.height - ((kGlobals.menuButtonVisible && k.popupMenu.popupMenuEnabled) ? menuButtonHeight : barStyle.margin.bottom) - ((k.controlBar && k.controlBar.enabled) ? k.controlBar.GetVisibleHeight() : 0);
		float x = k.data.IsRightToLeft() ? kScreen.rect.left + barStyle.margin.left : kScreen.rect.left + kScreen.rect.width - barStyle.margin.right - barStyle.fixedWidth;
		Rect barRect = new Rect(x, bottom - barHeight, barStyle.fixedWidth, barHeight);
		float thumbHeight = barHeight * thumbRelativeHeight;
		Color color = GUI.color;
		color.a = currentAlpha;
		GUI.color = color;
		GUI.Box(barRect, string.Empty, barStyle);
		// A value of 0 puts the thumb at the top. With a bar height of 200 and a thumb ratio of
		// 0.2, the thumb is 40 high, and a value of 0.5 places it 80 down.
		GUI.Box(new Rect(barRect.x, barRect.y + (barHeight - thumbHeight) * value, barStyle.fixedWidth, thumbHeight), string.Empty, thumbStyle);
		color.a = 1f;
		GUI.color = color;
	}

	public virtual void OnDisable() {
		fadingState = GUIFadingState.None;
		currentAlpha = 0f;
		currentTime = 0f;
	}
}
