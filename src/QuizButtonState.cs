/// <summary>
/// State of a quiz window's footer button: nothing, waiting for an answer, the answer was correct or
/// wrong, go on to the next question, or the evaluation (restart).
/// </summary>
public enum QuizButtonState {
	None,
	Waiting,
	Correct,
	Wrong,
	Next,
	Evaluate
}
