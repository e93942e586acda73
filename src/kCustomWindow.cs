using System;
using UnityEngine;

/// <summary>
/// Base of the GUI windows (kWindow, kPanelWindow, kPlayer, kTextGameWindow): size and alignment to
/// the screen, popup fade and scale, dragging, and the drawing hooks its subclasses override.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/Custom Window")]
public class kCustomWindow : kAsset {
	private static int nextInternalId = 1000;

	public int left = 10;
	public int top = 10;
	public int width = 200;
	public int height = 200;
	public HorizontalAlign horizontalAlign = HorizontalAlign.None;
	public VerticalAlign verticalAlign = VerticalAlign.None;
	public int horizontalOffset = 10;
	public int verticalOffset = 10;
	public bool draggable = true;
	public int depth;
	/// <summary>
	/// Scale the window pops up from; 1 means no scaling.
	/// </summary>
	public float popupScale = 0.8f;
	public float popupSpeed = 15f;

	[HideInInspector]
	public int internalId;
	[HideInInspector]
	public Rect windowRect = kConstants.NULLRECT;
	[HideInInspector]
	public float currentAlpha;
	[HideInInspector]
	public float currentScale = 1f;
	[HideInInspector]
	public Vector2 pivotPoint = Vector2.zero;
	[HideInInspector]
	public GUIFadingState fadingState = GUIFadingState.None;
	[HideInInspector]
	public bool disableAfterHide;
	[HideInInspector]
	public bool isDragged;
	protected int origWidth;
	protected int origHeight;
	protected bool moved;

	/// <summary>
	/// Registers the window with the window manager (windows woken before the service are found when
	/// the manager initializes).
	/// </summary>
	public virtual void Awake() {
		internalId = nextInternalId++;
		origWidth = width;
		origHeight = height;
		if (k.windowManager) k.windowManager.AddWindow(this);
	}

	public virtual void Start() {
		if (!initialized) Initialize();
	}

	public override void Initialize() {
		base.Initialize();
		UpdateWindowRect();
		AlignToScreen();
		initialized = true;
	}

	/// <summary>
	/// Fades and scales the window toward shown or hidden; a faded-out window is disabled when the
	/// hide asked for it.
	/// </summary>
	public virtual void Update() {
		if (fadingState == GUIFadingState.FadingIn) {
			currentAlpha = Mathf.Lerp(currentAlpha, 1f, Time.deltaTime * popupSpeed);
			currentScale = Mathf.Lerp(currentScale, 1f, Time.deltaTime * popupSpeed);
			if (currentAlpha > 0.98f) {
				currentAlpha = 1f;
				currentScale = 1f;
				fadingState = GUIFadingState.None;
			}
		} else if (fadingState == GUIFadingState.FadingOut) {
			currentAlpha = Mathf.Lerp(currentAlpha, 0f, Time.deltaTime * popupSpeed);
			currentScale = Mathf.Lerp(currentScale, popupScale, Time.deltaTime * popupSpeed);
			if (currentAlpha < 0.02f) {
				currentAlpha = 0f;
				fadingState = GUIFadingState.None;
				if (disableAfterHide) enabled = false;
			}
		}
		pivotPoint = windowRect.center;
	}

	public virtual void OnEnable() {}

	public virtual void OnDisable() {
		currentAlpha = 0f;
		currentScale = popupScale;
		fadingState = GUIFadingState.None;
		if (isDragged) {
			isDragged = false;
			if (k.input) k.input.SetGUIDragging(false);
		}
	}

	public virtual void OnGUI() {}

	/// <summary>
	/// Enables the window and pops it up from popupScale and zero alpha.
	/// </summary>
	public virtual void Show() {
		if (!initialized) Initialize();
		if (!enabled || fadingState == GUIFadingState.FadingOut || currentAlpha <= 0f) {
			currentAlpha = 0f;
			currentScale = popupScale;
		}
		disableAfterHide = false;
		fadingState = GUIFadingState.FadingIn;
		enabled = true;
	}

	public virtual void Hide() {
		Hide(true, true);
	}

	/// <summary>
	/// Hides with or without the fade, and disables the window at the end when asked to.
	/// </summary>
	public virtual void Hide(bool fade, bool disable) {
		disableAfterHide = disable;
		if (fade && enabled) {
			fadingState = GUIFadingState.FadingOut;
		} else {
			currentAlpha = 0f;
			fadingState = GUIFadingState.None;
			if (disable) enabled = false;
		}
	}

	public virtual bool GetVisible() {
		return enabled && (currentAlpha > 0f || fadingState == GUIFadingState.FadingIn);
	}

	public virtual void SetSize(int newWidth, int newHeight) {
		width = newWidth;
		height = newHeight;
		UpdateWindowRect();
		KeepOnScreen();
		AlignToScreen();
	}

	public virtual void SkinSizeMultiply() {
		width = (int)(origWidth * kGlobals.skinSize);
		height = (int)(origHeight * kGlobals.skinSize);
		UpdateWindowRect();
	}

	protected virtual void UpdateWindowRect() {
		windowRect = new Rect(left, top, width, height);
		pivotPoint = windowRect.center;
	}

	/// <summary>
	/// Places the window by its alignments and offsets; None keeps left or top.
	/// </summary>
	public virtual void AlignToScreen() {
		Rect screen = new Rect(kScreen.rect.left, kScreen.rect.top, kScreen.rect.width, kScreen.rect.height);
		switch (horizontalAlign) {
			case HorizontalAlign.Left: left = (int)(screen.x + horizontalOffset); break;
			case HorizontalAlign.Center: left = (int)(screen.x + (screen.width - width) / 2f + horizontalOffset); break;
			case HorizontalAlign.Right: left = (int)(screen.x + screen.width - width - horizontalOffset); break;
		}
		switch (verticalAlign) {
			case VerticalAlign.Top: top = (int)(screen.y + verticalOffset); break;
			case VerticalAlign.Center: top = (int)(screen.y + (screen.height - height) / 2f + verticalOffset); break;
			case VerticalAlign.Bottom: top = (int)(screen.y + screen.height - height - verticalOffset); break;
		}
		UpdateWindowRect();
	}

	/// <summary>
	/// Keeps the window rect inside the screen and takes its position as left and top.
	/// </summary>
	public virtual void KeepOnScreen() {
		windowRect.x = Mathf.Clamp(windowRect.x, 0f, Mathf.Max(0f, Screen.width - windowRect.width));
		windowRect.y = Mathf.Clamp(windowRect.y, 0f, Mathf.Max(0f, Screen.height - windowRect.height));
		left = (int)windowRect.x;
		top = (int)windowRect.y;
	}

	/// <summary>
	/// A window that was not moved by the user follows its alignment, so it stays in place on a
	/// screen resize; a moved window keeps its position (and takes its new size).
	/// </summary>
	public virtual void StickToScreen() {
		if (!moved) AlignToScreen();
		else UpdateWindowRect();
	}

	public virtual void SetMoved(bool _moved) {
		moved = _moved;
	}

	public virtual bool IsMouseOverWindow() {
		return enabled && windowRect.Contains(kUtils.ReverseY(Input.mousePosition));
	}

	// Drawing hooks
	protected virtual void WindowFunc(int windowID) {}
	protected virtual void GUIDrawHeader(bool isRTL, Event e) {}
	protected virtual void GUIDrawContent(bool isRTL, Event e) {}
	protected virtual void GUIDrawFooter(bool isRTL, Event e) {}
	protected virtual void Header(Rect rect, bool isRTL, Event e) {}
	protected virtual void Content(Rect rect, bool isRTL, Event e) {}
	protected virtual void Content(bool isRTL, Event e) {}
	protected virtual void Footer(Rect rect, bool isRTL, Event e) {}
	protected virtual void ResizeToContentSize(int newContentWidth, int newContentHeight) {
		if (width != newContentWidth || height != newContentHeight) SetSize(newContentWidth, newContentHeight);
	}
	protected virtual Vector2 GetContentSizeOffset() { return Vector2.zero; }
	protected virtual GUIStyle GetCurrentWindowStyle() { return GUIStyle.none; }
	protected virtual GUIStyle GetCurrentContentStyle() { return GUIStyle.none; }
	protected virtual GUIStyle GetCurrentFooterStyle() { return GUIStyle.none; }
	protected virtual GUIStyle GetCurrentIconStyle(bool isRTL) { return GUIStyle.none; }
	protected virtual void UpdateMinimumHeaderWidth(Rect rect, bool isRTL, Event e) {}
	public virtual bool IsMouseOverTitle() { return false; }
	public virtual void SetClosable(object[] param) {}
	public virtual void SetClosable(bool isClosable) {}
	public virtual void UpdateText(string titleMsg, string dialog, string yes, string no, object cancel) {}
	public virtual void ShowDialog() { Show(); }
	protected virtual void LoadTexts() {}
	public virtual void SelectLabel(object[] @params) {}
	public virtual bool IsIntInArray(int i, int[] array) { return Array.IndexOf(array, i) > -1; }
	public virtual void Reset() {}

	// Events
	public virtual void OnLanguageChanged() {}
	public virtual void OnLanguageChanged(object[] @params) { OnLanguageChanged(); }
	public virtual void OnSkinChanged() { SkinSizeMultiply(); }
	public virtual void OnSkinChanged(object[] @params) { OnSkinChanged(); }

	// Player windows
	public virtual void HideAndDisable() { Hide(true, true); }
	public virtual void HideAndKeepEnabled() { Hide(true, false); }
	public virtual void ResetPlayer() {}
	public virtual void Play() {}
	public virtual void Pause() {}
	public virtual void Rewind() {}
	public virtual void Stop() {}
	public virtual PlayerState GetState() { return PlayerState.Paused; }
	public virtual void ResetUptimeTimer() {}
	public virtual void SetTime(float _time) {}
	public virtual float GetTime() { return 0f; }
	public virtual float GetLength() { return 0f; }
	public virtual bool IsPlaying() { return false; }
	public virtual bool IsPaused() { return false; }
	public virtual bool IsDownloading() { return false; }
	public virtual bool IsGUIChanged() { return false; }
	public virtual bool IsOpaque() { return currentAlpha >= 1f; }
	public virtual void ResetVisibility() {}
	protected virtual void SetState(PlayerState _state) {}
	protected virtual void SetLength(float _length) {}
	protected virtual GUIStyle GetCurrentButtonStyle(bool isRTL) { return GUIStyle.none; }
	protected virtual string FormatTime(float _time) { return string.Empty; }
	protected virtual void UnmuteSound() {}
	protected virtual void DoButtonClick() {}
}
