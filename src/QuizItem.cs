using System;

/// <summary>
/// One quiz question as the logic reads it from the data XML: the question, the 0-based index of
/// the correct answer as text, and the answers.
/// </summary>
[Serializable]
public class QuizItem {
	public string question = string.Empty;
	public string correctAnswer = string.Empty;
	public string[] answers = new string[0];
}
