/*
 * Player bar window that tracks a playback state (downloading, paused or playing), a time and a
 * length. It hides itself once the mouse has stayed off it for uptime seconds while playing, or
 * while paused when hideWhenPaused is set. Update runs that countdown and fades the bar back in on
 * a click in its screen-wide strip. OnGUI draws it through WindowFunc, GUIDrawContent and Content,
 * which draws nothing here. Sizes scale with kGlobals.skinSize, and fixedHeight lets the skin's
 * "Player" style set the height.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/Player")]
public class kPlayer : kCustomWindow
{
    public bool fixedHeight = true;
    public bool hideWhenPaused;
    public bool showLabel = true;
    public bool showButton = true;
    public float uptime = 2f;

    // protected vars
    protected PlayerState state = PlayerState.Downloading;
    /// <summary>
    /// Seconds the mouse has spent off the bar since the last reset; startTime is only set to 0
    /// here, so currentTime - startTime is just this total.
    /// </summary>
    protected float currentTime;
    protected float startTime;
    protected bool isGUIChanged;
    protected float time;
    protected float lastTime;
    protected float length = 1f;
    protected float lastLength = 1f;
    /// <summary>
    /// Starts false while fixedHeight defaults to true, so the first Update calls SetSize once to
    /// apply the skin height.
    /// </summary>
    protected bool lastFixedHeight;
    protected bool lastHideWhenPaused;
    /// <summary>
    /// Full screen width at the window's y and height, rebuilt in UpdateWindowRect; a click
    /// anywhere in this band restores the bar.
    /// </summary>
    protected Rect clickRect = kConstants.NULLRECT;
    protected Rect contentRect = kConstants.NULLRECT;
    protected PlayerState stateOnFocusLost = PlayerState.Paused;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Reset()
    {
        // Defaults scale with skinSize and are truncated: at 1.5, 400x45 becomes 600x67 and the 5
        // px offsets become 7.
        width = (int)(400 * kGlobals.skinSize);
        height = (int)(45 * kGlobals.skinSize);
        draggable = false;
        horizontalAlign = HorizontalAlign.Center;
        verticalAlign = VerticalAlign.Bottom;
        horizontalOffset = (int)(5f * kGlobals.skinSize);
        verticalOffset = (int)(5f * kGlobals.skinSize);
    }

    public override void Update()
    {
        // Re-apply the size whenever fixedHeight is toggled, so the height switches between the
        // skin's fixed height and the stored one.
        if (lastFixedHeight != fixedHeight)
        {
            SetSize(width, height);
            lastFixedHeight = fixedHeight;
        }

        // Hide the player if the mouse is not over it and the disabler timer is ready
        if (
            UnityEngine.Time.timeScale > 0 &&
            uptime > 0 && 
            fadingState == GUIFadingState.None &&
            (state == PlayerState.Playing || (state == PlayerState.Paused && hideWhenPaused))
        )
        {
            // The countdown runs only with time scale above zero and no fade in progress.
            // Input.mousePosition counts y from the screen bottom while windowRect uses GUI
            // coordinates from the top; the position goes through kUtils.ReverseY before the test.
            if (!windowRect.Contains(kUtils.ReverseY(Input.mousePosition)))
            {
                //Wait until the player has been inactive for some time before we start hiding it
                currentTime += UnityEngine.Time.deltaTime;
                // With uptime 2 at 60 frames per second, about 120 frames off the bar trigger the
                // hide; moving back over it restarts the count.
                if (currentTime - startTime >= uptime)
                {
                    // Tell the GD to hide us
                    HideAndKeepEnabled();
                }
            }
            else ResetUptimeTimer();
        }

        // Skipped when disableAfterHide is set; the test uses clickRect, so a press beside the bar
        // but at its height also counts.
        if (Input.GetButtonDown("Fire1") && !disableAfterHide && clickRect.Contains(kUtils.ReverseY(Input.mousePosition)))
        {
            ResetVisibility();
        }

        base.Update();
    }

    //Everything you need to do to show the player
    public override void Show()
    {
        // Reset the disabler timer
        ResetUptimeTimer();

        base.Show();
    }

    //Hide the player, prevent GD from updating it and clear the mouse cursor state
    public override void HideAndDisable()
    {
        Hide(true, false);
    }

    //Same as the function above, but without the FadeOut effect
    public override void HideAndKeepEnabled()
    {
        Hide(false, false);
    }

    public override void ResetPlayer()
    {
        ResetUptimeTimer();
        time = 0;
        lastTime = 0;
        // After a reset length is 0 rather than the field default of 1 until SetLength is called;
        // OnEnable runs this, so each enable starts in Downloading.
        length = 0;
        lastLength = 0;
        isGUIChanged = false;
        state = PlayerState.Downloading;
    } 

    public override void SetSize(int newWidth, int newHeight)
    {
        if (fixedHeight)
        {
            GUIStyle playerStyle = null;
            // Any exception from the skin lookup is swallowed and newHeight stays as passed in.
            try
            {
                playerStyle = kService.skinManager.GetCurrentGUISkin().GetStyle("Player");
                newHeight = (int)playerStyle.fixedHeight;
            }
            catch (Exception) {}
        }

        if (newWidth < kConstants.PLAYER_MINIMUM_WIDTH * kGlobals.skinSize) newWidth = (int)(kConstants.PLAYER_MINIMUM_WIDTH * kGlobals.skinSize);
        if (newHeight < kConstants.PLAYER_MINIMUM_HEIGHT * kGlobals.skinSize) newHeight = (int)(kConstants.PLAYER_MINIMUM_HEIGHT * kGlobals.skinSize);
        width = newWidth;
        height = newHeight;

        // Update the window rect immediately, since the GUI might not be called until next frame
        UpdateWindowRect();

        // stick to screen and align properly
        KeepOnScreen();
        AlignToScreen();
    }

    public override void Play()
    {
        SetState(PlayerState.Playing);
    }

    protected override void UnmuteSound()
    {
        // Sets the volume to 0.25 only when kGlobals.volume is exactly zero; any other level is
        // left alone.
        if (kGlobals.volume == 0) k.control.SetVolume(0.25f);
    }

    public override void Pause()
    {
        SetState(PlayerState.Paused);
    }

    public override void Rewind()
    {
    }

    public override void Stop()
    {
        // Rewind changes nothing here, so Stop amounts to Pause.
        Pause();
        Rewind();
    }

    public override PlayerState GetState()
    {
        return state;
    }

    public override void ResetUptimeTimer()
    {
        startTime = 0;
        currentTime = 0;
    }

    public override void SetTime(float _time)
    {
        time = _time;
        lastTime = _time;
    }

    public override float GetTime()
    {
        return time;
    }

    public override float GetLength()
    { 
         return length;
    }

    public override bool IsPlaying()
    {
        return state == PlayerState.Playing;
    }

    public override bool IsPaused()
    {
        return state == PlayerState.Paused;
    }

    public override bool IsDownloading()
    {
        return state == PlayerState.Downloading;
    }

    public override bool IsGUIChanged()
    {
        return isGUIChanged;
    }

    public override bool IsOpaque()
    {
        return currentAlpha >= 1.0f;
    }

    public override void ResetVisibility()
    {
        // A fade-in starts only when the bar is not fully opaque, but the hide countdown restarts
        // in every case.
        if (!IsOpaque()) fadingState = GUIFadingState.FadingIn;
        ResetUptimeTimer();
    }

    public override void SkinSizeMultiply()
    {
        // Scales from origWidth and origHeight rather than the current size, so repeated skin
        // changes don't compound: 400 at skinSize 1.25 gives 500. SetSize may still replace the
        // height when fixedHeight is on.
        height = (int)(origHeight * kGlobals.skinSize);
        width = (int)(origWidth * kGlobals.skinSize);
        SetSize(width, height);
    }

    protected override void SetState(PlayerState _state)
    {
        state = _state;
    }

    protected override void SetLength(float _length)
    {
        length = _length;
        lastLength = length;
    }

    protected override GUIStyle GetCurrentButtonStyle(bool isRTL)
    {
        GUIStyle style = GUIStyle.none;
        // The button offers the next action: Paused shows Play, Playing shows Pause; any other
        // state returns GUIStyle.none.
        switch(state)
        {
            case PlayerState.Downloading:  style = GUI.skin.GetStyle("Player Button Download"); break;
            case PlayerState.Paused:  style = GUI.skin.GetStyle("Player Button Play"); break;
            case PlayerState.Playing:  style = GUI.skin.GetStyle("Player Button Pause"); break;
        }
        return style;
    }

    protected override string FormatTime(float _time)
    {
        // 125.7 s gives 12570 hundredths, mm = 2 and ss = 5, shown as "2:05"; minutes are not
        // wrapped into hours, so 3700 s shows "61:40".
        float hundredths = _time * 100;
        int mm = Mathf.FloorToInt(hundredths / 6000);
        int ss = Mathf.FloorToInt((hundredths % 6000) / 100);
        return string.Format("{0:0}:{1:00}", mm, ss);
    }

    protected override void UpdateWindowRect()
    {
        base.UpdateWindowRect();
        clickRect = new Rect(kScreen.rect.left, windowRect.y, kScreen.rect.width, windowRect.height);
    }

    public override void OnGUI()
    {
        if (!initialized) return;
        GUI.skin = kService.skinManager.GetCurrentGUISkin();
        GUI.depth = depth;

        float alpha = currentAlpha;
        Color col = GUI.color; 
        col.a = alpha;
        GUI.color = col;

        GUIUtility.ScaleAroundPivot(Vector2.one * currentScale, pivotPoint);
        StickToScreen();

        GUIStyle style = GUI.skin.GetStyle("Player");
        // A copy, so zeroing fixedHeight doesn't alter the shared skin style; it is used when
        // fixedHeight is off so the window keeps the height in windowRect.
        GUIStyle styleRef = new GUIStyle(style);
        styleRef.fixedHeight = 0f;

        windowRect = GUI.Window(internalId, windowRect, WindowFunc, String.Empty, (!fixedHeight ? styleRef : style));

        if (fadingState == GUIFadingState.FadingOut && !disableAfterHide && windowRect.Contains(Event.current.mousePosition))
        {
               ResetVisibility();
        }

        KeepOnScreen();

        // Input events over the window other than layout and repaint are consumed so GUI drawn
        // below it doesn't also receive them.
        if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout && windowRect.Contains(Event.current.mousePosition))
        {
            Event.current.Use();
        }

        // GUI.color is global state, so alpha is restored to 1 for any GUI drawn after this
        // window.
        alpha = 1.0f;
        col = GUI.color; 
        col.a = alpha;
        GUI.color = col;
    }

    protected override void WindowFunc(int windowID)
    {
        // Get Parameters
        bool isRTL = kService.data.IsRightToLeft();

        // If mouse is not over the window, release the mouse lock
        if (isDragged && !IsMouseOverWindow())
        {
            isDragged = false;
            kService.input.SetGUIDragging(false);
        }

        // Update Draggable Status
        if (isDragged) SetMoved(true);

        // Set opacity
        float alpha = currentAlpha;
        Color col = GUI.color; 
        col.a = alpha;
        GUI.color = col;

        GUILayout.BeginArea(new Rect(0, 0, windowRect.width, windowRect.height));
        GUIDrawContent(isRTL, Event.current);
        GUILayout.EndArea();

        // Window Dragging
        if (draggable && Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
        {
            Rect dragRect = new Rect(0f, 0f, windowRect.width, windowRect.height);
            // Here only a MouseDown counts as dragging, and the whole window is the drag handle.
            isDragged = (Event.current.type == EventType.MouseDown);
            kService.input.SetGUIDragging(isDragged);
            GUI.DragWindow(dragRect);
        }
    }

    protected override void GUIDrawContent(bool isRTL, Event e)
	{
        GUILayout.BeginHorizontal(string.Empty, "Player Content");
        Content(isRTL, e); 
        GUILayout.EndHorizontal();
        // GUI.changed read after Content shows whether a control changed its value in this pass;
        // IsGUIChanged returns it.
        isGUIChanged = GUI.changed;
    }

    protected override void Content(bool isRTL, Event e)
	{
	}

    protected override void DoButtonClick()
    { 
    }

    public override void OnEnable()
    {
        ResetPlayer();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnSkinChanged()
    {
        SkinSizeMultiply();
    }

    public override void Main()
    {
        
    }
}
