/*
 * Shows a window whose size follows its content plus the padding of the "Panel Window Content"
 * style, drawn with GUI.Window using the base class's fade alpha, scale and pivot.
 * ResizeToContentSize sets the size. OnGUI refreshes contentStyle before the window function runs,
 * and GUIDrawContent uses it to lay out subclass Content inside the padded area.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/PanelWindow")]
public class kPanelWindow : kCustomWindow
{
	protected GUIStyle	contentStyle;
	protected Rect		contentRect;

	public kPanelWindow()
	{
	}

	/// <inheritdoc />
	protected override void ResizeToContentSize(int newContentWidth, int newContentHeight)
	{
		var currentSkin = kService.skinManager.GetCurrentGUISkin();
		if (currentSkin != null)
		{
			var contentStyle = currentSkin.GetStyle("Panel Window Content");
			// Example: content of 200 by 100 with 10 pixels of padding per side gives a 220 by 120
			// window; SetSize runs only when that differs from the current size.
			var windowWidth = newContentWidth + contentStyle.padding.left + contentStyle.padding.right;
			var windowHeight = newContentHeight + contentStyle.padding.top + contentStyle.padding.bottom;

			if (width != windowWidth || height != windowHeight)
				SetSize(windowWidth, windowHeight);
		}
	}

	/// <inheritdoc />
	public override void OnGUI()
	{
		if (initialized)
		{
			GUI.skin = kService.skinManager.GetCurrentGUISkin();
			GUI.depth = depth;

			float alpha = currentAlpha;
			var clr = GUI.color;
			clr.a = alpha;
			GUI.color = clr;

			// Scaling and StickToScreen come before GUI.Window, and KeepOnScreen comes after it.
			GUIUtility.ScaleAroundPivot(Vector2.one * currentScale, pivotPoint);

			StickToScreen();

			contentStyle = GUI.skin.GetStyle("Panel Window Content");
			windowRect = GUI.Window(internalId, windowRect, WindowFunc, String.Empty,
			                        "Panel Window");

			KeepOnScreen();

			// Input events over the window are consumed so GUI beneath it does not react to them.
			if (Event.current.type != EventType.Repaint &&
			    Event.current.type != EventType.Layout &&
			    windowRect.Contains(Event.current.mousePosition))
			{
				Event.current.Use();
			}

			// Alpha goes back to 1 so the fade does not carry into later GUI.
			clr = GUI.color;
			clr.a = 1f;
			GUI.color = clr;
		}
	}

	/// <inheritdoc />
	protected override void WindowFunc(int windowID)
	{
		var isRTL = kService.data.IsRightToLeft();

		var clr = GUI.color;
		clr.a = currentAlpha;
		GUI.color = clr;

		// A drag ends once the pointer leaves the window.
		if (isDragged && !IsMouseOverWindow())
		{
			isDragged = false;
			kService.input.SetGUIDragging(false);
		}

		if (isDragged)
			SetMoved(true);

		GUIDrawContent(isRTL, Event.current);

		if (draggable && Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout)
		{
			Rect newDragzone = new Rect(0, 0, windowRect.width, windowRect.height);

			// isDragged is true only for MouseDrag events, and the whole window serves as the drag
			// zone.
			isDragged = Event.current.type == EventType.MouseDrag;
			kService.input.SetGUIDragging(isDragged);

			GUI.DragWindow(newDragzone);
		}
	}

	/// <inheritdoc />
	protected override void GUIDrawContent(bool isRTL, Event _event)
	{
		contentRect = new Rect(
			contentStyle.padding.left, contentStyle.padding.top,
			windowRect.width - contentStyle.padding.left - contentStyle.padding.right,
			windowRect.height - contentStyle.padding.top - contentStyle.padding.bottom);
		GUILayout.BeginArea(contentRect);

		// BeginArea makes coordinates local, so Content gets a rect at the origin with the padded
		// size.
		Content(new Rect(0, 0, contentRect.width, contentRect.height), isRTL, _event);

		GUILayout.EndArea();
	}

	protected override void Content(Rect rect, bool isRTL, Event _event)
	{
		// OVERRIDABLE
	}
}
