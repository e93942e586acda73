/*
 * Base class for the service's on-screen GUI elements. It turns the pointer position into a
 * per-frame movement: StoreOldAxes computes the movement since the last stored position and then
 * stores the current one through StoreNewAxes. GetInputAxes, GetInputAxisX and GetInputAxisY read
 * that movement back. The other members are neutral defaults (no action, false, zero, null, empty
 * or NULLRECT) that the bars, pages and watermark override. An element that overrides nothing
 * draws nothing, and its hit tests never report the pointer as over it.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

/// <summary>
/// Base of the on-screen GUI elements (bars, pages, watermark). Declares the members its subclasses
/// override and keeps the pointer movement of the frame as input axes (pixels since last frame).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/GUI Base")]
public class kGUIBase : kAsset {
	/// <summary>
	/// Screen pixels with the origin at the bottom left, as Input reports them for both the mouse
	/// and touches.
	/// </summary>
	protected Vector2 lastPointerPosition;
	/// <summary>
	/// Holds the movement computed by the last StoreOldAxes call. It keeps that value, unchanged,
	/// until the next call.
	/// </summary>
	protected Vector2 inputAxes;
	/// <summary>
	/// Stays false until a position has been stored. Without it, the first movement would be
	/// measured from (0,0) instead of being zero.
	/// </summary>
	protected bool hasLastPointerPosition;

	/// <summary>
	/// Reads the pointer movement since the last frame (the last touch counts when there are
	/// touches) and keeps the position for the next one.
	/// </summary>
	public virtual void StoreOldAxes() {
		Vector2 position = GetPointerPosition();
		// For example, a stored position of (100,200) and a current one of (110,195) give axes of
		// (10,-5). The first call ever gives (0,0).
		inputAxes = hasLastPointerPosition ? position - lastPointerPosition : Vector2.zero;
		// StoreNewAxes reads the pointer again. Input returns the same position within a frame, so
		// the stored value is the one just used for the movement.
		StoreNewAxes();
	}

	/// <summary>
	/// Remembers the pointer position for the next frame.
	/// </summary>
	public virtual void StoreNewAxes() {
		lastPointerPosition = GetPointerPosition();
		hasLastPointerPosition = true;
	}

	public virtual Vector2 GetInputAxes() {
		return inputAxes;
	}

	public virtual float GetInputAxisX() {
		return inputAxes.x;
	}

	public virtual float GetInputAxisY() {
		return inputAxes.y;
	}

	protected Vector2 GetPointerPosition() {
		// While any touch exists, the mouse is ignored and only the most recent touch (index
		// touchCount-1) counts.
		if (Input.touchCount > 0) return Input.GetTouch(Input.touchCount - 1).position;
		return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}

	// Unity callbacks
	public virtual void Awake() {}
	public virtual void Update() {}
	public virtual void OnGUI() {}
	public virtual void OnDisable() {}

	// Showing and hiding
	public virtual IEnumerator Show() { yield break; }
	public virtual void ShowImmediate() {}
	public virtual void Hide() {}
	public virtual void HideImmediate() {}
	public virtual void Change() {}

	// Geometry and state
	public virtual Rect GetRect() { return kConstants.NULLRECT; }
	/// <summary>
	/// The geometry defaults report no state, zero size and NULLRECT, so a subclass that overrides
	/// none of them takes up no space.
	/// </summary>
	public virtual PageState GetState() { return PageState.None; }
	public virtual int GetVisibleHeight() { return 0; }
	public virtual float GetVisibleWidth() { return 0f; }
	public virtual Vector2 GetScrollPosition() { return Vector2.zero; }
	public virtual void ResetScrollPosition() {}
	public virtual void UpdateRects() {}
	public virtual void ResetRects() {}
	public virtual void UpdateGUI() {}
	/// <summary>
	/// kInput.IsMouseOverGUI and IsTouchOverGUI ask the bars and pages through these tests. With
	/// the false defaults, an element that does not override them never keeps a click from the
	/// scene.
	/// </summary>
	public virtual bool IsMouseOverBar() { return false; }
	public virtual bool IsTouchOverBar() { return false; }
	public virtual bool IsMouseOverIcons() { return false; }
	public virtual bool IsTouchOverIcons() { return false; }
	public virtual bool IsMouseOverPage() { return false; }
	public virtual bool IsTouchOverPage() { return false; }
	public virtual bool IsMouseOverWatermark() { return false; }
	public virtual bool IsTouchOverWatermark() { return false; }

	// Control bar
	public virtual Rect GetIconsRect() { return kConstants.NULLRECT; }
	/// <summary>
	/// Null means no button is under the pointer, so callers must handle null.
	/// </summary>
	public virtual ControlButtonStruct GetButtonUnder() { return null; }
	public virtual void MoveCurrentButton() {}
	public virtual void HideThumbnail() {}
	public virtual void ClickOnButton(ControlButtonStruct button) {}
	public virtual void ClickOnButton(string buttonId) {}
	public virtual void ClickOnIcon(ControlIconStruct icon) {}
	public virtual void ClickOnIcon(string iconId) {}
	public virtual GUIStyle GetControlButtonIconStyle() { return null; }
	public virtual void SetControlButtonIconStyle(GUIStyle _iconStyle) {}

	// Tool buttons
	public virtual ToolButtonStruct GetButton(string id) { return null; }
	public virtual JsonData GetButtonData(JsonData jsonData, string id) { return null; }
	public virtual void SetVisible(string id, bool visible) {}
	public virtual bool GetVisible(string id) { return false; }
	public virtual void SetState(string id, bool state) {}
	public virtual bool GetState(string id) { return false; }
	public virtual void AddPendingButtonVisibility(string id, bool visible) {}
	public virtual void AddPendingButtonState(string id, bool state) {}
	public virtual void SetSliderValue(string id, float value) {}
	public virtual float GetSliderValue(string id) { return 0f; }
	protected virtual void UpdatePendingButtonSettings() {}
	protected virtual void UpdatePendingButtonVisibilitySettings() {}
	protected virtual void UpdatePendingButtonStateSettings() {}
	public virtual void UpdateHints() {}
	public virtual void UpdateIcons() {}

	// Contrast bar and watermark
	public virtual void SetValue(float _value) {}
	public virtual float GetValue() { return 0f; }
	public virtual void UpdateWatermark() {}

	// Pages
	public virtual string GetId() { return string.Empty; }
	public virtual GUIStyle GetPageStyle() { return null; }
	public virtual int GetContentMaxWidth() { return 0; }
	protected virtual string GetPageTitle() { return string.Empty; }
	protected virtual bool IsPositionOverPage(Vector2 _position) { return false; }
	protected virtual bool IsPositionOverScroll(Vector2 _position) { return false; }
	/// <summary>
	/// The base form returns the given style name unchanged, and the parameterless form returns an
	/// empty prefix.
	/// </summary>
	protected virtual string GetPageStylePrefix(string styleName) { return styleName; }
	protected virtual string GetPageStylePrefix() { return string.Empty; }
	protected virtual void GUIDrawPage(bool isRTL, Event _event) {}
	protected virtual void GUIDrawHeader(bool isRTL, Event _event) {}
	protected virtual void GUIDrawScrollView(bool isRTL, Event _event) {}
	protected virtual void GUIDrawScrollBar(bool isRTL, Event _event) {}
	protected virtual void Header(bool isRTL, Event _event) {}
	protected virtual void Content(bool isRTL, Event _event) {}
	public virtual void ClearRelated() {}
	public virtual void UpdateRelated() {}
	public virtual bool HasRelated() { return false; }
	public virtual string GetBaseRelatedUrl() { return string.Empty; }

	// Events
	public virtual void OnScreenResize(object[] @params) {}
	public virtual void OnScreenOrientationChanged(object[] @params) {}
	/// <summary>
	/// Language changes refresh the hints by default. An override that skips the base call loses
	/// that refresh.
	/// </summary>
	public virtual void OnLanguageChanged(params object[] _params) { UpdateHints(); }
	public virtual void OnSkinChanged() {}
	public virtual void OnSkinChanged(params object[] _params) {}
	public virtual void OnClickedAnywhere(params object[] _params) {}
	public virtual void OnThumbnailShow(object[] @params) {}
	public virtual void OnExternalLoaded(object[] @params) {}
}
