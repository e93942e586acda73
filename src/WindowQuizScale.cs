/*
 * Draws a scale quiz window on top of WindowQuiz. Content loads the title once and converts the
 * question to right-to-left once when needed. It then draws the question as a label and sizes the
 * window a single time to fit the header, footer, padding and question. The flags textsUpdated,
 * questionUpdated, heightUpdated and readContent each let their one-off step run only until the
 * flag flips. Footer lays out a question counter and a state button, mirrored for right-to-left,
 * and a click in the Next state raises a custom event.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

[System.Serializable]
public class WindowQuizScale : WindowQuiz
{
	/// <summary>
	/// Picks the child of the language data XML whose cim attribute becomes the title, so it must
	/// index an existing child.
	/// </summary>
	public int xmlChildIndex = 0;

	public override void Awake()
	{
		base.Awake();
	}

	protected override void Content(Rect rect, bool isRTL, Event @event)
	{
		if (!textsUpdated)
		{
			GetWindowTitle();
			textsUpdated = true;
		}
		
		bool isLatin = kService.data.IsLatin();
		GUIStyle buttonStyle = GUI.skin.GetStyle("Quiz Game Button");
		GUIStyle letterStyle = GUI.skin.GetStyle("Quiz Game Letter Normal");
		GUIStyle questionStyle = GUI.skin.GetStyle("Quiz Game Question Label");
		GUIStyle answerStyle = GUI.skin.GetStyle("Quiz Game Answer Label Normal");
		GUIStyle buttonSeparatorStyle = GUI.skin.GetStyle("Quiz Game Button Separator");
		
		int questionY = 0, questionHeight = 0;

		if (!questionUpdated)
		{
			if (isRTL)
			{
				// The conversion wraps the text to rect.width with questionStyle, so it runs once,
				// and the stored height is refreshed right after.
				question = kConverter.TextToRTL(rawQuestion, rect.width, questionStyle);
				UpdateHeight();
				questionUpdated = true;
			}
		}

		// questionY adds the top margin, the measured question height and the bottom margin;
		// margins of 5 and 5 around a 40-pixel question give 50.
		questionY += questionStyle.margin.top;
		questionHeight = (int)questionStyle.CalcHeight(new GUIContent(question), rect.width);
		GUI.Label(new Rect(0, questionY, rect.width, questionHeight), question, questionStyle);

		questionY += questionHeight + questionStyle.margin.bottom;

		if (!heightUpdated)
		{
			// Example: a header of 40, a footer of 50, padding of 10 and 10, and a questionY of
			// 50, plus 4, give a window height of 164.
			int windowHeight = (int)(headerStyle.fixedHeight + footerStyle.fixedHeight + contentStyle.padding.top +
						contentStyle.padding.bottom + questionY + 4);
			SetSize(width, windowHeight);
			heightUpdated = true;
		}

		if (readContent)
		{
			ReadContent();
			readContent = false;
		}
	}

	protected override void Footer(Rect rect, bool isRTL, Event @event)
	{
		GUIStyle scoreLabelStyle = GUI.skin.GetStyle("Quiz Game Score Label");
		GUIStyle buttonStyle = GUI.skin.GetStyle("Quiz State Button");

		Texture2D buttonTexture = null;

		GUILayout.BeginArea(rect);
		GUILayout.BeginHorizontal();

		if (isRTL)
		{
			buttonTexture = GetButtonTexture(buttonState);
			if (GUILayout.Button(new GUIContent(buttonTexture), "Quiz State Button"))
				if (buttonState == QuizButtonState.Next) DoNextClick();
			GUILayout.Box(string.Empty, "Quiz State Button Separator");
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(string.Empty + currentQuestion, scoreLabelStyle);
			GUILayout.Box(string.Empty, "Quiz Game Score Icon All");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}
		else
		{
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Box(string.Empty, "Quiz Game Score Icon All");
			GUILayout.Label(string.Empty + currentQuestion, scoreLabelStyle);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.Box(string.Empty, "Quiz State Button Separator");
			buttonTexture = GetButtonTexture(buttonState);
			if (GUILayout.Button(new GUIContent(buttonTexture), "Quiz State Button"))
				if (buttonState == QuizButtonState.Next) DoNextClick();
		}

		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	//override methods

	protected override void GetWindowTitle()
	{
		title = kConstants.STRING_TRIPLE_DOTS;
		title = kData.language.dataXML.children[xmlChildIndex].attributes["cim"];
		
		// rawTitle keeps the text from before the right-to-left conversion.
		rawTitle = title;
		
		if (k.data.IsRightToLeft()) title = kConverter.TextToRTL(title);
	}

	protected override void DoNextClick()
	{
		// The parameters passed are a one-element array whose only entry is null.
		k.events.DoCustomEvent("OnScaleQuizNextClicked", new object[1]);
	}
}
