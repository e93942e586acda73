/*
 * Skinned window with a header, an optional footer and a content area, whose GUI styles are chosen
 * by windowType and iconType from the current skin. OnGUI caches the header, content and footer
 * styles. WindowFunc then draws the header, the footer when the type has one, and the content,
 * which fits between rects computed earlier in that same pass. The header lays out a close button,
 * an optional icon and the title for left-to-right or right-to-left text; a press and release on
 * the title passes it to k.textToSpeech. GetContentSizeOffset and ResizeToContentSize turn a
 * content size into a window size.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class CustomIconStyleStruct
{
    public GUIStyle LeftToRight;
    public GUIStyle RightToLeft;

    /// <summary>
    /// Both styles start as copies of GUIStyle.none, so a Custom icon draws nothing until
    /// configured and neither field is null.
    /// </summary>
    public CustomIconStyleStruct()
    {
        LeftToRight = new GUIStyle(GUIStyle.none);
        RightToLeft = new GUIStyle(GUIStyle.none);
    }
}

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/Window")]
public class kWindow : kCustomWindow
{
    // public vars
    public bool closable = true;
    public WindowIconType iconType = WindowIconType.None;
    public CustomIconStyleStruct customIconStyle = new CustomIconStyleStruct();
    public WindowTitleAlign titleAlign = WindowTitleAlign.Side;
    public WindowType windowType = WindowType.Header;

    // protected vars
    protected string title = string.Empty;
    /// <summary>
    /// Text passed to k.textToSpeech on a title click; when empty it is filled from title at that
    /// moment.
    /// </summary>
    protected string rawTitle = string.Empty;
    protected GUIStyle headerStyle;
    protected GUIStyle contentStyle;
    protected GUIStyle footerStyle;
    protected Rect headerRect;
    protected Rect contentRect;
    protected Rect footerRect;
    protected float minimumHeaderWidth = 0f;
    protected bool titleClicked;
    /// <summary>
    /// Title position inside the header area, set by Header and read by IsMouseOverTitle.
    /// </summary>
    protected Rect titleRect;

    protected override GUIStyle GetCurrentWindowStyle()
    {
        // Without a skin, or for a type with no case, GUIStyle.none is returned.
        GUIStyle style = GUIStyle.none;
        GUISkin skin = kService.skinManager.GetCurrentGUISkin();
        if (skin)
        {
            switch (windowType)
            {
                case WindowType.Header: style = skin.GetStyle("Window With Header"); break;
                case WindowType.HeaderAndFooter: style = skin.GetStyle("Window With Header And Footer"); break;
                case WindowType.Quiz: style = skin.GetStyle("Window Quiz"); break;
            }
        }
        return style;
    }

    protected override GUIStyle GetCurrentContentStyle()
    {
        GUIStyle style = GUIStyle.none;
        GUISkin skin = kService.skinManager.GetCurrentGUISkin();
        if (skin)
        {
            switch (windowType)
            {
                case WindowType.Header: style = skin.GetStyle("Window Content"); break;
                case WindowType.HeaderAndFooter: style = skin.GetStyle("Window Content With Footer"); break;
                case WindowType.Quiz: style = skin.GetStyle("Window Content Quiz"); break;
            }
        }
        return style;
    }

    protected override GUIStyle GetCurrentFooterStyle()
    {
        // The Header type has no footer, so it gets GUIStyle.none.
        GUIStyle style = GUIStyle.none;
        GUISkin skin = kService.skinManager.GetCurrentGUISkin();
        if (skin)
        {
            switch (windowType)
            {
                case WindowType.HeaderAndFooter: style = skin.GetStyle("Window Footer"); break;
                case WindowType.Quiz: style = skin.GetStyle("Window Footer Quiz"); break;
            }
        }
        return style;
    }

    protected override GUIStyle GetCurrentIconStyle(bool isRTL)
    {
        GUIStyle style = GUIStyle.none;
        GUISkin skin = kService.skinManager.GetCurrentGUISkin();
        if (skin)
        {
            switch (iconType)
            {
                case WindowIconType.Quiz:   style = skin.GetStyle("Window Icon Quiz"); break;
                case WindowIconType.OtherGame: style = skin.GetStyle("Window Icon OtherGame"); break;
                case WindowIconType.TextGame:  style = skin.GetStyle("Window Icon TextGame"); break;
                case WindowIconType.Eye: style = skin.GetStyle("Window Icon Eye"); break; 
                // Custom uses the configured style for the current text direction instead of a
                // skin style.
                case WindowIconType.Custom: style = (!isRTL ? customIconStyle.LeftToRight : customIconStyle.RightToLeft); break;
            }
        }
        return style;
    }

    protected override void ResizeToContentSize(int newContentWidth, int newContentHeight)
    {
        Vector2 contentSizeOffset = GetContentSizeOffset();
        // Example: content 300x200 with an offset of 20x80 gives a 320x280 window; SetSize runs
        // only when that differs from the current size.
        int newWidth = (int)(newContentWidth + contentSizeOffset.x);
        int newHeight = (int)(newContentHeight + contentSizeOffset.y);

        // set size if needed
        if (width != newWidth || height != newHeight) SetSize(newWidth, newHeight);
    }

    /// <summary>
    /// Sums the horizontal content padding and, vertically, the header and footer heights plus
    /// their paddings. headerRect and footerRect come from the last draw, so before the first one
    /// their heights are zero. The footer cases also overwrite the footerStyle field.
    /// </summary>
    protected override Vector2 GetContentSizeOffset()
    {
        Vector2 result = Vector2.zero;
        GUISkin skin = kService.skinManager.GetCurrentGUISkin();
        if (skin)
        {
            GUIStyle headerStyle = skin.GetStyle("Window Header");
            GUIStyle contentStyle = GetCurrentContentStyle();

            result.x = contentStyle.padding.left + contentStyle.padding.right;
            switch (windowType)
            {
                case WindowType.HeaderAndFooter:  footerStyle = skin.GetStyle("Window Footer"); 
                                                  result.y = footerRect.height + footerStyle.padding.top + footerStyle.padding.bottom;
                                                  break;
                case WindowType.Quiz:  footerStyle = skin.GetStyle("Window Footer Quiz"); 
                                       result.y = footerRect.height + footerStyle.padding.top + footerStyle.padding.bottom;
                                       break;
            }
            result.y += (headerRect.height + headerStyle.padding.top + headerStyle.padding.bottom);
            result.y += (contentStyle.padding.top + contentStyle.padding.bottom);
        }
        return result;
    }

    public override void Update()
    {
        base.Update();

        if (kGlobals.windowsVisible)
        {
            // Speak the title
            if (!titleClicked && Input.GetButtonDown("Fire1") && IsMouseOverTitle()) titleClicked = true;
            // Release completes a press that began on the title; speech follows only if the
            // release is also over the title, and the flag clears either way.
            if (titleClicked && Input.GetButtonUp("Fire1")) 
            {
                if (IsMouseOverTitle())
                {
                    if (kUtils.StringEmpty(rawTitle)) rawTitle = title;
                    k.textToSpeech.GetSpeechByType(rawTitle, "WindowTitle");
                }
                titleClicked = false;
            }
            // Starting a window drag cancels a pending title click.
            if (titleClicked && isDragged) titleClicked = false;
        }
    }

    public override bool IsMouseOverTitle()
    {
        // titleRect is relative to the header area, so the window position and header padding are
        // added to get screen coordinates; headerStyle and titleRect are those from the last draw.
        Rect mouseRect = new Rect(windowRect.x + titleRect.x + headerStyle.padding.left, windowRect.y + titleRect.y + headerStyle.padding.top, titleRect.width, titleRect.height);
        return enabled && mouseRect.Contains(kUtils.ReverseY(Input.mousePosition));
    }

    public override void OnGUI()
    {
        // Nothing is drawn while kGlobals.windowsVisible is false; Update also skips title clicks
        // then.
        if (!initialized || !kGlobals.windowsVisible) return;
        GUI.skin = kService.skinManager.GetCurrentGUISkin();
        GUI.depth = depth;

        float alpha = currentAlpha;
        Color col = GUI.color; 
        col.a = alpha;
        GUI.color = col;

        GUIUtility.ScaleAroundPivot(Vector2.one * currentScale, pivotPoint);
        StickToScreen();

        // Styles are cached in fields before GUI.Window so WindowFunc, the draw methods and
        // IsMouseOverTitle use the same ones.
        headerStyle = GUI.skin.GetStyle("Window Header");
        contentStyle = GetCurrentContentStyle();
        footerStyle = GetCurrentFooterStyle();
        windowRect = GUI.Window(internalId, windowRect, WindowFunc, string.Empty, GetCurrentWindowStyle());
        KeepOnScreen();

        // Non-layout, non-repaint events over the window are consumed so GUI below it doesn't also
        // act on them.
        if (Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout && windowRect.Contains(Event.current.mousePosition))
        {
            Event.current.Use();
        }

        // Restore full alpha, since GUI.color carries over into GUI drawn after this window.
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

        GUIDrawHeader(isRTL, Event.current);
        // The footer is drawn before the content because the content height is taken from
        // footerRect.y.
        if (windowType == WindowType.HeaderAndFooter || windowType == WindowType.Quiz) GUIDrawFooter(isRTL, Event.current);
        GUIDrawContent(isRTL, Event.current);

        // Window Dragging
        if (draggable && Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
        {
            // Only the header strip starts a drag, so controls in the content area stay clickable.
            // The press marks the window moved before the first drag step, and the flag holds while it is dragged.
            Rect dragRect = new Rect(0f, 0f, windowRect.width, headerStyle.fixedHeight);
            isDragged = (Event.current.type == EventType.MouseDown || Event.current.type == EventType.MouseDrag);
            kService.input.SetGUIDragging(isDragged);
            GUI.DragWindow(dragRect);
        }
    }

    protected override void GUIDrawHeader(bool isRTL, Event e)
    {
        // Example: a 400 wide window with header padding 8 left and right, 6 top, 4 bottom and
        // fixedHeight 40 gives Rect(8, 6, 384, 30).
        headerRect = new Rect(headerStyle.padding.left, headerStyle.padding.top, windowRect.width - headerStyle.padding.left - headerStyle.padding.right, headerStyle.fixedHeight - headerStyle.padding.top - headerStyle.padding.bottom);
        GUILayout.BeginArea(headerRect);
        Header(new Rect(0f, 0f, headerRect.width, headerRect.height), isRTL, e);
        GUILayout.EndArea();
    }

    protected override void GUIDrawContent(bool isRTL, Event e)
    {
        // Content starts below the header. Its height ends at the footer top when there is a
        // footer, otherwise at the window bottom minus the header's fixed height, less content
        // padding in both cases.
        contentRect = new Rect(
            contentStyle.padding.left, 
            headerRect.height + contentStyle.padding.top, 
            windowRect.width - contentStyle.padding.left - contentStyle.padding.right, 
            (
                (windowType == WindowType.HeaderAndFooter || windowType == WindowType.Quiz) ? 
                footerRect.y - headerRect.height - contentStyle.padding.top - contentStyle.padding.bottom : 
                windowRect.height - headerStyle.fixedHeight - contentStyle.padding.top - contentStyle.padding.bottom
            )
        );
        GUILayout.BeginArea(contentRect);
        Content(new Rect(0f, 0f, contentRect.width, contentRect.height), isRTL, e);
        GUILayout.EndArea();
    }

    protected override void GUIDrawFooter(bool isRTL, Event e)
    {
        // The footer sits at the window bottom: with window height 300, fixedHeight 50 and padding
        // 5 top and bottom, it spans y 250 to 295.
        footerRect = new Rect(
            footerStyle.padding.left, 
            windowRect.height - footerStyle.padding.bottom - footerStyle.fixedHeight + footerStyle.padding.top, 
            windowRect.width - footerStyle.padding.left - footerStyle.padding.right, 
            footerStyle.fixedHeight - footerStyle.padding.top
        );
        GUILayout.BeginArea(footerRect);
        Footer(new Rect(0f, 0f, footerRect.width, footerRect.height), isRTL, e);
        GUILayout.EndArea();
    }

    protected override void UpdateMinimumHeaderWidth(Rect rect, bool isRTL, Event e)
    {
        // minimumHeaderWidth is rebuilt from zero on every Header call.
        minimumHeaderWidth = 0f;
        float closeButtonWidth = 0;
        // Close Button
        if (closable)
        {
            GUIStyle closeButtonStyle = GUI.skin.GetStyle("Window Close Button");
            closeButtonWidth = closeButtonStyle.fixedWidth;
        }

        // Title Label
        GUIStyle titleStyle = GUI.skin.GetStyle("Window Title Label");
        Vector2 titleSize = titleStyle.CalcSize(new GUIContent(title));
        // Title margins count twice, so a 100 px title with 4 px margins each side adds 116.
        minimumHeaderWidth += titleSize.x + (titleStyle.margin.left + titleStyle.margin.right)*2;

        // Get Icon
        GUIStyle iconStyle = GetCurrentIconStyle(isRTL);
        Vector2 iconSize = iconStyle.CalcSize(new GUIContent(string.Empty));
        minimumHeaderWidth += iconSize.x + iconStyle.margin.left + iconStyle.margin.right;

        // Side adds the close button width once; Center adds it twice.
        if (titleAlign == WindowTitleAlign.Side) minimumHeaderWidth += closeButtonWidth;
        else minimumHeaderWidth += closeButtonWidth *2f;

        // rect is the header's inner area, so width minus its width adds the window's own padding
        // around the header.
        minimumHeaderWidth += width - rect.width;
    }

    protected override void Header(Rect rect, bool isRTL, Event e)
    {
        // Calculate Header Width
        UpdateMinimumHeaderWidth(rect, isRTL, e);

        // Close Buttons
        if (closable)
        {
            GUIStyle closeButtonStyle = GUI.skin.GetStyle("Window Close Button");
            // In right-to-left text the close button sits at the left margin, otherwise against
            // the right edge less its margin.
            float bX = (isRTL ? closeButtonStyle.margin.left : rect.width - closeButtonStyle.fixedWidth - closeButtonStyle.margin.right);
            Rect closeButtonRect = new Rect(bX, closeButtonStyle.margin.top, closeButtonStyle.fixedWidth, closeButtonStyle.fixedHeight);
            if (GUI.Button(closeButtonRect, string.Empty, closeButtonStyle))
            {
                Hide(true, true);
            }
        }

        // Title Label
        GUIStyle titleStyle = GUI.skin.GetStyle("Window Title Label");
        Vector2 titleSize = titleStyle.CalcSize(new GUIContent(title));

        // Get Icon
        GUIStyle iconStyle = GetCurrentIconStyle(isRTL);
        Vector2 iconSize = iconStyle.CalcSize(new GUIContent(string.Empty));

        Rect iconRect = new Rect();
        switch (titleAlign)
        {
            // Icon beside title
            case WindowTitleAlign.Side:  
                    if (iconType != WindowIconType.None)
                    {
                        // Side, left-to-right: icon at the left margin and the title right after
                        // it; right-to-left mirrors both from the right edge.
                        iconRect = new Rect((isRTL ? rect.width - iconStyle.margin.right - iconSize.x : iconStyle.margin.left), iconStyle.margin.top, iconSize.x, iconSize.y);
                        titleRect = new Rect((!isRTL ? iconStyle.margin.left + iconSize.x + iconStyle.margin.right : rect.width - iconStyle.margin.right - iconSize.x - iconStyle.margin.left - titleSize.x), titleStyle.margin.top, titleSize.x, titleSize.y);
                        GUI.Box(iconRect, string.Empty, iconStyle);
                    }
                    else
                    {
                        titleRect = new Rect((!isRTL ? titleStyle.margin.left : rect.width - titleStyle.margin.right - titleSize.x), titleStyle.margin.top, titleSize.x, titleSize.y);
                    }
                    GUI.Label(titleRect, title, titleStyle);
                break;

            // Icon on top of title
            case WindowTitleAlign.Center:  
                    // txW is the icon plus the gap plus the title, centred as one block. Example:
                    // header 400, title 100, icon 32, gap 4 give txW 136 and tX 132, with the icon
                    // at 132 and the title at 168, ending at 268 = 400 - 132.
                    float txW = titleSize.x;
                    if (iconType != WindowIconType.None) txW += iconSize.x + (!isRTL ? iconStyle.margin.right : iconStyle.margin.left);
                    float tX = rect.width/2 - txW/2;
                    if (iconType != WindowIconType.None)
                    {
                        // Right-to-left mirrors the same block, placing the icon at the right and
                        // the title to its left.
                        iconRect = new Rect((isRTL ? rect.width - tX - iconSize.x : tX), iconStyle.margin.top, iconSize.x, iconSize.y);
                        titleRect = new Rect((!isRTL ? tX + iconSize.x + iconStyle.margin.right : rect.width - tX - iconSize.x - iconStyle.margin.left - titleSize.x), titleStyle.margin.top, titleSize.x, titleSize.y);
                        GUI.Box(iconRect, string.Empty, iconStyle);
                    }
                    else
                    {
                        // Without an icon the title alone is centred, in either direction.
                        titleRect = new Rect(tX, titleStyle.margin.top, titleSize.x, titleSize.y);
                    }
                    GUI.Label(titleRect, title, titleStyle);
                break;
        }
    }

    protected override void Content(Rect rect, bool isRTL, Event e)
    {
    }

    protected override void Footer(Rect rect, bool isRTL, Event e)
    {
    }

    public override void SetClosable(object[] param)
    {
        // Only param[0] is read, unboxed with RuntimeServices.UnboxBoolean and passed to the bool
        // overload.
        bool isClosable = RuntimeServices.UnboxBoolean(param[0]);
        SetClosable(isClosable);
    }

    public override void SetClosable(bool isClosable)
    {
        closable = isClosable;
    }

    public override void Main()
    {
        
    }
}
