/// <summary>
/// Rating of the last answer of a quiz logic: none yet, right or wrong.
/// </summary>
public enum QuizRating {
	Pending,
	Right,
	Wrong
}
