/*
 * Shows a quiz whose content is drawn by an attached WindowInfo. ContentQuiz stores the rectangle
 * that WindowInfo.Content returns. Update then resizes the window to that rectangle's bottom edge,
 * except while the button is in its Evaluate state.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System;

[System.Serializable]
public class WindowQuizTortTopoCsatak : WindowQuiz
{
	public WindowInfo windowInfo;
	protected Rect cumulativeRect;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Update()
	{
		base.Update();
		
		// The width never drops below minimumHeaderWidth minus the content size offset.
		if (buttonState != QuizButtonState.Evaluate && IsSizeValid(new Vector2(cumulativeRect.width, cumulativeRect.height)))
			ResizeToContentSize((int)Mathf.Max(minimumHeaderWidth - GetContentSizeOffset().x, width - GetContentSizeOffset().x), (int)(cumulativeRect.y + cumulativeRect.height));
	}

	protected override bool IsSizeValid(Vector2 textSize)
	{
		// Zero and (1,1) sizes are rejected, so no resize happens until WindowInfo has returned a
		// larger rectangle.
		if (textSize == Vector2.zero) return false;
		if (textSize == Vector2.one) return false;
		
		return true;
	}
	
	protected override void Header(Rect rect, bool isRTL, Event @event)
	{
		base.Header(rect, isRTL, @event);
	}
	
	protected override void ContentQuiz(Rect rect, bool isRTL, Event @event)
	{
		if (!textsUpdated)
		{
			GetWindowTitle();
			textsUpdated = true;
		}

		if (windowInfo)
			cumulativeRect = windowInfo.Content(rect, isRTL, @event, true);
	}
	
	protected override void Footer(Rect rect, bool isRTL, Event @event)
	{
		base.Footer(rect, isRTL, @event);
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
	}
}
