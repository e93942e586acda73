using System;
using UnityEngine;

/// <summary>
/// Runs the drag-and-drop logic for each word of the alphabet game: entering takes the new cubes
/// (in the next frame, once the old ones are gone) and shares them all out over the bounds; each
/// cube placed on its tray counts, and when the word's cubes are all placed the next word comes.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Logic/Logic Control Drag And Drop Alphabet")]
public class LogicControlDragAndDropAlphabet : LogicControl {
	public LogicDragAndDropAlphabet logicAlphabet;
	public DragAndDropHierarchy dragAndDropHierarchy;

	protected bool pendingEnter;
	protected bool pendingReset;
	protected int pendingFrame;

	public LogicControlDragAndDropAlphabet() {
		enterOnStart = false;
		autoContinue = false;
	}

	public override void DoEnterLogic(bool needReset) {
		entered = true;
		finished = false;
		pendingEnter = true;
		pendingReset = needReset;
		pendingFrame = Time.frameCount;
	}

	public override void Update() {
		base.Update();
		if (pendingEnter && Time.frameCount > pendingFrame) {
			pendingEnter = false;
			LogicDragAndDrop dragLogic = logic as LogicDragAndDrop;
			if (dragLogic) dragLogic.CreateReferences();
			if (dragAndDropHierarchy) scores.maxQuestion = dragAndDropHierarchy.clickObjects.Length;
			if (pendingReset) ResetScores();
			if (logic) {
				logic.DoExitLogic(false);
				logic.DoEnterLogic(pendingReset);
			}
		}
	}

	/// <summary>
	/// A cube placed on its tray; the word's last one ends the word.
	/// </summary>
	public override void DoWhatNext(QuizRating rating) {
		if (rating != QuizRating.Right || !logicAlphabet) return;
		logicAlphabet.currentWordGoodCharNumber++;
		if (logicAlphabet.currentWordGoodCharNumber >= logicAlphabet.thisCubePoolObjects.Length) {
			if (logic) logic.DoBreakLogic();
			StartCoroutine(logicAlphabet.StartNextWordGame());
		}
	}
}
