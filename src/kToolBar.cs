/*
 * Draws a title bar with a row of tool buttons along the top of the screen using Unity's
 * immediate-mode GUI, and slides it in and out. Show, Hide and Change set a target height and a
 * state, and Update eases the visible height toward that target frame by frame. OnGUI then
 * rebuilds the bar rectangle from that height, measures the visible buttons to find how much room
 * is left for the title, and draws the title and buttons, swapping their order for right-to-left
 * languages. Button presses, slider changes and title clicks are passed on through the shared
 * event service. ToolButtonStruct holds one button's settings loaded from JSON, plus icons chosen
 * from the active skin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;
using LitJson;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Service/ToolBar")]
public class kToolBar : kAsset
{
	/// <summary>
	/// Chooses what GetDefaultTitleText builds: the title, the current control button's text, or
	/// both joined by the separator.
	/// </summary>
	public TitleShowElements showTitleElements = TitleShowElements.TitleOnly;
	/// <summary>
	/// Scales how fast smoothTime grows; at 1 a slide takes about one second, because SmoothStep
	/// clamps its input at 1.
	/// </summary>
	public float speed = 1f;
	private string text = string.Empty;
	private string rawText = string.Empty;
	private ToolBarState barState = ToolBarState.None;
	private float smoothTime;
	/// <summary>
	/// Recomputed in every OnGUI pass from currentPositionY, so it is only meaningful while the bar
	/// is drawn.
	/// </summary>
	private Rect barRect = kConstants.NULLRECT;
	private Rect titleRect = kConstants.NULLRECT;
	private Rect buttonsRect = kConstants.NULLRECT;
	/// <summary>
	/// -1 marks "not measured yet", which makes OnGUI fetch the button styles and measure on its
	/// first pass.
	/// </summary>
	private float buttonsWidth = -1f;
	private GUIStyle toolbuttonStyle;
	private GUIStyle toolbuttonsStyle;
	private GUIStyle sliderStyle;
	private float fromPositionY;
	private float toPositionY;
	/// <summary>
	/// How many pixels of the bar currently hang below the top edge, from 0 (hidden) to the bar
	/// style's fixedHeight (fully open).
	/// </summary>
	private float currentPositionY;
	/// <summary>
	/// lastRTL and lastSkin are frozen while the bar is closing or changing, so it slides out with
	/// the layout it came in with.
	/// </summary>
	private bool lastRTL;
	private GUISkin lastSkin;
	/// <summary>
	/// The button that got a left mouse-down; a click fires only if mouse-up lands on this same
	/// button.
	/// </summary>
	private ToolButtonStruct clickedButton;
	/// <summary>
	/// Reset at the start of each OnGUI pass so at most one change event is raised per pass.
	/// </summary>
	private bool guiChangeHandled;
	private bool exitIconVisible;
	private GUISkin skin;
	private GUIStyle exitButtonStyle;
	private GUIStyle barStyle;
	private ToolButtonStruct[] buttons;
	private Texture2D iconEnabled;
	private Texture2D iconDisabled;
	private GUIStyle labelStyle;
	private GUIStyle iconStyle;
	private GUISkin currentSkin;
	private string titleText;
	private string buttonText;
	private GUIStyle titleStyle;
	public kToolBar()
	{
	}

	public virtual void Awake()
	{
		// The bar starts disabled, so OnGUI and Update do not run until Show enables it.
		base.SetEnabled(false);
		exitIconVisible = true;
	}

	public virtual void SetExitIconVisible(bool _exitIconVisible)
	{
		exitIconVisible = _exitIconVisible;
	}

	public virtual void Update()
	{
		// Only the animating states move the bar; Opened and Closed leave currentPositionY where
		// it is.
		if (barState == ToolBarState.Opening || barState == ToolBarState.Closing || barState == ToolBarState.Changing)
		{
			smoothTime += Time.deltaTime * speed;
			currentPositionY = Mathf.Lerp(fromPositionY, toPositionY, Mathf.SmoothStep(0f, 1f, smoothTime));
			// Snaps to the target once within 0.01 px, then moves the state machine on.
			if (!(Mathf.Abs(currentPositionY - toPositionY) >= 0.01f))
			{
				currentPositionY = toPositionY;
				switch (barState)
				{
				case ToolBarState.Opening:
					barState = ToolBarState.Opened;
					// Button rects can only be worked out once the bar has fully opened.
					kService.toolButtons.UpdateRects();
					break;
				case ToolBarState.Closing:
					barState = ToolBarState.Closed;
					HideImmediate();
					break;
				case ToolBarState.Changing:
					// Changing is a close followed by a reopen; setting Closed first lets Show
					// pass its state guard.
					barState = ToolBarState.Closed;
					StartCoroutine(Show());
					break;
				}
			}
			// While opening, the target is re-read from the current skin each frame, so a skin
			// change during the slide retargets the height.
			barStyle = kService.skinManager.GetCurrentGUISkin().GetStyle("Tool Bar");
			if (barState == ToolBarState.Opening && barStyle != null)
			{
				toPositionY = barStyle.fixedHeight;
			}
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		// Runs the setup only once, even if Initialize is called again.
		if (!initialized)
		{
			kService.toolButtons.Initialize();
			currentPositionY = 0f;
			barState = ToolBarState.Closed;
			initialized = true;
		}
	}

	public virtual IEnumerator Show()
	{
		currentSkin = kService.skinManager.GetCurrentGUISkin();
		// Ignored when there is no skin, or when the bar is already opening, open or in the middle
		// of a change.
		if (currentSkin && (barState != ToolBarState.Opening && barState != ToolBarState.Opened && barState != ToolBarState.Changing))
		{
			barStyle = currentSkin.GetStyle("Tool Bar");
			// Sliding always starts from 0, so the bar comes down from fully hidden.
			fromPositionY = 0f;
			toPositionY = barStyle.fixedHeight;
			currentPositionY = fromPositionY;
			smoothTime = 0f;
			base.SetEnabled(true);
			// The bar is enabled but still at height 0 during this pause; the slide starts only
			// after the title is set.
			yield return new WaitForSeconds(0.2f);
			if (kService.control.automated.changeTitle)
			{
				SetTitleText(GetDefaultTitleText(false), GetDefaultTitleText(true));
			}
			UpdateTitle();
			barState = ToolBarState.Opening;
			kService.events.DoToolBarShow();
		}
		yield break;
	}

	public virtual void Hide()
	{
		currentSkin = kService.skinManager.GetCurrentGUISkin();
		// Starts from currentPositionY, so hiding in the middle of an opening slide reverses
		// smoothly from where the bar is.
		if (this.enabled && currentSkin && (barState != ToolBarState.Closing && barState != ToolBarState.Closed && barState != ToolBarState.Changing))
		{
			fromPositionY = currentPositionY;
			toPositionY = 0f;
			smoothTime = 0f;
			barState = ToolBarState.Closing;
		}
	}

	public virtual void HideImmediate()
	{
		base.SetEnabled(false);
		kService.events.DoToolBarHide();
	}

	public virtual void Change()
	{
		// Same reverse slide as Hide, but ends in a reopen (see Update) instead of disabling the
		// bar.
		if (this.enabled && (barState != ToolBarState.Closing && barState != ToolBarState.Closed && barState != ToolBarState.Changing))
		{
			fromPositionY = currentPositionY;
			toPositionY = 0f;
			smoothTime = 0f;
			barState = ToolBarState.Changing;
		}
	}

	public virtual void SetTitleText(string _text, string _rawText)
	{
		text = _text;
		rawText = _rawText;
		// UpdateTitle rebuilds text from rawText, so when a skin is available the display text
		// passed in here is replaced at once.
		UpdateTitle();
		k.events.DoTitleChanged(_rawText);
	}

	public virtual string GetTitleText()
	{
		return text;
	}

	public virtual string GetTitleRawText()
	{
		return rawText;
	}

	public virtual Rect GetRect()
	{
		return barRect;
	}

	public virtual ToolBarState GetState()
	{
		return barState;
	}

	public virtual int GetVisibleHeight()
	{
		// Truncates the eased height, so a bar at 39.7 px reports 39.
		return (int)currentPositionY;
	}

	public virtual bool IsMouseOverBar()
	{
		bool _result;
		if (_result = this.enabled)
		{
			// Input.mousePosition has its origin at the bottom left; ReverseY flips it to GUI
			// coordinates to match barRect.
			_result = barRect.Contains(kUtils.ReverseY(Input.mousePosition));
		}
		return _result;
	}

	public virtual bool IsTouchOverBar()
	{
		bool _result;
		if (_result = this.enabled)
		{
			_result = Input.touchCount > 0;
		}
		if (_result)
		{
			// Only the most recent touch, the last index, is tested.
			_result = barRect.Contains(kUtils.ReverseY(Input.GetTouch(Input.touchCount - 1).position));
		}
		return _result;
	}

	public virtual string GetDefaultTitleText(bool isRaw)
	{
		string _text = string.Empty;
		// Also stored in titleText and buttonText; raw variants skip the right-to-left conversion.
		titleText = isRaw ? GetCurrentTitleRawText() : GetCurrentTitleText();
		buttonText = isRaw ? GetCurrentButtonRawText() : GetCurrentButtonText();
		switch (showTitleElements)
		{
		case TitleShowElements.TitleOnly:
			_text = titleText;
			break;
		case TitleShowElements.ButtonOnly:
			_text = buttonText;
			break;
		case TitleShowElements.TitleAndButton:
			// Only the displayed, non-raw text puts the button first in right-to-left languages;
			// the raw text always reads title first.
			_text = (!isRaw && kService.data.IsRightToLeft() ? buttonText + " " + kConstants.TITLE_TEXT_SEPARATOR + " " + titleText : titleText + " " + kConstants.TITLE_TEXT_SEPARATOR + " " + buttonText);
			break;
		}
		// Newlines are removed so the title stays on one line.
		return kUtils.RemoveNewlines(_text);
	}

	public virtual void RefreshButtons()
	{
		if (initialized)
		{
			// Does nothing before Initialize, when the tool button service is not set up yet.
			kService.toolButtons.UpdateRects();
			UpdateTitle();
		}
	}

	private string GetCurrentTitleText()
	{
		string _result = kConstants.STRING_TRIPLE_DOTS;
		try
		{
			// A missing "title" key throws, is caught below, and leaves the triple-dots
			// placeholder.
			_result = kJson.JsonToString(kData.language.dbinit["title"]);
			// Turns escaped "\n" sequences from the JSON into real line breaks.
			_result = _result.Replace("\\n", "\n");
			if (k.data.IsRightToLeft())
			{
				_result = kConverter.TextToRTL(_result);
			}
		}
		catch (Exception)
		{
			// On failure, logs the error and returns whatever _result held at that point.
			Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_DBINIT_LANG);
		}
		return _result;
	}

	private string GetCurrentTitleRawText()
	{
		string _result = kConstants.STRING_TRIPLE_DOTS;
		try
		{
			_result = kJson.JsonToString(kData.language.dbinit["title"]);
			_result = _result.Replace("\\n", "\n");
		}
		catch (Exception)
		{
			Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_DBINIT_LANG);
		}
		return _result;
	}

	private string GetCurrentButtonText()
	{
		string _result = kConstants.STRING_TRIPLE_DOTS;
		// Falls back to the triple-dots placeholder when no control button is current.
		ControlButtonStruct currentButton = kService.controlButtons.GetCurrentButton();
		if (currentButton != null)
		{
			_result = currentButton.text;
		}
		return _result;
	}

	private string GetCurrentButtonRawText()
	{
		string _result = kConstants.STRING_TRIPLE_DOTS;
		ControlButtonStruct currentButton = kService.controlButtons.GetCurrentButton();
		if (currentButton != null)
		{
			_result = currentButton.rawText;
		}
		return _result;
	}

	private void UpdateTitle()
	{
		currentSkin = kService.skinManager.GetCurrentGUISkin();
		if (currentSkin)
		{
			titleStyle = currentSkin.GetStyle("Tool Bar Title");
			labelStyle = currentSkin.GetStyle("Tool Bar Title Label");
			iconStyle = currentSkin.GetStyle("Tool Bar Title Icon");
			// The exit variant of the icon is used only if it is both wanted and defined in the
			// skin.
			if (exitIconVisible && currentSkin.FindStyle("Tool Bar Title Icon Exit") != null)
			{
				iconStyle = currentSkin.GetStyle("Tool Bar Title Icon Exit");
			}
			int labelWidth = (int)labelStyle.CalcSize(new GUIContent(!k.data.IsRightToLeft() ? rawText : kConverter.TextToRTL(rawText))).x;
			// Space taken by the icon, the title padding and the margins of icon and label, which
			// the text cannot use.
			int decorationWidth = (int)(iconStyle.fixedWidth + titleStyle.padding.left + titleStyle.padding.right + iconStyle.margin.left + iconStyle.margin.right + labelStyle.margin.left + labelStyle.margin.right);
			// Example: a screen 800 px wide, 60 px of decoration and 190 px of buttons leave 550
			// px; a 600 px label is then shortened to fit 550. Before the first measurement
			// buttonsWidth is -1, which adds 1 px.
			int availableWidth = (int)(Screen.width - decorationWidth - buttonsWidth);
			if (labelWidth > availableWidth)
			{
				text = kUtils.EllipsizeString(!k.data.IsRightToLeft() ? rawText : kConverter.TextToRTL(rawText), availableWidth, labelStyle);
			}
			else
			{
				text = (!k.data.IsRightToLeft() ? rawText : kConverter.TextToRTL(rawText));
			}
		}
	}

	public virtual void OnGUI()
	{
		if (initialized)
		{
			guiChangeHandled = false;
			bool isRTL = kService.data.IsRightToLeft();
			skin = kService.skinManager.GetCurrentGUISkin();
			if (barState != ToolBarState.Closing && barState != ToolBarState.Changing)
			{
				// Skin and direction are picked up only when not sliding out, so a skin or
				// language switch takes effect when the bar next opens.
				lastRTL = isRTL;
				lastSkin = skin;
			}
			// Styles are fetched again when the GUI skin differs or before the first measurement;
			// OnGUI reads them every pass.
			if (GUI.skin != lastSkin || buttonsWidth == -1f)
			{
				toolbuttonStyle = lastSkin.GetStyle("Tool Bar Button");
				sliderStyle = lastSkin.GetStyle("Tool Bar Slider");
				toolbuttonsStyle = lastSkin.GetStyle("Tool Bar Buttons");
			}
			GUI.skin = lastSkin;
			GUI.depth = kConstants.GUI_DEPTH_TOOLBAR;
			barStyle = GUI.skin.GetStyle("Tool Bar");
			// The rect starts fixedHeight above the visible height. Example: with fixedHeight 40
			// and currentPositionY 10, y is -30 and only the bottom 10 px show.
			barRect = new Rect(0f, currentPositionY - barStyle.fixedHeight, Screen.width, barStyle.fixedHeight);
			buttons = kToolButtons.buttons;
			float totalButtonsWidth = 0f;
			int index;
			ToolButtonStruct[] buttonList;
			int buttonCount;
			index = 0;
			buttonList = buttons;
			buttonCount = buttonList.Length;
			// Visible buttons each add their width and margins, and sliders add the slider width
			// too. Example: two buttons at 32+2+2 and one slider at 100+4+4, plus 5+5 padding,
			// give 190.
			for (; index < buttonCount; index++)
			{
				if (buttonList[index].visible)
				{
					if (buttonList[index].type == ToolButtonType.Slider)
					{
						totalButtonsWidth += sliderStyle.fixedWidth + sliderStyle.margin.left + sliderStyle.margin.right;
					}
					totalButtonsWidth += toolbuttonStyle.fixedWidth + toolbuttonStyle.margin.left + toolbuttonStyle.margin.right;
				}
			}
			totalButtonsWidth += toolbuttonsStyle.padding.left + toolbuttonsStyle.padding.right;
			// The title is shortened again only when the total button width changes, not on every
			// frame.
			if (buttonsWidth != totalButtonsWidth)
			{
				buttonsWidth = totalButtonsWidth;
				UpdateTitle();
			}
			GUILayout.BeginArea(barRect, barStyle);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			// Right-to-left puts the buttons on the left and the title on the right.
			if (lastRTL)
			{
				GUIDrawButtons(lastRTL, Event.current);
				GUIDrawTitle(lastRTL, Event.current);
			}
			else
			{
				GUIDrawTitle(lastRTL, Event.current);
				GUIDrawButtons(lastRTL, Event.current);
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			// Input events over the bar are used up here, so GUI drawn beneath it does not get
			// them too.
			if ((Event.current.type != EventType.Layout && Event.current.type != EventType.Repaint) && barRect.Contains(Event.current.mousePosition))
			{
				Event.current.Use();
			}
		}
	}

	private void GUIDrawTitle(bool isRTL, Event _event)
	{
		labelStyle = GUI.skin.GetStyle("Tool Bar Title Label");
		iconStyle = GUI.skin.GetStyle("Tool Bar Title Icon");
		if (exitIconVisible && GUI.skin.FindStyle("Tool Bar Title Icon Exit") != null)
		{
			iconStyle = GUI.skin.GetStyle("Tool Bar Title Icon Exit");
		}
		// Only fills in the title layout group; the icon and label inside it are ordered by
		// direction.
		GUILayout.BeginVertical(string.Empty, "Tool Bar Title", new GUILayoutOption[0]);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		// MaxWidth stops the label from stretching, so a click counts only on the text itself.
		int labelWidth = (int)labelStyle.CalcSize(new GUIContent(text)).x;
		if (isRTL)
		{
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(text, labelStyle, GUILayout.MaxWidth(labelWidth)))
			{
				// Clicking the title speaks rawText, not the converted or shortened display text.
				k.textToSpeech.GetSpeechByType(rawText, "Title");
			}
			// The icon is still drawn when exitIconVisible is false, but clicking it then does
			// nothing.
			if (GUILayout.Button(string.Empty, iconStyle, new GUILayoutOption[0]) && exitIconVisible)
			{
				k.service.ApplicationQuitRequest(ApplicationQuitEvent.ToolBarExitButton);
			}
		}
		else
		{
			if (GUILayout.Button(string.Empty, iconStyle, new GUILayoutOption[0]) && exitIconVisible)
			{
				k.service.ApplicationQuitRequest(ApplicationQuitEvent.ToolBarExitButton);
			}
			if (GUILayout.Button(text, labelStyle, GUILayout.MaxWidth(labelWidth)))
			{
				k.textToSpeech.GetSpeechByType(rawText, "Title");
			}
			GUILayout.FlexibleSpace();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		if (_event.type == EventType.Repaint)
		{
			// Layout rects are only valid during Repaint, so titleRect is captured then.
			titleRect = GUILayoutUtility.GetLastRect();
		}
	}

	private void GUIDrawButtons(bool isRTL, Event _event)
	{
		GUILayout.BeginVertical(string.Empty, "Tool Bar Buttons", new GUILayoutOption[0]);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		if (isRTL)
		{
			// Buttons are drawn in reverse order for right-to-left, matching the mirrored layout.
			for (int index = buttons.Length - 1; index >= 0; index--)
			{
				GUIDrawButton(buttons[index], isRTL, _event);
			}
		}
		else
		{
			for (int index = 0; index < buttons.Length; index++)
			{
				GUIDrawButton(buttons[index], isRTL, _event);
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		if (_event.type == EventType.Repaint)
		{
			buttonsRect = GUILayoutUtility.GetLastRect();
		}
	}

	private void GUIDrawButton(ToolButtonStruct button, bool isRTL, Event _event)
	{
		if (button.visible)
		{
			if (isRTL)
			{
				if (button.type == ToolButtonType.Slider)
				{
					// In right-to-left the slider comes before its icon, and sliderMax is passed
					// as the left value and sliderMin as the right.
					button.sliderValue = GUILayout.HorizontalSlider(button.sliderValue, button.sliderMax, button.sliderMin, "Tool Bar Slider", "Tool Bar Slider Thumb", new GUILayoutOption[0]);
				}
				// RTL icons fall back to the normal ones when a skin has no RTL version.
				iconEnabled = (button.iconEnabledRTL != null ? button.iconEnabledRTL : button.iconEnabled);
				iconDisabled = (button.iconDisabledRTL != null ? button.iconDisabledRTL : button.iconDisabled);
				GUILayout.Box(!button.state ? iconDisabled : iconEnabled, "Tool Bar Button", new GUILayoutOption[0]);
				// The rect is captured once, on the first Repaint after ResetRect, and reused for
				// hit testing until it is cleared again.
				if (button.rect == kConstants.NULLRECT && _event.type == EventType.Repaint)
				{
					button.rect = GUILayoutUtility.GetLastRect();
				}
			}
			else
			{
				iconEnabled = button.iconEnabled;
				iconDisabled = button.iconDisabled;
				GUILayout.Box(!button.state ? iconDisabled : iconEnabled, "Tool Bar Button", new GUILayoutOption[0]);
				if (button.rect == kConstants.NULLRECT && _event.type == EventType.Repaint)
				{
					button.rect = GUILayoutUtility.GetLastRect();
				}
				if (button.type == ToolButtonType.Slider)
				{
					button.sliderValue = GUILayout.HorizontalSlider(button.sliderValue, button.sliderMin, button.sliderMax, "Tool Bar Slider", "Tool Bar Slider Thumb", new GUILayoutOption[0]);
				}
			}
			// GUI.changed stays set for the rest of the pass, so the change is reported once, for
			// the first visible button checked after it became true.
			if (!guiChangeHandled && GUI.changed)
			{
				k.events.DoToolButtonChange(button, button.sliderValue);
				guiChangeHandled = true;
			}
			if (button.rect != kConstants.NULLRECT)
			{
				// A press is only recorded for the left mouse button, inside the button, and after
				// the scene has started.
				if (_event.type == EventType.MouseDown && _event.button == 0 && button.rect.Contains(_event.mousePosition) && kGlobals.sceneStarted)
				{
					clickedButton = button;
				}
				else if (_event.type == EventType.MouseUp && _event.button == 0 && clickedButton == button && button.rect.Contains(_event.mousePosition))
				{
					k.events.DoToolButtonClick(button);
					clickedButton = null;
				}
			}
			else
			{
				// A button without a measured rect cannot be clicked yet, so any pending press is
				// dropped.
				clickedButton = null;
			}
		}
	}

	public virtual void OnDisable()
	{
		// Disabling returns all shown and animation state to a closed, empty bar; the next Show
		// starts fresh.
		text = string.Empty;
		rawText = string.Empty;
		fromPositionY = 0f;
		toPositionY = 0f;
		currentPositionY = 0f;
		smoothTime = 0f;
		lastRTL = false;
		lastSkin = null;
		barRect = kConstants.NULLRECT;
		titleRect = kConstants.NULLRECT;
		buttonsRect = kConstants.NULLRECT;
		clickedButton = null;
		barState = ToolBarState.Closed;
	}

	public virtual void OnScreenResize(object[] @params)
	{
		// Refreshes only when the boolean in the fourth parameter is true.
		if (Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(@params[3]))
		{
			RefreshButtons();
		}
	}

	public virtual void OnScreenOrientationChanged(object[] @params)
	{
		RefreshButtons();
	}

	public override void Main()
	{
	}
}
/// <summary>
/// Pairs a button id with a requested on/off state; hasBeenSet starts false.
/// </summary>
[System.Serializable]
public class PendingButtonStateStruct
{
	public string id;
	public bool state;
	public bool hasBeenSet;
	public PendingButtonStateStruct(string _id, bool _state)
	{
		id = _id;
		state = _state;
	}
}
/// <summary>
/// Pairs a button id with a requested visibility; hasBeenSet starts false.
/// </summary>
[System.Serializable]
public class PendingButtonVisibilityStruct
{
	public string id;
	public bool visibility;
	public bool hasBeenSet;
	public PendingButtonVisibilityStruct(string _id, bool _visibility)
	{
		id = _id;
		visibility = _visibility;
	}
}
/// <summary>
/// Settings and runtime state of one tool button; instances are shared by reference, so slider
/// values and rects written while drawing persist.
/// </summary>
[System.Serializable]
public class ToolButtonStruct
{
	public string id = string.Empty;
	public string hint = kConstants.STRING_TRIPLE_DOTS;
	public ToolButtonType type = ToolButtonType.None;
	public int order;
	public bool visible;
	public bool enabled = true;
	public bool state;
	public float sliderMin;
	public float sliderMax = 1f;
	public float sliderValue;
	public Texture2D iconDisabled;
	public Texture2D iconEnabled;
	public Texture2D iconDisabledRTL;
	public Texture2D iconEnabledRTL;
	/// <summary>
	/// NULLRECT means "not measured yet" and makes the next Repaint capture the real rect.
	/// </summary>
	public Rect rect = kConstants.NULLRECT;
	public ToolButtonStruct()
	{
	}

	public virtual void JsonToObject(string _id, JsonData jsonData)
	{
		if (jsonData != null)
		{
			try
			{
				id = _id;
				// Any missing key or failed conversion throws and is caught below; fields already
				// assigned keep their new values.
				type = ButtonTypeToEnum(kJson.JsonToString(jsonData["type"]));
				order = kJson.JsonToInt(jsonData["order"]);
				visible = kJson.JsonToBoolean(jsonData["visible"]);
				// Slider limits and value are read only for sliders; other buttons keep the
				// defaults 0, 1 and 0.
				if (type == ToolButtonType.Slider)
				{
					sliderMin = kJson.JsonToFloat(jsonData["sliderMin"]);
					sliderMax = kJson.JsonToFloat(jsonData["sliderMax"]);
					sliderValue = kJson.JsonToFloat(jsonData["sliderValue"]);
				}
				LoadIcons();
				if (kJson.JsonContainsKey(jsonData, "minVersion"))
				{
					string minVersion = kJson.JsonToString(jsonData["minVersion"]);
					// The button is disabled when the running version compares lower than
					// minVersion; a disabled button cannot be made visible by SetVisible.
					if (kService.self.GetVersionInfo().CompareTo(minVersion) < 0)
					{
						enabled = false;
					}
				}
			}
			catch (Exception)
			{
				Debug.LogError(kLogMessages.ERR_DATA_MISSINGKEY_SERVICE);
			}
		}
	}

	public virtual void SetHint(string _hint)
	{
		if (kService.data.IsRightToLeft())
		{
			_hint = kConverter.TextToRTL(_hint, this);
		}
		hint = _hint;
	}

	public virtual void SetVisible(bool _visible)
	{
		bool newVisible = _visible;
		// A request to show is honoured only if the button is enabled, while a request to hide
		// always applies.
		if (_visible)
		{
			newVisible = enabled;
		}
		visible = newVisible;
		// Clearing the rect makes the next Repaint measure the button again.
		ResetRect();
	}

	public virtual void SetState(bool _state)
	{
		state = _state;
		ResetRect();
	}

	public virtual void SetSliderValue(float _value)
	{
		// Ignored for plain buttons.
		if (type == ToolButtonType.Slider)
		{
			sliderValue = _value;
		}
	}

	public virtual void ResetRect()
	{
		rect = kConstants.NULLRECT;
	}

	public virtual void ReloadIcons()
	{
		LoadIcons();
	}

	private ToolButtonType ButtonTypeToEnum(string typeString)
	{
		ToolButtonType _result = ToolButtonType.None;
		// Trimmed and lower-cased before comparison, so case and surrounding spaces do not matter.
		string normalizedType = typeString.Trim().ToLower();
		if (normalizedType == kConstants.TB_TYPE_BUTTON)
		{
			_result = ToolButtonType.Button;
		}
		else if (normalizedType == kConstants.TB_TYPE_SLIDER)
		{
			_result = ToolButtonType.Slider;
		}
		else
		{
			// Anything that is not a slider becomes a plain button, so None is never returned.
			_result = ToolButtonType.Button;
		}
		return _result;
	}

	private void LoadIcons()
	{
		try
		{
			string basePath = string.Empty;
			SkinStruct _skin = kSkinManager.skin;
			if (kService.skinManager.developmentSkin)
			{
				// Icon names follow base path, then " " plus the enabled or disabled suffix, then
				// optionally " " plus the RTL postfix. Development skins load them from Resources
				// under the development prefix.
				basePath = kConstants.SKIN_GUI_TOOL_BUTTON_ICONS + "/" + kService.skinManager.developmentSkinPrefix + kConstants.TB_IMAGE_PREFIX + " " + id;
				iconDisabled = (Texture2D)Resources.Load(basePath + " " + kConstants.DISABLED, typeof(Texture2D));
				iconEnabled = (Texture2D)Resources.Load(basePath + " " + kConstants.ENABLED, typeof(Texture2D));
				iconDisabledRTL = (Texture2D)Resources.Load(basePath + " " + kConstants.DISABLED + " " + kConstants.TB_IMAGE_POSTFIX_RTL, typeof(Texture2D));
				iconEnabledRTL = (Texture2D)Resources.Load(basePath + " " + kConstants.ENABLED + " " + kConstants.TB_IMAGE_POSTFIX_RTL, typeof(Texture2D));
			}
			else
			{
				// Other skins load through the skin manager using the active skin's prefix.
				basePath = _skin.prefix + kConstants.TB_IMAGE_PREFIX + " " + id;
				iconDisabled = (k.skinManager.LoadAsset(basePath + " " + kConstants.DISABLED, typeof(Texture2D)) as Texture2D);
				iconEnabled = (k.skinManager.LoadAsset(basePath + " " + kConstants.ENABLED, typeof(Texture2D)) as Texture2D);
				iconDisabledRTL = (k.skinManager.LoadAsset(basePath + " " + kConstants.DISABLED + " " + kConstants.TB_IMAGE_POSTFIX_RTL, typeof(Texture2D)) as Texture2D);
				iconEnabledRTL = (k.skinManager.LoadAsset(basePath + " " + kConstants.ENABLED + " " + kConstants.TB_IMAGE_POSTFIX_RTL, typeof(Texture2D)) as Texture2D);
			}
		}
		catch (Exception)
		{
		}
	}
}
