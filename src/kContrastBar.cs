using UnityEngine;
using System;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/ContrastBar")]
public class kContrastBar : kGUIBase
{
public float speed = 10f; //fading speed of the contrast bar
public float thumbRelativeHeight = 0.2f;
public float uptime = 1f;

private float currentAlpha = 0;  //current alpha of the contrast bar
private float value; //a value between 0 and 1, representing the thumb alignment / playhead
private GUIFadingState fadingState = GUIFadingState.None; //GUI fading state of the control, can be None, FadingIn or FadingOut
private float currentTime = 0; //timer info, represents the current time the control is already on
private float startTime = 0; //timer info, represents the start time when the control appeared on screen (value>0!)

public override void Awake()
{
	SetEnabled(false);
}

public override void Update()
{
	// Keep Thumb Relative height in bounds
	thumbRelativeHeight = Mathf.Clamp(thumbRelativeHeight, 0, 1.0f);

	//check if the fading is done and start the uptime of the control
	if ((fadingState == GUIFadingState.None) && (uptime > 0))
	{
		// startTime is always 0, so this counts seconds spent fully shown. Time spent fading is
		// not counted. If uptime is 0 or less, the bar never hides itself.
		currentTime += Time.deltaTime;
		if ((currentTime - startTime) >= uptime)
		{
			// This only starts the fade. The bar disables itself once the alpha falls below 0.02.
			Hide();
		}
 	}
	
	if (fadingState != GUIFadingState.None)
	{
		switch (fadingState)
		{
		case GUIFadingState.FadingIn :
			// Each frame closes a deltaTime*speed share of the remaining gap. At 60 fps with speed
			// 10, that is about 17%. Lerp never reaches the target exactly, so the thresholds
			// below snap it.
			currentAlpha = Mathf.Lerp(currentAlpha, 1f, Time.deltaTime * speed);
			if (currentAlpha > 0.98f)
			{
				fadingState = GUIFadingState.None;
				currentAlpha = 1f;
			}
			break;
		case GUIFadingState.FadingOut :
			currentAlpha = Mathf.Lerp(currentAlpha, 0, Time.deltaTime * speed);
			if (currentAlpha < 0.02f)
			{
				HideImmediate();
			}
			break;
		}
	}
}

public override void Initialize()
{
	base.Initialize();
	if (!initialized)
		initialized = true;
}

/// Show the Contrast Bar.
public virtual void Show()
{
	// When contrast is turned off, Show only resets the timer and the bar stays disabled.
	if (kGlobals.contrastVisible)
	{
		SetEnabled(true);
		fadingState = GUIFadingState.FadingIn;
	}
	ResetUptimeTimer();
}

/// Hide the Contrast Bar (Will perform fading first).
public override void Hide()
{
	// Fading out a disabled bar would never finish, because Update does not run while the
	// component is disabled.
	if (enabled)
		fadingState = GUIFadingState.FadingOut;
}

/// Hide the Contrast Bar Immediately (Will prevent fading).
public override void HideImmediate()
{
	SetEnabled(false);
}

/// Is only used if the Contrast needs to be refreshed.
public override void SetValue(float _value)
{
	// OnGUI measures the thumb from the bottom of the track, so an input of 1 puts the thumb at the top.
	this.value = _value;
}

/// Returns the value of the Contrast Bar.
public override float GetValue()
{
	return value;
}

private void ResetUptimeTimer()
{
	startTime = 0;
	currentTime = 0;
}

/// Unity OnGUI method. It gets called by the engine, DO NOT REMOVE! Contains all rendering for this element.
public override void OnGUI()
{
	if (initialized)
	{
		// Setup Global Skin
		GUI.skin = kService.skinManager.GetCurrentGUISkin();
		
		// Set Global GUI depth
		GUI.depth = kConstants.GUI_DEPTH_CONTRASTBAR;
		
		// Get compenents
		GUIStyle backgroundStyle = GUI.skin.GetStyle("Contrast Bar");
		GUIStyle thumbStyle = GUI.skin.GetStyle("Contrast Bar Thumb");
		
		float backgroundHeight = kService.contrast.GetLeftRect().height;
		float trackHeight = backgroundHeight - (backgroundStyle.margin.top + backgroundStyle.margin.bottom);
		float trackTop = kScreen.rect.top + backgroundStyle.margin.top;
		float thumbHeight = trackHeight * thumbRelativeHeight;
		float thumbTrackHeight = trackHeight - thumbHeight;
		
		// Example: a track of 500 with thumbRelativeHeight 0.2 gives a thumb of 100 and a travel
		// of 400. A stored value of 0.25 puts the thumb top at 300.
		float currentThumbTop = thumbTrackHeight - (thumbTrackHeight * value);
		
		//we apply the current alpha to the GUI color
		Color guiColor = GUI.color;
		guiColor.a = currentAlpha;
		GUI.color = guiColor;

		GUI.Box(
			new Rect(
				kScreen.rect.left + backgroundStyle.margin.left,
				trackTop,
				backgroundStyle.fixedWidth,
				trackHeight
			),
			String.Empty, 
			backgroundStyle
		);
		GUI.Box(
			new Rect(
				kScreen.rect.left + thumbStyle.margin.left,
				trackTop + currentThumbTop,
				thumbStyle.fixedWidth,
				thumbHeight
			), 
			String.Empty, 
			thumbStyle
		);
		
		GUI.Box(
			new Rect(
				kScreen.rect.right - backgroundStyle.margin.right - backgroundStyle.fixedWidth, 
				trackTop, 
				backgroundStyle.fixedWidth, 
				trackHeight
			), 
			String.Empty, 
			backgroundStyle
		);
		GUI.Box(
			new Rect(
				kScreen.rect.right - thumbStyle.margin.right - thumbStyle.fixedWidth, 
				trackTop + currentThumbTop, 
				thumbStyle.fixedWidth, 
				thumbHeight
			), 
			String.Empty,
			thumbStyle
		);
		// The alpha is restored so that GUI drawn after this is not faded.
		guiColor = GUI.color;
		guiColor.a = 1;
		GUI.color = guiColor;
	}
}

/// Unity OnDisable method. It gets called by the engine, DO NOT REMOVE!
public override void OnDisable()
{
	// Resetting here makes the next Show fade in from alpha 0 with a fresh uptime.
	fadingState = GUIFadingState.None;
	currentAlpha = 0;
	ResetUptimeTimer();
}

/// Unity Main method. It exists only for hierarachy reasons!
public override void Main()
{}
}
