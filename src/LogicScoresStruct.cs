using System;

/// <summary>
/// Scores of a logic control: right and wrong answers, the current question (0-based) and the
/// number of questions in a round.
/// </summary>
[Serializable]
public class LogicScoresStruct {
	public int scoreRight;
	public int scoreWrong;
	public int current;
	public int maxQuestion = 5;

	public virtual void Reset() {
		scoreRight = 0;
		scoreWrong = 0;
		current = 0;
	}
}
