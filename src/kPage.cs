/*
 * Draws a page that slides in from the right screen edge (from the left when the data service
 * reports right-to-left) and shows a header with a title and close button above a scrollable
 * content column that subclasses fill through Content. Show, Hide and their Immediate forms set a
 * PageState and target offsets; Update advances the slide and applies drag scrolling and
 * swipe-to-close; OnGUI turns currentPositionX into pageRect and draws. The two passes share
 * state: OnGUI records rects, scrollable, canScroll and canGesture while drawing, and Update acts
 * on them only after OnGUI has finished a first Repaint (guiUpdated). OnDisable clears all of it,
 * so the next Show starts from a closed, unscrolled page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/Page")]
public class kPage : kGUIBase
{
	public float scrollThreshold;
	public float scrollDamping;
	public float scrollSpeed;
	public float speed;
	public PageStyle style;
	protected string id;
	protected string title;
	protected float fromPositionX;
	protected float toPositionX;
	protected float currentPositionX;
	/// <summary>
	/// currentScrollY is the scroll offset shown, and desiredScrollY is the target it eases toward
	/// in Update; input changes only the target.
	/// </summary>
	protected float currentScrollY;
	protected float desiredScrollY;
	/// <summary>
	/// Progress of the slide animation; it grows by Time.deltaTime * speed and is fed through
	/// SmoothStep, so with speed 1 a slide lasts about one second.
	/// </summary>
	protected float smoothTime;
	protected PageState pageState;
	protected Rect pageRect;
	protected Rect headerRect;
	protected Rect contentScrollRect;
	protected Rect contentEntireRect;
	protected Vector2 scrollPosition;
	protected float scrollSize;
	protected bool scrollable;
	protected bool canScroll;
	protected bool canGesture;
	protected bool isScrolling;
	/// <summary>
	/// Stays false until OnGUI completes a Repaint; Update waits on it because the rects and scroll
	/// flags it reads are only valid after a drawn frame.
	/// </summary>
	protected bool guiUpdated;
	/// <summary>
	/// Set when a Fire1 press begins over the scroll area; a drag counts only while the press that
	/// started there is held.
	/// </summary>
	protected bool isTouched;
	protected bool isMouseOverSlider;

	public kPage()
	{
		scrollThreshold = 5f;
		scrollDamping = 5f;
		scrollSpeed = 1f;
		speed = 1f;
		style = PageStyle.Light;
		id = String.Empty;
		title = String.Empty;
		pageState = PageState.None;
		pageRect = kConstants.NULLRECT;
		headerRect = kConstants.NULLRECT;
		contentScrollRect = kConstants.NULLRECT;
		contentEntireRect = kConstants.NULLRECT;
		scrollPosition = Vector2.zero;
	}

	public override void Awake()
	{
		// The page starts disabled; Show or ShowImmediate enables it.
		SetEnabled(false);
	}

	public override void Update()
	{
		if (initialized && guiUpdated)
		{
			StoreOldAxes();

			if (pageState == PageState.Opening || pageState == PageState.Closing)
			{
				smoothTime += Time.deltaTime * speed;
				// Example: sliding from 0 to a fixedWidth of 300 with smoothTime 0.5, SmoothStep
				// gives 0.5 and the page is 150 pixels in; once within 0.01 of the target, the
				// offset snaps and the state finishes.
				currentPositionX = Mathf.Lerp(fromPositionX, toPositionX, Mathf.SmoothStep(0, 1, smoothTime));
				if (Mathf.Abs(currentPositionX - toPositionX) < 0.01f)
				{
					currentPositionX = toPositionX;
					switch (pageState)
					{
						case PageState.Opening:
							pageState = PageState.Opened;
							break;
						case PageState.Closing:
							pageState = PageState.Closed;
							// A finished close disables the page and sends the hide notifications
							// through HideImmediate.
							HideImmediate();
							break;

					}
				}

				GUIStyle pageStyle = GetPageStyle();
				// While opening, the target follows the current style's fixedWidth, so a width
				// change during the slide is picked up.
				if (pageState == PageState.Opening && pageStyle != null)
					toPositionX = pageStyle.fixedWidth;
			}

			if (pageState == PageState.Opened)
			{
				float distX = 0f;
				float distY = 0f;
				bool isRTL = kService.data.IsRightToLeft();

				if (Input.GetButtonDown("Fire1") && IsPositionOverScroll(Input.mousePosition))
				{
					isTouched = true;
				}

				if (isTouched && Input.GetButton("Fire1") && IsPositionOverScroll(Input.mousePosition))
				{
					distX = GetInputAxisX();
					distY = GetInputAxisY();

					// Swipe-to-close: a horizontal move above 0.15 per frame (scaled by deltaTime)
					// toward the edge the page slid in from closes it, rightward or leftward in
					// right-to-left. A vertical move of 0.1 or more blocks this, so the drag is
					// taken as a scroll.
					if (canGesture && pageState == PageState.Opened &&
					    !(Mathf.Abs(distY * Time.deltaTime) >= 0.1f) &&
					    ((isRTL && distX * Time.deltaTime < -0.15f) || (!isRTL && distX * Time.deltaTime > 0.15f)))
					{
						Hide();
					}

					if (canScroll && scrollable)
					{
						// A drag moves only the target; the eased offset follows further down.
						desiredScrollY += distY * scrollSpeed;
						if (distY != 0)
						{
							isScrolling = true;
							// Scrolling the page hides an open submenu.
							if (k.submenu.enabled)
								k.submenu.Hide();
						}
					}
				}
				else
				{
					isTouched = false;
				}

				if (canScroll && pageState != PageState.Closing && pageState != PageState.Closed)
				{
					// Within one unit, the offset snaps to the rounded-up target. Otherwise the
					// target is clamped to 0..scrollSize and approached by a Lerp with factor
					// deltaTime * scrollDamping; for example, 0.02 * 5 closes a tenth of the gap
					// per frame. A damping of zero or less jumps straight to the target.
					if (Mathf.Abs(currentScrollY - desiredScrollY) < 1)
					{
						currentScrollY = Mathf.Ceil(desiredScrollY);
					}
					else
					{
						desiredScrollY = Mathf.Clamp(desiredScrollY, 0, scrollSize);
						currentScrollY = scrollDamping <= 0f ? desiredScrollY : Mathf.Lerp(currentScrollY, desiredScrollY, Time.deltaTime * scrollDamping);
					}
					scrollPosition.y = currentScrollY;
					// isScrolling clears once the eased offset is within scrollThreshold of the
					// target.
					if (isScrolling && Mathf.Abs(currentScrollY - desiredScrollY) < scrollThreshold)
						isScrolling = false;
				}
			}

			StoreNewAxes();
		}
	}

	/// <inheritdoc />
	public override void Initialize()
	{
		base.Initialize();

		// Base initialization runs on every call, but the page resets its state and loads its
		// title only once.
		if (!initialized)
		{
			currentPositionX = 0;
			pageState = PageState.Closed;

			title = GetPageTitle();

			initialized = true;
		}
	}

	/// <inheritdoc />
	public override System.Collections.IEnumerator Show()
	{
		var currentSkin = kService.skinManager.GetCurrentGUISkin();
		// A page that is still closing is polled every 0.1 seconds until its slide ends, so the
		// new open starts from the closed position.
		while (pageState == PageState.Closing)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// Nothing happens without a skin or when the page is already opening or open; otherwise,
		// after another 0.2 second pause, the slide runs from the current offset to the style's
		// fixedWidth.
		if (currentSkin != null && pageState != PageState.Opening && pageState != PageState.Opened)
		{
			yield return new WaitForSeconds(0.2f);

			var pageStyle = GetPageStyle();
			fromPositionX = currentPositionX;
			toPositionX = pageStyle.fixedWidth;
			smoothTime = 0;

			// pageRect is set here so hit tests work before the first OnGUI.
			UpdateRects();

			SetEnabled(true);

			pageState = PageState.Opening;

			// The control service and event listeners are told the page is shown as the slide
			// starts, not when it ends.
			kService.control.SetPage(id, true, SenderType.Value);
			kService.events.DoPageShow(this);
		}
	}

	/// <inheritdoc />
	public override void ShowImmediate()
	{
		// Skips the animation: it places the page fully open and sends the same notifications as
		// Show. It does nothing when no page style is available.
		var pageStyle = GetPageStyle();
		if (pageStyle != null)
		{
			currentPositionX = pageStyle.fixedWidth;
			pageState = PageState.Opened;

			UpdateRects();

			SetEnabled(true);

			kService.control.SetPage(id, true, SenderType.Value);
			kService.events.DoPageShow(this);
		}
	}

	/// <inheritdoc />
	public override GUIStyle GetPageStyle()
	{
		var currentSkin = kService.skinManager.GetCurrentGUISkin();
		return currentSkin ? currentSkin.GetStyle(GetPageStylePrefix()) : null;
	}

	/// <inheritdoc />
	public override void Hide()
	{
		// Only an enabled page that is not already closing or closed starts a close; the slide
		// heads back to offset 0, and Update finishes it.
		if (enabled && pageState != PageState.Closing && pageState != PageState.Closed)
		{
			fromPositionX = currentPositionX;
			toPositionX = 0;
			smoothTime = 0;

			pageState = PageState.Closing;
		}
	}

	/// <inheritdoc />
	public override void HideImmediate()
	{
		SetEnabled(false);

		kService.control.SetPage(id, false, SenderType.Value);
		kService.events.DoPageHide(this);
	}

	/// <inheritdoc />
	public override Rect GetRect()
	{
		return pageRect;
	}

	/// <inheritdoc />
	public override PageState GetState()
	{
		return pageState;
	}

	/// <inheritdoc />
	public override float GetVisibleWidth()
	{
		// When pageRect is current, both branches reduce to currentPositionX; for example, a
		// 1000-pixel screen with x at 700 gives 300.
		return kService.data.IsRightToLeft() ? pageRect.width + pageRect.x : Screen.width - pageRect.x;
	}

	/// <inheritdoc />
	public override string GetId()
	{
		return id;
	}

	/// <inheritdoc />
	public override bool IsMouseOverPage()
	{
		bool isMouseOver = enabled;
		if (isMouseOver)
		{
			// Input.mousePosition goes through kUtils.ReverseY before it is tested against the
			// GUI-space pageRect.
			isMouseOver = pageRect.Contains(kUtils.ReverseY(Input.mousePosition));
		}

		return isMouseOver;
	}

	/// <inheritdoc />
	public override bool IsTouchOverPage()
	{
		bool isTouchOver = enabled;
		if (isTouchOver)
		{
			// Only the most recent touch, at index touchCount - 1, is tested.
			isTouchOver = Input.touchCount > 0;
		}

		if (isTouchOver)
		{
			isTouchOver = pageRect.Contains(kUtils.ReverseY(Input.GetTouch(Input.touchCount - 1).position));
		}

		return isTouchOver;
	}

	/// <inheritdoc />
	public override void ResetScrollPosition()
	{
		scrollPosition = Vector2.zero;
		currentScrollY = 0;
		desiredScrollY = 0;
	}

	/// <inheritdoc />
	public override int GetContentMaxWidth()
	{
		// Returns 0 when there is no skin.
		int size = 0;

		var currentSkin = k.skinManager.GetCurrentGUISkin();
		if (currentSkin != null)
		{
			var prefix = GetPageStylePrefix();
			var pageStyle = GetPageStyle();
			var contentStyle = currentSkin.GetStyle(prefix + " Content");
			var sliderStyle = currentSkin.GetStyle(prefix + " Scrollbar");

			// Usable content width is the page's fixedWidth minus page padding, the scrollbar's
			// width, padding and margins, the content padding and 5 more pixels. Example: 400 -
			// (10+10) - (12+0+0) - (2+2) - (8+8) - 5 = 343.
			size = (int)(pageStyle.fixedWidth
			             - pageStyle.padding.left	- pageStyle.padding.right
			             - sliderStyle.fixedWidth	- sliderStyle.padding.left	- sliderStyle.padding.right
			             - sliderStyle.margin.left	- sliderStyle.margin.right
			             - contentStyle.padding.left - contentStyle.padding.right - 5);
		}

		return size;
	}

	/// <inheritdoc />
	public override void UpdateRects()
	{
		var currentSkin = kService.skinManager.GetCurrentGUISkin();
		if (currentSkin != null)
		{
			var pageStyle = GetPageStyle();
			// Uses the same placement as OnGUI: x is Screen.width - currentPositionX, or
			// currentPositionX - fixedWidth in right-to-left, with the full kScreen.rect height.
			pageRect = new Rect(
				kService.data.IsRightToLeft() ? currentPositionX - pageStyle.fixedWidth : Screen.width - currentPositionX,
				kScreen.rect.top,
				pageStyle.fixedWidth, kScreen.rect.height);
		}
	}

	protected override string GetPageTitle()
	{
		var localizedTitle = String.Empty;
		// The title is read from pages/<id>/title in the language data and converted for
		// right-to-left. A missing entry is logged and leaves the title empty.
		if (kJson.JsonContainsKey (kData.language.service, "pages"))
		{
			try
			{
				localizedTitle = kJson.JsonToString (kData.language.service ["pages"] [id] ["title"]);
				if (kService.data.IsRightToLeft ())
					localizedTitle = kConverter.TextToRTL (localizedTitle);
			}
			catch (Exception)
			{
				UnityEngine.Debug.LogError (kLogMessages.ERR_DATA_MISSINGKEY_DBINIT_LANG + " - pages/" + id + "/title");
			}
		}

		return localizedTitle;
	}

	/// <inheritdoc />
	protected override bool IsPositionOverPage(Vector2 _position)
	{
		return pageRect.Contains(kUtils.ReverseY(_position));
	}

	/// <inheritdoc />
	protected override bool IsPositionOverScroll(Vector2 _position)
	{
		// contentScrollRect is recorded relative to the page area, so it is shifted by pageRect's
		// origin before the test.
		return new Rect(pageRect.x + contentScrollRect.x, pageRect.y + contentScrollRect.y,
		                contentScrollRect.width, contentScrollRect.height)
			.Contains(kUtils.ReverseY(_position));
	}

	/// <inheritdoc />
	protected override string GetPageStylePrefix(string styleName)
	{
		return (style == PageStyle.Dark ? kConstants.PAGE_STYLE_DARK : kConstants.PAGE_STYLE_LIGHT) + " " + styleName;
	}

	/// <inheritdoc />
	protected override string GetPageStylePrefix()
	{
		return style == PageStyle.Dark ? kConstants.PAGE_STYLE_DARK : kConstants.PAGE_STYLE_LIGHT;
	}

	public override void OnGUI()
	{
		if (initialized)
		{
			var isRTL = k.data.IsRightToLeft();

			GUI.skin = k.skinManager.GetCurrentGUISkin();
			GUI.depth = kConstants.GUI_DEPTH_PAGE;

			GUIStyle style = GetPageStyle();
			// pageRect is rebuilt on every GUI event from currentPositionX, so it follows the
			// slide that Update advances.
			pageRect =
				new Rect(
					isRTL ? currentPositionX - style.fixedWidth : Screen.width - currentPositionX,
					kScreen.rect.top,
					style.fixedWidth,
					kScreen.rect.height);
			GUILayout.BeginArea(pageRect, style);

			GUIDrawPage(isRTL, Event.current);

			GUILayout.EndArea();

			// Input events over the page are consumed after drawing, so GUI drawn beneath it does
			// not also react.
			if (Event.current.type != EventType.Repaint &&
			    Event.current.type != EventType.Layout &&
			    pageRect.Contains(Event.current.mousePosition))
			{
				Event.current.Use();
			}

			if (!guiUpdated && Event.current.type == EventType.Repaint)
				guiUpdated = true;
		}
	}

	protected override void GUIDrawPage(bool isRTL, Event _event)
	{
		try
		{
			GUILayout.BeginVertical();

			GUIDrawHeader(isRTL, _event);

			GUILayout.BeginHorizontal();
			// Until the first Repaint, the header is visible but the scroll row is drawn fully
			// transparent; alpha is restored to 1 afterward.
			if (!guiUpdated)
			{
				var clr = GUI.color;
				clr.a = 0f;
				GUI.color = clr;
			}

			// Right-to-left puts the scrollbar to the left of the content.
			if (isRTL)
			{
				GUIDrawScrollBar(isRTL, _event);
				GUIDrawScrollView(isRTL, _event);
			}
			else
			{
				GUIDrawScrollView(isRTL, _event);
				GUIDrawScrollBar(isRTL, _event);
			}

			var c = GUI.color;
			c.a = 1f;
			GUI.color = c;
			GUILayout.EndHorizontal();

			GUILayout.EndVertical();

			// If a control inside the page used this event, Update's drag scrolling is switched
			// off and both scroll values are synced to scrollPosition, so the eased scroll does
			// not undo a scrollbar or scroll-view change.
			if (_event.type != EventType.Repaint && _event.type != EventType.Layout)
			{
				canScroll = _event.type != EventType.Used;

				if (_event.type == EventType.Used)
				{
					currentScrollY = scrollPosition.y;
					desiredScrollY = scrollPosition.y;
				}
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
	}

	/// <inheritdoc />
	protected override void GUIDrawHeader(bool isRTL, Event _event)
	{
		GUILayout.BeginHorizontal(String.Empty, GetPageStylePrefix("Header"));
		Header (isRTL, _event);
		GUILayout.EndHorizontal();

		// Rects are kept only from Repaint, where GUILayoutUtility.GetLastRect returns the real
		// layout.
		if (_event.type == EventType.Repaint)
			headerRect = GUILayoutUtility.GetLastRect();
	}

	/// <inheritdoc />
	protected override void GUIDrawScrollView(bool isRTL, Event _event)
	{
		GUILayout.BeginScrollView(scrollPosition, GUIStyle.none, GUIStyle.none, GUILayout.ExpandHeight(true));

		GUILayout.BeginVertical(String.Empty, GUI.skin.GetStyle(GetPageStylePrefix("Content")));
		Content (isRTL, _event);
		GUILayout.EndVertical();

		if (_event.type == EventType.Repaint)
			contentEntireRect = GUILayoutUtility.GetLastRect();

		// canGesture follows the same rule: a content control that used the event blocks
		// swipe-to-close.
		if (_event.type != EventType.Repaint && _event.type != EventType.Layout)
			canGesture = _event.type != EventType.Used;

		GUILayout.EndScrollView();
		if (_event.type == EventType.Repaint)
			contentScrollRect = GUILayoutUtility.GetLastRect();

		// A used event over the content, away from the slider and with no mouse button held, moves
		// the view by delta.y * 7.5; for example, a delta of 3 scrolls 22.5 pixels.
		if (_event.type == EventType.Used && !isMouseOverSlider &&
			contentEntireRect.Contains(_event.mousePosition) && !Input.GetMouseButton(0))
			scrollPosition.y += _event.delta.y * 7.5f;
	}

	/// <inheritdoc />
	protected override void GUIDrawScrollBar(bool isRTL, Event _event)
	{
		GUIStyle pageStyle = GetPageStyle();
		GUILayout.BeginVertical();
		// The scrollbar appears only once both rects are measured and the content is taller than
		// the view. Its bottom value adds PAGE_SCROLLBAR_SIZE to offset the thumb size, so the
		// thumb's value tops out at scrollSize; for example, 1200 of content in an 800 view gives
		// 400.
		if (contentEntireRect != kConstants.NULLRECT &&
		    contentScrollRect != kConstants.NULLRECT &&
		    contentEntireRect.height > contentScrollRect.height)
		{
			scrollPosition.y = GUILayout.VerticalScrollbar(
				scrollPosition.y, kConstants.PAGE_SCROLLBAR_SIZE, 0,
				contentEntireRect.height - contentScrollRect.height + kConstants.PAGE_SCROLLBAR_SIZE, GetPageStylePrefix("Scrollbar"),
				GUILayout.ExpandHeight(true));

			scrollable = true;
			scrollSize = contentEntireRect.height - contentScrollRect.height;
		}
		else
		{
			scrollable = false;
			// With nothing to scroll, Update's scrolling is turned off as well.
			canScroll = false;
		}

		GUILayout.EndVertical();
	}

	/// <inheritdoc />
	protected override void Header(bool isRTL, Event _event)
	{
		var prefix = GetPageStylePrefix();
		// Right-to-left mirrors the header: the close button comes first and the title last.
		if (isRTL)
		{
			if (GUILayout.Button(String.Empty, prefix + " Close Button"))
				Hide();

			GUILayout.FlexibleSpace();
			GUILayout.Label(title, prefix + " Title");
		}
		else
		{
			GUILayout.Label(title, prefix + " Title");
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(String.Empty, prefix + " Close Button"))
				Hide();
		}
	}

	/// <inheritdoc />
	protected override void Content(bool isRTL, Event _event)
	{
		// OVERRIDABLE
	}

	/// <summary>
	/// Returns the page to a closed, unmeasured state, so a Repaint must set guiUpdated again
	/// before Update acts.
	/// </summary>
	public override void OnDisable()
	{
		pageState = PageState.Closed;
		ResetScrollPosition();
		scrollSize = 0;
		scrollable = false;
		canScroll = false;
		canGesture = false;
		isScrolling = false;
		isMouseOverSlider = false;
		guiUpdated = false;
		fromPositionX = 0;
		toPositionX = 0;
		currentPositionX = 0;
		smoothTime = 0;
		pageRect = kConstants.NULLRECT;
		headerRect = kConstants.NULLRECT;
		contentScrollRect = kConstants.NULLRECT;
		contentEntireRect = kConstants.NULLRECT;
	}

	/// <inheritdoc />
	public override void OnLanguageChanged(params System.Object[] _params)
	{
		title = GetPageTitle();
	}

	/// <inheritdoc />
	public override void OnSkinChanged(params System.Object[] _params)
	{
		// A skin change while the page is opening or open snaps it fully open at the new style's
		// width.
		if (pageState == PageState.Opening || pageState == PageState.Opened)
		{
			ShowImmediate();
		}
	}

	/// <inheritdoc />
	public override void OnClickedAnywhere(params System.Object[] _params)
	{
		// The first parameter is coerced to ClickPosition when it is not one already.
		object clickedPosition = _params [0];
		if (!(clickedPosition is ClickPosition))
			clickedPosition = RuntimeServices.Coerce (clickedPosition, typeof(ClickPosition));
		ClickPosition position = (ClickPosition)clickedPosition;

		// Only the related and settings pages close on a click, and only when the click lies
		// strictly inside kScreen.rect and the page is opening or open.
		if (id == kConstants.PAGE_ID_RELATED || id == kConstants.PAGE_ID_SETTINGS) {
				if (position.x > kScreen.rect.left && position.x < kScreen.rect.left + kScreen.rect.width &&
					position.y > kScreen.rect.top && position.y < kScreen.rect.top + kScreen.rect.height) {
						if ((pageState == PageState.Opening || pageState == PageState.Opened))
							Hide();
					}
		}
	}
}
