/*
 * Replaces the base quiz footer with a centred pair of score counters, one for correct answers and
 * one for wrong answers, each shown as an icon beside its number. No state button is drawn in this
 * footer, so nothing here reacts to clicks.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

[System.Serializable]
public class WindowQuizUrgevar : WindowQuiz
{
	public override void Awake()
	{
		base.Awake();
	}

	protected override void Footer(Rect rect, bool isRTL, Event @event)
	{
		GUIStyle scoreLabelStyle = GUI.skin.GetStyle("Quiz Game Score Label");
		GUIStyle buttonStyle = GUI.skin.GetStyle("Quiz State Button");

		Texture2D buttonTexture = null;

		GUILayout.BeginArea(rect);
		GUILayout.BeginHorizontal();

		// For right-to-left the numbers pass through TextToRTL and come before their icons;
		// otherwise each icon comes first. The flexible spaces around and between the counters
		// centre them in both directions.
		if (isRTL)
		{
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(string.Empty + kConverter.TextToRTL(scoreCorrect.ToString()), scoreLabelStyle);
			GUILayout.Box(string.Empty, "Quiz Game Score Icon Correct");
			GUILayout.FlexibleSpace();
			GUILayout.Label(string.Empty + kConverter.TextToRTL(scoreWrong.ToString()), scoreLabelStyle);
			GUILayout.Box(string.Empty, "Quiz Game Score Icon Wrong");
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
			GUILayout.Box(string.Empty, "Quiz Game Score Icon Correct");
			GUILayout.Label(string.Empty + scoreCorrect, scoreLabelStyle);
			GUILayout.FlexibleSpace();
			GUILayout.Box(string.Empty, "Quiz Game Score Icon Wrong");
			GUILayout.Label(string.Empty + scoreWrong, scoreLabelStyle);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}

		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
