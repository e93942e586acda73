using System;
using UnityEngine;

/// <summary>
/// The chemistry game's evaluation window: a quiz window shown in its evaluation state, with the
/// scores and the rating text; its restart button raises OnEvaluateRestartClicked.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Chem Game/Evaluate")]
public class ChemGameEvaluate : WindowQuiz {
	public override void Show() {
		SetButtonState(QuizButtonState.Evaluate);
		UpdateTexts();
		base.Show();
	}
}
