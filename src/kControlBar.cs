/*
 * Draws a bar that slides up from the bottom of the screen with Unity's immediate-mode GUI. It
 * holds a horizontally scrollable row of control buttons, a group of icons and a logo button, and
 * it reports clicks through kService.events. Update runs the open and close animation, the hover
 * thumbnail timer and the eased scrolling. OnGUI uses the resulting height and scroll offset to
 * lay out the bar, and it records the button, icon and scroll rects during Repaint events, which
 * Update and the hit-test methods read later. Initialize must run first, and Show is a coroutine
 * that must be started with StartCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/ControlBar")]
public class kControlBar : kGUIBase
{
	/// <summary>
	/// Height in pixels of the strip above the bar's top edge that IsPositionOverDeadzone also
	/// counts as being over the bar.
	/// </summary>
	public float deadzoneHeight = 20;
	/// <summary>
	/// Once the eased scroll is closer than this many pixels to its target, isScrolling clears and
	/// buttons react to hover and clicks again.
	/// </summary>
	public float scrollThreshold = 5;
	/// <summary>
	/// Lerp rate for easing currentScrollX toward desiredScrollX; zero or below makes the scroll
	/// jump straight to the target.
	/// </summary>
	public float scrollDamping = 5;
	/// <summary>
	/// Multiplier on the input X axis while the buttons are dragged with Fire1.
	/// </summary>
	public float scrollSpeed = 1;
	/// <summary>
	/// Rate at which smoothTime advances per second; at 1 the slide takes about one second, because
	/// SmoothStep reaches its end when smoothTime reaches 1.
	/// </summary>
	public float speed = 1;
	/// <summary>
	/// Seconds a button must stay hovered before its thumbnail shows; zero or below turns hover
	/// thumbnails off.
	/// </summary>
	public float thumbnailDelay = 0.5f;
	/// <summary>
	/// When false, buttons whose state is true never get a hover thumbnail.
	/// </summary>
	public bool thumbnailOnActiveButton = true;

	private ControlBarState barState = ControlBarState.None;
	private bool isScrolling = false;
	private bool isDragged = false;
	private bool scrollable = false;
	private bool lastScrollable = false;
	/// <summary>
	/// Width the content can scroll: the width of the whole button row minus the screen width plus
	/// the icons width, floored at 0.
	/// </summary>
	private float scrollSize = 0;
	private Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Displayed scroll offset, eased each Update toward desiredScrollX and copied into
	/// scrollPosition.x.
	/// </summary>
	private float currentScrollX = 0;
	private float desiredScrollX = 0;
	/// <summary>
	/// Slide animation endpoints; currentPositionY is the bar's visible height in pixels, measured
	/// up from the bottom of the screen.
	/// </summary>
	private float fromPositionY = 0;
	private float toPositionY = 0;
	private float currentPositionY = 0;
	/// <summary>
	/// Rects in GUI coordinates, captured with GUILayoutUtility.GetLastRect during Repaint events.
	/// </summary>
	private Rect barRect = kConstants.NULLRECT;
	private Rect buttonsScrollRect = kConstants.NULLRECT;
	private Rect buttonsEntireRect = kConstants.NULLRECT;
	private Rect iconsRect = kConstants.NULLRECT;
	private ControlButtonStruct clickedButton = null;
	private ControlIconStruct clickedIcon = null;
	/// <summary>
	/// Hover timer; startTime is only ever reset to 0, so the delay check compares accumulated
	/// currentTime against thumbnailDelay.
	/// </summary>
	private float currentTime = 0;
	private float startTime = 0;
	private float smoothTime = 0;
	private ControlButtonStruct buttonUnder = null;
	private ControlButtonStruct lastButtonUnder = null;
	private bool isLeftShadowVisible = false;
	private bool isRightShadowVisible = false;
	private bool lastRTL = false;
	private GUISkin lastSkin = null;
	private bool isEventOverButtons = false;
	/// <summary>
	/// Stays false until the first Repaint after OnDisable or UpdateGUI; scroll measurement and
	/// centering wait for it so that they use rects laid out in a completed pass.
	/// </summary>
	private bool guiUpdated = false;
	/// <summary>
	/// Set by Show so that the next eligible Repaint moves the scroll to the current button.
	/// </summary>
	private bool resetScrollPosition = false;
	private bool moveCurrentButtonToCenter = false;
	private bool currentButtonCentered = true; // moved the scroll position to center the current button (if the current button exists)
	/// <summary>
	/// Lerp rate used instead of scrollDamping while the current button is being auto-centered.
	/// </summary>
	private int autoScrollSpeed = 5;
	/// <summary>
	/// Cleared when auto-centering starts and set again by any input axis movement, so an automatic
	/// scroll alone does not pop up thumbnails.
	/// </summary>
	private bool canShowThumbnails = true;

	// Memory optimizations
	private bool isRTL = false;
	private GUISkin skin = null;
	private GUIStyle barStyle = null;
	private ControlButtonStruct[] buttons = null;
	private GUIStyle spaceLeftStyle = null;
	private GUIStyle spaceRightStyle = null;
	private ControlIconStruct[] icons = null;
	private GUIStyle logoStyle = null;
	private int scrollSpaceLeftWidth = 0;
	private int scrollSpaceRightWidth = 0;
	private Rect tempRect = new Rect();
	private GUISkin currentSkin = null;
	private ControlButtonStruct lastButton = null;
	private GUIStyle labelStyle = null;
	private GUIStyle iconStyle = null;
	private Texture2D icon = null;
	private GUIStyle controlButtonStyle = null;
	private GUIStyle leftShadowStyle = null;
	private GUIStyle rightShadowStyle = null;
	private GUIStyle scrollSpaceLeftStyle = null;
	private GUIStyle scrollSpaceRightStyle = null;
	private Rect flexibleRect = new Rect();
	private Rect deadzoneRect = new Rect();
	private ThumbnailStruct tempThumbnail = null;
	private ControlButtonStruct currentButton = null;
	private string separatorStr = "";
	private string typeStr = "";
	private Color origLabelColor = new Color();
	private int origLabelFontSize = 0;
	private float iconWidth = 0;
	private float iconHeight = 0;
	private int buttonWidth = 0;
	
	/// <summary>
	/// Requests centering on the current button. OnGUI picks this up at the next Repaint once
	/// guiUpdated is true, and Update then eases toward the target at autoScrollSpeed.
	/// </summary>
	public override void MoveCurrentButton()
	{
		moveCurrentButtonToCenter = true;
		currentButtonCentered = false;
	}
	
	/// <summary>
	/// Reuses OnDisable to put every runtime field into its closed, unscrolled default.
	/// </summary>
	public override void Awake() // Awake called first before OnEnable
	{
		OnDisable();
	}
	
	public override void Update()
	{
		if(initialized)
		{
			StoreOldAxes();
			if(GetInputAxisX() != 0 || GetInputAxisY() != 0)
				canShowThumbnails = true;
			
			// Example: with speed 1 and frames of 0.02 s, smoothTime is 0.5 after 25 frames,
			// SmoothStep gives 0.5, and the bar is halfway between fromPositionY and toPositionY.
			if(barState == ControlBarState.Opening || barState == ControlBarState.Closing || barState == ControlBarState.Changing)
			{
				smoothTime += Time.deltaTime * speed;
				currentPositionY = Mathf.Lerp(fromPositionY, toPositionY, Mathf.SmoothStep(0, 1, smoothTime));
				// Snaps to the target when within 0.01 px. Opening ends as Opened. Closing ends as
				// Closed and disables the bar. Changing ends as Closed and then runs Show again,
				// so the bar reopens with fresh texts and skin.
				if(Mathf.Abs(currentPositionY - toPositionY) < 0.01f)
				{
					currentPositionY = toPositionY;
					switch(barState)
					{
						case ControlBarState.Opening:
							barState = ControlBarState.Opened;
							break;
						case ControlBarState.Closing:
							barState = ControlBarState.Closed;
							HideImmediate();							
							break;
						case ControlBarState.Changing:
							barState = ControlBarState.Closed;
							StartCoroutine_Auto(Show());
							break;
					}
				}
				
				// While opening, the target is re-read from the current skin each frame, so a skin
				// change partway through the slide ends at the new style's height.
				barStyle = kService.skinManager.GetCurrentGUISkin().GetStyle("Control Bar");
				if(barState == ControlBarState.Opening && barStyle != null)
					toPositionY = (int)barStyle.fixedHeight;
			}

			if(barState == ControlBarState.Opened && kGlobals.sceneStarted)
			{
				// A change of hovered button restarts the timer, so the delay is counted from
				// entering the new button.
				if(lastButtonUnder != buttonUnder)
				{
					lastButtonUnder = buttonUnder;
					ResetThumbnailTimer();
				}
				if(GetInputAxes() != Vector2.zero)
					HideThumbnail();
				// A thumbnail is timed only if the delay is positive, a button is hovered, the
				// active-button rule allows it, the button has a thumbnail, that thumbnail is not
				// already showing, and the button is not the current one.
				if(thumbnailDelay > 0)
					if(buttonUnder != null)
						if(thumbnailOnActiveButton || !buttonUnder.state)
							if((bool)buttonUnder.thumbnail)
								if(!kService.thumbnail.enabled || kService.thumbnail.GetThumbnail().parent != buttonUnder)
									if(buttonUnder.id != kService.controlButtons.GetCurrentButton().id)
									{
										currentTime += Time.deltaTime;
										// Example: a delay of 0.5 at 60 frames per second shows
										// the thumbnail after about 30 frames of continuous hover.
										if(currentTime - startTime >= thumbnailDelay)
											ShowThumbnail(buttonUnder);
									}
				
				if(scrollable)
				{
					if(Input.GetButton("Fire1"))
					{
						if(scrollable && IsPositionOverButtons(Input.mousePosition))
						{
							// Subtracting the axis makes the content follow the pointer: moving
							// right lowers the scroll offset.
							desiredScrollX -= GetInputAxisX() * scrollSpeed;
							isScrolling = true;
							isDragged = true;
						}
						else
							isDragged = false;
					}
					else
						isDragged = false;

					scrollSpaceLeftWidth = GetScrollSpaceLeftWidth();
					scrollSpaceRightWidth = GetScrollSpaceRightWidth();
					
					// When not dragging, the target is pushed back inside the scroll spacer
					// limits, from scrollSpaceLeftWidth to scrollSize minus scrollSpaceRightWidth.
					if(!isDragged)
					{
						if(desiredScrollX < scrollSpaceLeftWidth)
						{
							desiredScrollX = scrollSpaceLeftWidth;
							if(barState == ControlBarState.Opening || barState == ControlBarState.Closing)
								currentScrollX = scrollSpaceLeftWidth;
						}
						else if(desiredScrollX > scrollSize - scrollSpaceRightWidth)
						{
							desiredScrollX = scrollSize - scrollSpaceRightWidth;
							if(barState == ControlBarState.Opening || barState == ControlBarState.Closing)
								currentScrollX = scrollSize - scrollSpaceRightWidth;
						}
					}

					// Closer than 1 px and not auto-centering: the scroll snaps to the target,
					// rounded up, and any pending centering request ends.
					if(Mathf.Abs(currentScrollX - desiredScrollX) < 1 && currentButtonCentered)
					{
						currentScrollX = Mathf.Ceil(desiredScrollX);
						moveCurrentButtonToCenter = false;
					}
					else
					{
						if(!moveCurrentButtonToCenter)
						{
							// Example: with damping 5 at 60 frames per second, each frame covers
							// about 8% (0.0167 × 5) of the remaining gap.
							desiredScrollX = Mathf.Clamp(desiredScrollX, 0, scrollSize);
							currentScrollX = scrollDamping <= 0 ? desiredScrollX : Mathf.Lerp(currentScrollX, desiredScrollX, Time.deltaTime * scrollDamping);
						}
						else
							currentScrollX = Mathf.Lerp(currentScrollX, desiredScrollX, Time.deltaTime * autoScrollSpeed);
					}

					scrollPosition.x = currentScrollX;
					if(isScrolling)
						if(Mathf.Abs(currentScrollX - desiredScrollX) < scrollThreshold)
							isScrolling = false;
				}
				else
					isScrolling = false;
			}
			
			StoreNewAxes();
		}
		else
		{
			// Until both the button and icon services report ready, Update only polls them; OnGUI
			// also draws nothing until then.
			initialized = kService.controlButtons.IsInitialized() && kService.controlIcons.IsInitialized();
		}
	}
	
	public override void Initialize()
	{
		// Initializes the dependent services only the first time. The initialized flag itself is
		// set later by Update.
		base.Initialize();
		if(!initialized)
		{
			kService.controlButtons.Initialize();
			kService.controlIcons.Initialize();
			kService.dragDrop.Initialize();
			currentPositionY = 0;
			barState = ControlBarState.Closed;
		}
	}
	
	public override bool IsMouseOverIcons()
	{
		// The hit test also covers the deadzone strip. Because && binds before ||, the deadzone
		// result decides on its own whenever the first test fails.
		tempRect = new Rect(iconsRect.x, kUtils.ReverseY(iconsRect.y + iconsRect.height), iconsRect.width, iconsRect.height);
		return enabled && tempRect.Contains(kUtils.ReverseY(Input.mousePosition)) || IsPositionOverDeadzone(Input.mousePosition);
	}
	
	public override bool IsTouchOverIcons()
	{
		tempRect = new Rect(iconsRect.x, kUtils.ReverseY(iconsRect.y + iconsRect.height), iconsRect.width, iconsRect.height);
		// Only the most recent touch (index touchCount - 1) is tested.
		if(enabled && Input.touchCount > 0)
		{
			if(tempRect.Contains(kUtils.ReverseY(Input.GetTouch(Input.touchCount - 1).position)))
				return true;
			else if(IsPositionOverDeadzone(Input.GetTouch(Input.touchCount - 1).position))
				return true;
		}
		
		return false;
	}
	
	public override bool IsMouseOverBar()
	{
		// Same precedence as the icons test: enabled guards only the barRect test, not the
		// deadzone test.
		return enabled && barRect.Contains(kUtils.ReverseY(Input.mousePosition)) || IsPositionOverDeadzone(Input.mousePosition);
	}

	public override bool IsTouchOverBar()
	{
		if(enabled && Input.touchCount > 0)
		{
			if(barRect.Contains(kUtils.ReverseY(Input.GetTouch(Input.touchCount - 1).position)))
				return true;
			else if(IsPositionOverDeadzone(Input.GetTouch(Input.touchCount - 1).position))
				return true;
		}

		return false;
	}
	
	public override Rect GetRect()
	{
		return barRect;
	}

	public override Rect GetIconsRect()
	{
		return iconsRect;
	}

	public virtual ControlBarState GetState()
	{
		return barState;
	}
	
	public override int GetVisibleHeight()
	{
		// Visible height in whole pixels; it is 0 when the bar is closed.
		return (int)currentPositionY;
	}
	
	public override ControlButtonStruct GetButtonUnder()
	{
		return buttonUnder;
	}
	
	public override Vector2 GetScrollPosition()
	{
		return scrollPosition;
	}
	
	/// <summary>
	/// Does nothing while the bar is opening, opened or changing. It resets the slide to start at 0
	/// and end at the style height, refreshes button texts and rects and icon rects, and enables
	/// the bar. After 0.2 s it starts the Opening animation, flags the scroll reset and raises the
	/// show event.
	/// </summary>
	public override IEnumerator Show()
	{
		currentSkin = kService.skinManager.GetCurrentGUISkin();
		if(currentSkin && barState != ControlBarState.Opening && barState != ControlBarState.Opened && barState != ControlBarState.Changing)
		{
			barStyle = currentSkin.GetStyle("Control Bar");
			fromPositionY = 0;
			toPositionY = (int)barStyle.fixedHeight;
			currentPositionY = fromPositionY;
			smoothTime = 0;
			kService.controlButtons.UpdateTexts();
			kService.controlButtons.UpdateRects();
			kService.controlIcons.UpdateRects();
			SetEnabled(true);
			yield return new WaitForSeconds(0.2f);
			resetScrollPosition = true;
			barState = ControlBarState.Opening;
			kService.events.DoControlBarShow();
		}
	}
	
	/// <summary>
	/// Starts sliding down from wherever the bar currently is. When Update reaches 0, it calls
	/// HideImmediate.
	/// </summary>
	public override void Hide()
	{
		if(enabled && barState != ControlBarState.Closing && barState != ControlBarState.Closed && barState != ControlBarState.Changing)
		{
			fromPositionY = currentPositionY;
			toPositionY = 0;
			smoothTime = 0;
			barState = ControlBarState.Closing;
		}
	}
	
	/// <summary>
	/// Disables the bar without animation and raises the hide event; Update's Closing branch also
	/// ends here.
	/// </summary>
	public override void HideImmediate()
	{
		SetEnabled(false);
		kService.events.DoControlBarHide();
	}
	
	/// <summary>
	/// Same slide-down as Hide, but the Changing state makes Update call Show at the end, so the
	/// bar closes and reopens.
	/// </summary>
	public override void Change()
	{
		if(enabled && barState != ControlBarState.Closing && barState != ControlBarState.Closed && barState != ControlBarState.Changing)
		{
			fromPositionY = currentPositionY;
			toPositionY = 0;
			smoothTime = 0;
			barState = ControlBarState.Changing;
		}
	}
	
	public override void HideThumbnail()
	{
		kService.thumbnail.Hide();
		ResetThumbnailTimer();
	}
	
	/// <summary>
	/// Follows the same path as a mouse click in GUIDrawButton. It captures the current button
	/// before raising the event, so handlers receive both the clicked button and the previous one.
	/// </summary>
	public override void ClickOnButton(ControlButtonStruct button)
	{
		if(button != null)
		{
			lastButton = kService.controlButtons.GetCurrentButton();
			clickedButton = null;
			HideThumbnail();
			kService.events.DoControlButtonClick(button, lastButton);
		}
	}
	
	/// <summary>
	/// An id with no matching button is ignored.
	/// </summary>
	public override void ClickOnButton(string buttonId)
	{
		ControlButtonStruct button = kService.controlButtons.GetButton(buttonId);
		if(button != null)
			ClickOnButton(button);
	}
	
	public override void ClickOnIcon(ControlIconStruct icon)
	{
		if(icon != null)
		{
			clickedIcon = null;
			kService.events.DoControlIconClick(icon);
		}
	}

	public override void ClickOnIcon(string iconId)
	{
		ControlIconStruct icon = kService.controlIcons.GetIcon(iconId);
		if(icon != null)
			ClickOnIcon(icon);
	}
	
	public override void UpdateGUI()
	{
		// Clearing the flag makes the next Repaint only measure, and the one after it re-evaluate
		// scrolling and centering.
		guiUpdated = false;
	}
	
	private bool IsPositionOverButtons(Vector2 position)
	{
		return buttonsScrollRect.Contains(position);
	}
	
	private bool IsPositionOverDeadzone(Vector2 position)
	{
		// The strip begins after one menu button width and spans the screen minus two such widths.
		// Its height is deadzoneHeight plus 1 so it overlaps the bar's top edge. Example: screen
		// 1000, menu button 80, deadzone 20, bar top 940 gives x 80 to 920 and y 920 to 941.
		deadzoneRect = new Rect(kScreen.rect.left + kService.menuButton.rectWidth, barRect.y - deadzoneHeight, kScreen.rect.width - kService.menuButton.rectWidth * 2, deadzoneHeight + 1.0f);
		return deadzoneRect.Contains(kUtils.ReverseY(position));
	}
	
	private void ResetThumbnailTimer()
	{
		startTime = 0;
		currentTime = 0;
	}
	
	/// <summary>
	/// Converts the button rect from scroll-content coordinates to screen coordinates by
	/// subtracting the scroll offset. In right-to-left layout, the icons sit left of the buttons,
	/// so their right edge is added too.
	/// </summary>
	private void ShowThumbnail(ControlButtonStruct button)
	{
		if(button != null)
			if((bool)button.thumbnail && canShowThumbnails)
			{
				tempThumbnail = new ThumbnailStruct();
				tempThumbnail.image = buttonUnder.thumbnail;
				tempThumbnail.parent = buttonUnder;
				tempThumbnail.parentRect = buttonUnder.rect;
				if(kService.data.IsRightToLeft())
				{
					tempThumbnail.parentRect.x = tempThumbnail.parentRect.x - scrollPosition.x;
					tempThumbnail.parentRect.x = tempThumbnail.parentRect.x + (iconsRect.x + iconsRect.width);
				}
				else
					tempThumbnail.parentRect.x = tempThumbnail.parentRect.x - scrollPosition.x;
				kService.thumbnail.Show(tempThumbnail);
				ResetThumbnailTimer();
		}
	}
	
	/// <summary>
	/// A missing skin or style throws inside the try block, and that is reported as width 0;
	/// GetScrollSpaceRightWidth works the same way.
	/// </summary>
	private int GetScrollSpaceLeftWidth()
	{
		try
		{
			return (int)kService.skinManager.GetCurrentGUISkin().GetStyle("Control Bar Scroll Space Left").fixedWidth;
		}
		catch(System.Exception)
		{
			return 0;
		}
	}
	
	private int GetScrollSpaceRightWidth()
	{
		try
		{
			return (int)kService.skinManager.GetCurrentGUISkin().GetStyle("Control Bar Scroll Space Right").fixedWidth;
		}
		catch(System.Exception)
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Computes the centered target. During a running scene with centering requested,
	/// currentScrollX stays at the displayed offset so Update animates toward the target; otherwise
	/// both values snap to it at once.
	/// </summary>
	private void SetScrollOnFirstButton()
	{
		if(scrollable)
			desiredScrollX = MoveCurrentButtonToCenter();

		if(moveCurrentButtonToCenter && kGlobals.sceneStarted)
			currentScrollX = scrollPosition.x;
		else
		{
			desiredScrollX = currentScrollX;
			scrollPosition.x = currentScrollX;
		}
		resetScrollPosition = false;
		currentButtonCentered = true;
	}
	
	/// <summary>
	/// Sums the widths of visible buttons before the current one. In right-to-left order the
	/// current button's width is included, because the row is drawn reversed and the sum is
	/// measured from the far end. Example, left to right: widths 100 and 120 before a current
	/// button of 80, left spacer 10, view 200 gives 230 - 100 + 40 = 170, then clamped between the
	/// spacer limits. It writes currentScrollX as well as returning it.
	/// </summary>
	private float MoveCurrentButtonToCenter()
	{
		float currentX = 0;
		float leftWidth = GetScrollSpaceLeftWidth();
		float rightWidth = GetScrollSpaceRightWidth();
		currentButton = kService.controlButtons.GetCurrentButton();
		canShowThumbnails = false;
		if(currentButton != null)
		{
			for(int i = 0; i < kControlButtons.buttons.Length; i++)
			{
				if(kControlButtons.buttons[i].id != currentButton.id)
				{
					if(kControlButtons.buttons[i].visible)
						currentX += kControlButtons.buttons[i].rect.width;
				}
				else
				{
					if(kControlButtons.buttons[i].visible)
						if(kService.data.IsRightToLeft())
							currentX += kControlButtons.buttons[i].rect.width;
					break;
				}
			}
			
			if(kService.data.IsRightToLeft())
			{
				// Right-to-left: the same centering, measured from the right end of the whole
				// content width.
				currentScrollX = (buttonsEntireRect.width - currentX - rightWidth) - (buttonsScrollRect.width / 2) + (currentButton.rect.width / 2);
				if(currentScrollX < leftWidth)
					currentScrollX = leftWidth;
				else if(currentScrollX > scrollSize - rightWidth)
					currentScrollX = scrollSize - rightWidth;
			}
			else
			{
				currentScrollX = (currentX + leftWidth) - (buttonsScrollRect.width / 2) + (currentButton.rect.width / 2);
				if(currentScrollX < leftWidth)
					currentScrollX = leftWidth;
				else if(currentScrollX > scrollSize - rightWidth)
					currentScrollX = scrollSize - rightWidth;
			}
		}
		else
		{
			// With no current button, the scroll goes to the start of the row, which is the far
			// end in right-to-left layout.
			if(kService.data.IsRightToLeft())
				currentScrollX = scrollSize - rightWidth;
			else
				currentScrollX = leftWidth;
		}

		return currentScrollX;
	}
	
	public override void OnGUI()
	{
		if(initialized)
		{
			isRTL = kService.data.IsRightToLeft();
			skin = kService.skinManager.GetCurrentGUISkin();
			// Skin and direction stay latched while the bar is closing or changing, so it slides
			// out with the look it opened with.
			if(barState != ControlBarState.Closing && barState != ControlBarState.Changing)
			{
				lastRTL = isRTL;
				lastSkin = skin;
			}
			
			GUI.skin = lastSkin;
			GUI.depth = kConstants.GUI_DEPTH_CONTROLBAR;
			
			barStyle = GUI.skin.GetStyle("Control Bar");
			// Anchors the bar to the bottom edge: its top is Screen.height minus the visible
			// height, and its height is the style height plus 1.
			barRect = new Rect(0, Screen.height - currentPositionY, Screen.width, barStyle.fixedHeight + 1.0f);
			GUILayout.BeginArea(barRect, barStyle);
			GUILayout.BeginHorizontal();
			// Right-to-left puts the icons on the left, so they are laid out first.
			if(lastRTL)
			{
				GUIDrawIcons(lastRTL, Event.current);
				GUIDrawButtons(lastRTL, Event.current);
			}
			else
			{
				GUIDrawButtons(lastRTL, Event.current);
				GUIDrawIcons(lastRTL, Event.current);
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();

			// Pointer events count for the buttons only on the buttons' side of the icons
			// boundary; GUIDrawButton uses this for hover and clicks.
			isEventOverButtons = !isRTL ? Event.current.mousePosition.x < iconsRect.x : Event.current.mousePosition.x > buttonsScrollRect.x;
			
			if(scrollable)
				GUIDrawScrollShadows(lastRTL, Event.current);
			
			// Consumes every non-layout, non-repaint event inside the bar so that GUI drawn
			// underneath does not also react to it.
			if(Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
				if(barRect.Contains(Event.current.mousePosition))
					Event.current.Use();
			
			// Centering runs only on a Repaint after a full measured pass. The check at 583 comes
			// after this one, so the first Repaint only sets the flag.
			if(guiUpdated)
				if(Event.current.type == EventType.Repaint)
				{
					if(resetScrollPosition)
						SetScrollOnFirstButton();
					else if(moveCurrentButtonToCenter)
						SetScrollOnFirstButton();
				}
			if(!guiUpdated)
				if(Event.current.type == EventType.Repaint)
					guiUpdated = true;
		}
	}

	public override GUIStyle GetControlButtonIconStyle()
	{
		return iconStyle;
	}

	public override void SetControlButtonIconStyle(GUIStyle _iconStyle)
	{
		iconStyle = _iconStyle;
	}
	
	void GUIDrawButton(ControlButtonStruct button, bool isRTL, Event e)
	{
		if(button.visible)
		{
			if(button.type == ControlButtonType.Separator)
			{
				// Separators are drawn as a button with style "Control Separator Line" or "Control
				// Separator Space" and have no interaction.
				separatorStr = button.separatorStyle != ControlSeparatorStyle.Line ? "Space" : "Line";
				GUILayout.Button(string.Empty, "Control Separator " + separatorStr);
			}
			else
			{
				// Builds the style name, for example "Control Button Toggle Fixed " followed by
				// the enabled or disabled constant for a fixed toggle button.
				typeStr = !button.isFixed ? "Stretched" : "Fixed";

				if(button.toggle)
					typeStr = "Toggle " + typeStr;

				labelStyle = GUI.skin.GetStyle("Control Button Label");
				iconStyle = button.type != ControlButtonType.Image ? GUI.skin.GetStyle("Control Button Icon") : GUI.skin.GetStyle("Control Button Image");
				// The label style is shared by all buttons, so colour and font size are changed
				// for this button only and restored after the try block, even if drawing throws.
				origLabelColor = labelStyle.normal.textColor;
				if(button.state)
					labelStyle.normal.textColor = labelStyle.active.textColor;
				origLabelFontSize = labelStyle.fontSize;	
				// Japanese, Chinese and Korean labels get a 20 percent larger, non-bold font,
				// except while the bar is closing or changing.
				if(barState != ControlBarState.Closing && barState != ControlBarState.Changing)
					if(kData.language.id == kConstants.LANGUAGE_JA || kData.language.id == kConstants.LANGUAGE_ZH || kData.language.id == kConstants.LANGUAGE_KO)
					{
						labelStyle.fontSize = (int)Mathf.Round(kUtils.IncreaseByPercent(labelStyle.fontSize, 20));
						labelStyle.fontStyle = FontStyle.Normal;
					}

				try
				{
					iconWidth = 0;
					iconHeight = 0;
					buttonWidth = 0;
					if(button.type == ControlButtonType.Image && button.imageStyle != ControlButtonImageStyle.Separated)
						controlButtonStyle = GUI.skin.GetStyle("Control Button Image " + (!button.state ? kConstants.DISABLED : kConstants.ENABLED));
					else
						controlButtonStyle = GUI.skin.GetStyle("Control Button " + typeStr + " " + (!button.state ? kConstants.DISABLED : kConstants.ENABLED));
					if(button.hasIcon)
					{
						if(button.type == ControlButtonType.Image)
						{
							icon = !button.state ? button.iconDisabled : button.iconEnabled;
							// The width of an image button keeps the icon's aspect ratio at the
							// style's fixed height. Example: height 40 with a 128×64 icon gives
							// 80.
							buttonWidth = (int)Mathf.Ceil((iconStyle.fixedHeight * 1.0f) * ((icon.width * 1.0f) / (icon.height * 1.0f)));
						}
						else
						{
							icon = !button.state ? button.iconDisabled : button.iconEnabled;
							buttonWidth = (int)(icon.width + controlButtonStyle.CalcSize(new GUIContent(button.text)).x);
						}
					}
					else
						buttonWidth = (int)controlButtonStyle.CalcSize(new GUIContent(button.text)).x;
					GUILayout.BeginVertical(string.Empty, controlButtonStyle, GUILayout.Width(buttonWidth));
					GUILayout.BeginHorizontal();
					if(button.isFixed)
						GUILayout.FlexibleSpace();
					if(isRTL)
					{
						if(button.type != ControlButtonType.Image)
							GUILayout.Label(button.text, labelStyle);
						if(button.hasIcon)
							if(button.type == ControlButtonType.Image)
							{
								icon = !button.state ? button.iconDisabled : button.iconEnabled;
								iconHeight = iconStyle.fixedHeight;
								iconWidth = (iconStyle.fixedHeight * 1.0f) * ((icon.width * 1.0f) / (icon.height * 1.0f));
								GUILayout.Box(icon, iconStyle, GUILayout.Width(iconWidth), GUILayout.Height(iconHeight));
							}
							else
								GUILayout.Box(!button.state ? button.iconDisabled : button.iconEnabled, iconStyle);
					}
					else
					{
						if(button.hasIcon)
							if(button.type == ControlButtonType.Image)
							{
								icon = !button.state ? button.iconDisabled : button.iconEnabled;
								iconHeight = iconStyle.fixedHeight;
								iconWidth = (iconStyle.fixedHeight * 1.0f) * ((icon.width * 1.0f) / (icon.height * 1.0f));
								GUILayout.Box(icon, iconStyle, GUILayout.Width(iconWidth), GUILayout.Height(iconHeight));
							}
							else
								GUILayout.Box(!button.state ? button.iconDisabled : button.iconEnabled, iconStyle);
						if(button.type != ControlButtonType.Image)
							GUILayout.Label(button.text, labelStyle);
					}
					if(button.isFixed)
						GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					GUILayout.EndVertical();

					// A button's rect is captured only on a Repaint while it still equals
					// NULLRECT, and later frames reuse it.
					if(button.rect == kConstants.NULLRECT && e.type == EventType.Repaint)
						button.rect = GUILayoutUtility.GetLastRect();
				}
				catch(System.Exception)
				{
				}
				labelStyle.normal.textColor = origLabelColor;
				labelStyle.fontSize = origLabelFontSize;
				if(button.rect != kConstants.NULLRECT)
				{
					// Hover and clicks are ignored while a user scroll is settling, except during
					// auto-centering. A click needs MouseDown and MouseUp on the same button.
					if(!isScrolling || moveCurrentButtonToCenter)
					{
						if(button.rect.Contains(e.mousePosition) && isEventOverButtons)
						{
							buttonUnder = button;
							if(e.type == EventType.MouseDown && e.button == 0 && kGlobals.sceneStarted)
							{
								clickedButton = button;
								HideThumbnail();
							}
							else if(e.type == EventType.MouseUp && e.button == 0 && clickedButton == button)
							{
								lastButton = kService.controlButtons.GetCurrentButton();
								clickedButton = null;
								HideThumbnail();
								kService.events.DoControlButtonClick(button, lastButton);
							}
						}
					}
					else
						clickedButton = null;
				}
			}
		}
	}
	
	private void GUIDrawButtons(bool isRTL, Event e)
	{
		buttons = kControlButtons.buttons;
		spaceLeftStyle = GUI.skin.GetStyle("Control Bar Scroll Space Left");
		spaceRightStyle = GUI.skin.GetStyle("Control Bar Scroll Space Right");

		int i = 0;
		// Cleared each GUI event and reassigned by GUIDrawButton when the pointer is over a
		// button.
		buttonUnder = null;
		try
		{
			GUILayout.BeginVertical(string.Empty, "Control Bar Buttons");
			scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUIStyle.none, GUIStyle.none);
			GUILayout.BeginHorizontal();
			// The spacer boxes pad both ends of the row only while it scrolls; their widths set
			// the scroll limits.
			if(scrollable)
				GUILayout.Box(string.Empty, spaceLeftStyle);	
			if(isRTL)
			{
				GUIDrawFlexibleSpace(isRTL, e);
				i = buttons.Length - 1;
				while(i >= 0)
					GUIDrawButton(buttons[i--], isRTL, e);				
			}
			else
			{
				i = 0;
				while(i < buttons.Length)
					GUIDrawButton(buttons[i++], isRTL, e);
				GUIDrawFlexibleSpace(isRTL, e);
			}
			if(scrollable)
				GUILayout.Box(string.Empty, spaceRightStyle);
			GUILayout.EndHorizontal();
			
			if(e.type == EventType.Repaint && guiUpdated)
			{
				buttonsEntireRect = GUILayoutUtility.GetLastRect();
				// The row scrolls when it is wider than the space left of the icons. When it is
				// already scrollable, the spacer widths are left out, so the spacers alone do not
				// keep it scrolling. Example: screen 1000 and icons 200 leave 800; content 850
				// scrolls, but if 60 of that is spacers, 790 turns scrolling off.
				scrollable = Screen.width - iconsRect.width < buttonsEntireRect.width - (!scrollable ? 0 : (spaceLeftStyle.fixedWidth + spaceRightStyle.fixedWidth));
				// Example: content 1100, screen 1000 and icons 200 give a scroll size of 300.
				scrollSize = buttonsEntireRect.width - Screen.width;
				scrollSize += iconsRect.width;
				if(scrollSize < 0)
					scrollSize = 0;
				// When scrollability flips, the view jumps past the left spacer, and the rects are
				// refreshed because the spacers change the layout.
				if(lastScrollable != scrollable)
				{
					lastScrollable = scrollable;
					if(scrollable)
						scrollPosition.x = GetScrollSpaceLeftWidth();
					kService.controlButtons.UpdateRects();
				}
			}
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			// Taken after EndVertical, so this is the visible scroll area rather than the content.
			if(e.type == EventType.Repaint)
				buttonsScrollRect = GUILayoutUtility.GetLastRect();
		}
		catch(System.Exception)
		{
		}
	}
	
	private void GUIDrawIcon(ControlIconStruct icon, bool isRTL, Event e)
	{
		if(icon.visible)
		{
			try
			{
				GUILayout.Box(icon.state ? icon.iconEnabled : icon.iconDisabled, "Control Icon");
				if(icon.rect == kConstants.NULLRECT && e.type == EventType.Repaint)
					icon.rect = GUILayoutUtility.GetLastRect();
			}
			catch(System.Exception)
			{
			}
			if(icon.rect != kConstants.NULLRECT)
			{
				// Like buttons, an icon click needs MouseDown and MouseUp both inside the same
				// icon while the scene has started.
				if(e.type == EventType.MouseDown && e.button == 0 && icon.rect.Contains(e.mousePosition) && kGlobals.sceneStarted)
				{
					clickedIcon = icon;
				}
				else if(e.type == EventType.MouseUp && e.button == 0 && clickedIcon == icon && icon.rect.Contains(e.mousePosition))
				{
					clickedIcon = null;
					kService.events.DoControlIconClick(icon);
				}
			}
			else
				clickedIcon = null;
		}
	}
	
	private void GUIDrawIcons(bool isRTL, Event e)
	{
		icons = kControlIcons.icons;
		logoStyle = GUI.skin.GetStyle("Control Bar Logo");
		
		int i = 0;
		try
		{
			GUILayout.BeginVertical(string.Empty, "Control Bar Icons");
			GUILayout.BeginHorizontal();
			if(isRTL)
			{
				// The logo button switches to full screen only once the scene has started; in
				// right-to-left layout the logo is drawn before the icons.
				if(GUILayout.Button(string.Empty, logoStyle))
					if(kGlobals.sceneStarted)
					{
						kService.control.SetFullScreen(true);
						kService.events.DoFullScreen(true);
					}
				i = icons.Length - 1;
				while(i >= 0)
					GUIDrawIcon(icons[i--], isRTL, e);				
			}
			else
			{
				i = 0;
				while(i < icons.Length)
					GUIDrawIcon(icons[i++], isRTL, e);
				if(GUILayout.Button(string.Empty, logoStyle))
					if(kGlobals.sceneStarted)
					{
						kService.control.SetFullScreen(true);
						kService.events.DoFullScreen(true);
					}
			}
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			if(e.type == EventType.Repaint)
				iconsRect = GUILayoutUtility.GetLastRect();
		}
		catch(System.Exception)
		{
		}
	}
	
	private void GUIDrawScrollShadows(bool isRTL, Event e)
	{
		leftShadowStyle = GUI.skin.GetStyle("Control Bar Shadow Left");
		rightShadowStyle = GUI.skin.GetStyle("Control Bar Shadow Right");
		scrollSpaceLeftStyle = GUI.skin.GetStyle("Control Bar Scroll Space Left");
		scrollSpaceRightStyle = GUI.skin.GetStyle("Control Bar Scroll Space Right");
		
		Color c = GUI.color;
		// The left shadow fades in over its own width past the left spacer. The right shadow fades
		// out as the offset nears the right limit, the content width minus view width minus right
		// spacer.
		int scrollSpaceX = (int)scrollSpaceLeftStyle.fixedWidth;
		int maxScrollSpaceX = (int)(buttonsEntireRect.width - buttonsScrollRect.width - scrollSpaceRightStyle.fixedWidth);
		if(isRTL)
		{
			if(scrollPosition.x > scrollSpaceX)
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, (scrollPosition.x >= scrollSpaceX + leftShadowStyle.fixedWidth) ? 1.0f : kUtils.NormalizeMinMax(scrollPosition.x - scrollSpaceX, 0.0f, leftShadowStyle.fixedWidth));
				// Right-to-left: the left shadow sits just right of the icons, and the right
				// shadow sits at the screen edge.
				GUI.Box(new Rect(iconsRect.x + iconsRect.width, barRect.y, leftShadowStyle.fixedWidth, barRect.height), string.Empty, leftShadowStyle);
				isLeftShadowVisible = true;
			}
			else
				isLeftShadowVisible = false;
		
			if(scrollPosition.x < maxScrollSpaceX)
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, (scrollPosition.x <= maxScrollSpaceX - rightShadowStyle.fixedWidth) ? 1.0f : kUtils.NormalizeMinMax(maxScrollSpaceX - scrollPosition.x, 0.0f, rightShadowStyle.fixedWidth));
				GUI.Box(new Rect(Screen.width - rightShadowStyle.fixedWidth, barRect.y, rightShadowStyle.fixedWidth, barRect.height), string.Empty, rightShadowStyle);
				isRightShadowVisible = true;
			}
			else
				isRightShadowVisible = false;
		}
		else
		{
			if(scrollPosition.x > scrollSpaceX)
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, (scrollPosition.x >= scrollSpaceX + leftShadowStyle.fixedWidth) ? 1.0f : kUtils.NormalizeMinMax(scrollPosition.x - scrollSpaceX, 0.0f, leftShadowStyle.fixedWidth));
				GUI.Box(new Rect(barRect.x, barRect.y, leftShadowStyle.fixedWidth, barRect.height), string.Empty, leftShadowStyle);
				isLeftShadowVisible = true;
			}
			else
				isLeftShadowVisible = false;
		
			if(scrollPosition.x < maxScrollSpaceX)
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, (scrollPosition.x <= maxScrollSpaceX - rightShadowStyle.fixedWidth) ? 1.0f : kUtils.NormalizeMinMax(maxScrollSpaceX - scrollPosition.x, 0.0f, rightShadowStyle.fixedWidth));
                GUI.Box(new Rect(iconsRect.x - rightShadowStyle.fixedWidth, barRect.y, rightShadowStyle.fixedWidth, barRect.height), string.Empty, rightShadowStyle);
				isRightShadowVisible = true;
			}
			else
				isRightShadowVisible = false;
		}
		
		// Only alpha was changed, so only alpha is restored from the saved colour.
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, c.a);
	}
	
	private void GUIDrawFlexibleSpace(bool isRTL, Event e)
	{
		try
		{
			// Fills the width the buttons leave unused. Its box drops the line when the last
			// button is an image with Normal or None style.
			GUILayout.FlexibleSpace();
			if(e.type == EventType.Repaint)
			{
				flexibleRect = GUILayoutUtility.GetLastRect();
				if(flexibleRect.width > 0)
				{
					if(kControlButtons.buttons[kControlButtons.buttons.Length - 1].type == ControlButtonType.Image)
						if(kControlButtons.buttons[kControlButtons.buttons.Length - 1].imageStyle == ControlButtonImageStyle.Normal || kControlButtons.buttons[kControlButtons.buttons.Length - 1].imageStyle == ControlButtonImageStyle.None)
						{
							GUI.Box(flexibleRect, string.Empty, "Control Bar Flexible Space Without Line");
							return;
						}
					GUI.Box(flexibleRect, string.Empty, "Control Bar Flexible Space");
				}
			}
		}
		catch(System.Exception)
		{
		}
	}
	
	// Events
	
	public override void OnDisable()
	{
		// Resets scrolling, animation, hover, click and measurement state to closed defaults;
		// Awake also calls this.
		ResetThumbnailTimer();
		isScrolling = false;
		isDragged = false;
		scrollable = false;
		lastScrollable = false;
		desiredScrollX = 0;
		currentScrollX = 0;
		fromPositionY = 0;
		toPositionY = 0;
		currentPositionY = 0;
		smoothTime = 0;
		scrollPosition = Vector2.zero;
		lastRTL = false;
		lastSkin = null;
		isLeftShadowVisible = false;
		isRightShadowVisible = false;
		isEventOverButtons = false;
		clickedButton = null;
		clickedIcon = null;
		buttonUnder = null;
		lastButtonUnder = null;
		barState = ControlBarState.Closed;
		guiUpdated = false;
		resetScrollPosition = false;
	}
	
	/// <summary>
	/// Any click elsewhere hides the thumbnail and restarts the hover timer.
	/// </summary>
	public override void OnClickedAnywhere(object[] @params)
	{
		HideThumbnail();
	}
	
	public override void OnScreenResize(object[] @params)
	{
		// On resize, the thumbnail is hidden and the icon rects are refreshed so hit tests match
		// the new layout.
		if(initialized)
		{
			HideThumbnail();
			kService.controlIcons.UpdateRects();
		}
	}
	
	public override void OnScreenOrientationChanged(object[] @params)
	{
		if(initialized)
		{
			HideThumbnail();
			kService.controlIcons.UpdateRects();
		}
	}
	
	public override void OnThumbnailShow(object[] @params)
	{
		// A thumbnail appearing cancels any pending button press and restarts the hover timer.
		clickedButton = null;
		ResetThumbnailTimer();
	}
	
	public override void Main(){}
}
