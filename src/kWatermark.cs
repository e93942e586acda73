/*
 * Draws a skin-styled watermark area holding a logo button, placed at a screen corner, edge or
 * centre, fading in on Show and out on Hide. Update moves currentAlpha toward alpha, or toward 0
 * when fading out, with Lerp and snaps once within 0.02; at the end of a fade-out it disables the
 * component. Update also realigns whenever the alignment settings differ from the last ones
 * applied. UpdateWatermark sizes the rect from the skin and then positions it, and it runs on
 * Show, screen resize and orientation change. Clicking the logo while no fade is running and the
 * scene has started leaves full screen.
 */
using System;

using UnityEngine;

using Boo.Lang;

using LitJson;

using UnityScript.Lang;
[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/Watermark")]
public class kWatermark : kGUIBase {
	public float alpha;
	public HorizontalAlign alignHorizontal;
	public VerticalAlign alignVertical;
	public Vector2 alignOffset;
	public float speed;
	private float currentAlpha;
	private GUIFadingState fadingState;
	private Rect watermarkRect;
	private HorizontalAlign lastAlignHorizontal;
	private VerticalAlign lastAlignVertical;
	private Vector2 lastAlignOffset;
	public kWatermark() {
		alpha = 1f;
		alignHorizontal = HorizontalAlign.Left;
		alignVertical = VerticalAlign.Top;
		alignOffset = Vector2.zero;
		speed = 5f;
		fadingState = GUIFadingState.None;
		watermarkRect = kConstants.NULLRECT;
		lastAlignHorizontal = HorizontalAlign.None;
		lastAlignVertical = VerticalAlign.None;
		lastAlignOffset = Vector2.zero;
	}
	/// <summary>
	/// The last* fields take the inspector values so Update sees no change and does not align
	/// before the rect has been sized; the component starts disabled.
	/// </summary>
	public override void Awake() {
		lastAlignHorizontal = alignHorizontal;
		lastAlignVertical = alignVertical;
		lastAlignOffset = alignOffset;
		base.SetEnabled(false);
	}
	public override void Update() {
		// Clamped on every call, so an out-of-range inspector value never reaches the fades.
		alpha = Mathf.Clamp(alpha, 0f, 1f);
		if (fadingState != GUIFadingState.None) {
			if (fadingState == GUIFadingState.FadingIn) {
				// Each frame covers a fraction deltaTime*speed of the remaining distance; at speed
				// 5 and 60 fps that is about 0.083, so from 0 toward 1 the first step reaches
				// about 0.083. The fade stops once within 0.02 of alpha.
				currentAlpha = Mathf.Lerp(currentAlpha, alpha, Time.deltaTime*(speed));
				if (currentAlpha > (alpha-0.0200000009f)) {
					fadingState = GUIFadingState.None;
					currentAlpha = alpha;
				} 
			} else if (fadingState == GUIFadingState.FadingOut) {
				currentAlpha = Mathf.Lerp(currentAlpha, 0f, Time.deltaTime*(speed));
				if (currentAlpha < 0.0200000009f) {
					fadingState = GUIFadingState.None;
					HideImmediate();
				} 
			} 
		} else {
			// When no fade is running, changes to alpha show at once.
			currentAlpha = alpha;
		} 
		if (lastAlignHorizontal != alignHorizontal || lastAlignVertical != alignVertical || lastAlignOffset != alignOffset) {
			AlignToScreen();
		} 
	}
	public override void Initialize() {
		base.Initialize();
		if (!(initialized)) {
			initialized = true;
		} 
	}
	public virtual void Show() {
		UpdateWatermark();
		currentAlpha = 0;
		fadingState = GUIFadingState.FadingIn;
		base.SetEnabled(true);
	}
	/// <summary>
	/// Only starts a fade-out when enabled; HideImmediate runs once currentAlpha drops below 0.02.
	/// </summary>
	public override void Hide() {
		if (enabled) {
			fadingState = GUIFadingState.FadingOut;
		} 
	}
	public override void HideImmediate() {
		base.SetEnabled(false);
	}
	public override void UpdateWatermark() {
		UpdateRects();
		AlignToScreen();
	}
	public override bool IsMouseOverWatermark() {
		bool result = enabled;
		if (result) {
			// Input.mousePosition has y pointing up from the bottom of the screen, while
			// watermarkRect is in GUI coordinates, so the point goes through kUtils.ReverseY
			// before the test.
			result = watermarkRect.Contains(kUtils.ReverseY(Input.mousePosition));
		} 
		return result;
	}
	/// <summary>
	/// Tests the touch at index touchCount - 1 and returns false when there are no touches.
	/// </summary>
	public override bool IsTouchOverWatermark() {
		bool result = enabled;
		if (result) {
			result = Input.touchCount > 0;
		} 
		if (result) {
			result = watermarkRect.Contains(kUtils.ReverseY(Input.GetTouch(Input.touchCount - 1).position));
		} 
		return result;
	}
	/// <summary>
	/// Only resets the rect to the "Watermark" style's fixed size at 0,0; AlignToScreen must follow
	/// to place it on screen.
	/// </summary>
	public override void UpdateRects() {
		GUISkin currentSkin = kService.skinManager.GetCurrentGUISkin();
		if (currentSkin) {
			GUIStyle watermarkStyle = currentSkin.GetStyle("Watermark");
			GUIStyle logoStyle = currentSkin.GetStyle("Watermark Logo");
			watermarkRect = new Rect(0f, 0f, watermarkStyle.fixedWidth, watermarkStyle.fixedHeight);
		} 
	}
	/// <summary>
	/// In right-to-left languages Left and Right swap sides, and offsets are scaled by
	/// kGlobals.skinSize. For Bottom with Screen.height 800, offset.y 10, skinSize 1 and rect
	/// height 40, y = 800 - 10 - 40 = 750. Center ignores the offsets.
	/// </summary>
	private void AlignToScreen() {
		bool isRightToLeft = kService.data.IsRightToLeft();
		if (alignHorizontal == HorizontalAlign.Left) {
			watermarkRect.x = isRightToLeft ? kScreen.rect.Right((int)(alignOffset.x*(kGlobals.skinSize)+watermarkRect.width)) : kScreen.rect.Left((int)(alignOffset.x*(kGlobals.skinSize)));
		} else if (alignHorizontal == HorizontalAlign.Center) {
			watermarkRect.x = kScreen.rect.HorzCenter((int)watermarkRect.width);
		} else if (alignHorizontal == HorizontalAlign.Right) watermarkRect.x = isRightToLeft ? kScreen.rect.Left((int)(alignOffset.x*(kGlobals.skinSize))) : kScreen.rect.Right((int)(alignOffset.x*(kGlobals.skinSize)+watermarkRect.width));
		if (alignVertical == VerticalAlign.Top) {
			watermarkRect.y = alignOffset.y*(kGlobals.skinSize);
		} else if (alignVertical == VerticalAlign.Center) {
			watermarkRect.y = Screen.height/2 - watermarkRect.height/2;
		} else if (alignVertical == VerticalAlign.Bottom) watermarkRect.y = Screen.height - alignOffset.y*(kGlobals.skinSize) - (watermarkRect.height);
		// Recording the applied settings stops Update from realigning again on the next frame.
		lastAlignHorizontal = alignHorizontal;
		lastAlignVertical = alignVertical;
		lastAlignOffset = alignOffset;
	}
	public override void OnGUI() {
		if (initialized) {
			bool isRTL = kService.data.IsRightToLeft();
			GUI.skin = kService.skinManager.GetCurrentGUISkin();
			GUI.depth = kConstants.GUI_DEPTH_WATERMARK;
			Color color = GUI.color;
			// The GUI colour's alpha carries the fade while drawing and is reset to 1 afterwards,
			// so GUI drawn later is not faded.
			color.a = currentAlpha;
			GUI.color = color;
			GUILayout.BeginArea(watermarkRect, string.Empty, "Watermark");
			GUILayout.BeginHorizontal(new GUILayoutOption[]{});
			if (GUILayout.Button(string.Empty, "Watermark Logo", new GUILayoutOption[]{}) && fadingState == GUIFadingState.None && kGlobals.sceneStarted) {
				k.control.SetFullScreen(false);
				k.events.DoFullScreen(false);
				if (k.anaglyph.activated && SystemInfo.supportsGyroscope) k.control.SetAnaglyph(false);
			} 
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			// Input events over the rect, other than layout and repaint, are consumed so OnGUI
			// code that sees the event later does not also react to clicks on the watermark.
			if (Event.current.type != EventType.Layout && Event.current.type != EventType.Repaint && watermarkRect.Contains(Event.current.mousePosition)) Event.current.Use();
			color = GUI.color;
			color.a = 1f;
			GUI.color = color;
		} 
	}
	/// <summary>
	/// Disabling resets the fade and the rect, so a later Show starts transparent and recomputes
	/// the rect.
	/// </summary>
	public override void OnDisable() {
		currentAlpha = 0;
		watermarkRect = kConstants.NULLRECT;
		fadingState = GUIFadingState.None;
	}
	public override void OnScreenResize(object[] @params) {
		if (enabled && initialized) UpdateWatermark();
	}
	public override void OnScreenOrientationChanged(object[] @params) {
		if (enabled && initialized) UpdateWatermark();
	}
	public override void Main() {
	}
}
