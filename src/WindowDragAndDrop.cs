/*
 * Replaces the quiz window's answer rows with the name of a selected item. The content shows the
 * question, or the help text while no item is chosen, then the item name in bold, and it fits the
 * window to that height. Setting a non-empty name hides the help until ResetHelp is called, and
 * both setters ask for a new height.
 */
using System;
using UnityEngine;

/// <summary>
/// Quiz window of the drag-and-drop game: the question, the name of the selected item, and until
/// the first item is selected the help text (windows/windowDataType/help); the footer shows the
/// scores.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Windows/Window Drag And Drop")]
public class WindowDragAndDrop : WindowQuiz {
	protected string itemName = string.Empty;
	protected bool helpVisible = true;

	public virtual void SetItemName(string _itemName) {
		itemName = _itemName;
		// An empty name does not bring the help back; only ResetHelp does.
		if (!kUtils.StringEmpty(itemName)) helpVisible = false;
		UpdateHeight();
	}

	public virtual void ResetHelp() {
		helpVisible = true;
		UpdateHeight();
	}

	/// <summary>
	/// This loads the window texts as well as the title, so that the help entry is there to read.
	/// </summary>
	protected override void ContentQuiz(Rect rect, bool isRTL, Event e) {
		if (!textsUpdated) {
			GetWindowTitle();
			GetWindowTexts();
			textsUpdated = true;
		}
		GUIStyle questionStyle = GUI.skin.GetStyle("Quiz Game Question Label");
		GUIStyle itemStyle = GUI.skin.GetStyle("Label Bold");

		string text = question;
		// The help replaces the question only while it is visible, no item is named and the
		// language data holds a help text.
		if (helpVisible && kUtils.StringEmpty(itemName) && texts.ContainsKey("help")) text = texts["help"];
		if (isRTL) text = kConverter.TextToRTL(text, rect.width, questionStyle);

		int contentHeight = questionStyle.margin.top;
		int textHeight = (int)questionStyle.CalcHeight(new GUIContent(text), rect.width);
		GUI.Label(new Rect(0, contentHeight, rect.width, textHeight), text, questionStyle);
		contentHeight += textHeight + questionStyle.margin.bottom;

		if (!kUtils.StringEmpty(itemName)) {
			string name = isRTL ? kConverter.TextToRTL(itemName) : itemName;
			int nameHeight = (int)itemStyle.CalcHeight(new GUIContent(name), rect.width);
			contentHeight += itemStyle.margin.top;
			GUI.Label(new Rect(0, contentHeight, rect.width, nameHeight), name, itemStyle);
			contentHeight += nameHeight + itemStyle.margin.bottom;
		}

		FitHeight(contentHeight);
	}
}
