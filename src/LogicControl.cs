using System;
using UnityEngine;

/// <summary>
/// Runs a quiz logic: enters it when the service is ready (OnReady, after the receivers before it in
/// the scene have set their logics up), shows each question of a quiz logic in the quiz window, keeps
/// the scores, and after each rated answer continues with the next question (after autoContinueDelay,
/// or at the window's Next) or ends the round, showing the evaluation in the quiz window. The
/// evaluation's restart event starts a new round.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Logic/Logic Control")]
public class LogicControl : MonoBehaviour {
	public Logic logic;
	public WindowQuiz windowQuiz;
	public LogicScoresStruct scores = new LogicScoresStruct();
	/// <summary>
	/// Questions in XML order instead of the random order.
	/// </summary>
	public bool testMode;
	public bool enterOnStart = true;
	public bool autoContinue = true;
	public float autoContinueDelay = 1f;

	protected bool entered;
	protected bool finished;
	protected bool autoContinuePending;
	protected float autoContinueTime;

	public virtual void Awake() {
		if (logic) logic.SetLogicControl(this);
	}

	/// <summary>
	/// A control outside the service root gets the events (answer clicks, restart) itself.
	/// </summary>
	public virtual void Start() {
		if (k.events && (!kService.service || !transform.IsChildOf(kService.service.transform))) {
			k.events.AddToReceivers(gameObject, MessageSendingMethod.Broadcast, false);
			if (logic && !logic.transform.IsChildOf(transform)) k.events.AddToReceivers(logic.gameObject, MessageSendingMethod.Send, false);
		}
		if (logic) logic.ResetLogicAtStart();
	}

	public virtual void OnReady() {
		if (enterOnStart && !entered && logic && kData.language.dataXML != null) DoEnterLogic(true);
	}

	public virtual void Update() {
		if (autoContinuePending && Time.time >= autoContinueTime) ImmediateAutoContinue();
	}

	public virtual void DoEnterLogic(bool needReset) {
		entered = true;
		finished = false;
		autoContinuePending = false;
		if (needReset) ResetScores();
		if (logic) logic.DoEnterLogic(needReset);
		ShowQuestion();
	}

	/// <summary>
	/// A quiz question (one with answers) of the logic goes into the quiz window with the scores.
	/// </summary>
	public virtual void ShowQuestion() {
		QuizItem item = logic ? logic.GetCurrentQuizItem() : null;
		if (!windowQuiz || item == null || item.answers.Length == 0) return;
		windowQuiz.SetQuestion(item.question);
		windowQuiz.SetAnswers(item.answers);
		windowQuiz.SetCorrectAnswer(logic.TryParseInt(item.correctAnswer));
		windowQuiz.SetScores(scores.scoreRight, scores.scoreWrong, scores.current, scores.maxQuestion);
		windowQuiz.SetButtonState(QuizButtonState.None);
		windowQuiz.Show();
	}

	/// <summary>
	/// Called by the logic with the rating of the answer: one more question is done; the round
	/// continues until maxQuestion questions are done.
	/// </summary>
	public virtual void DoWhatNext(QuizRating rating) {
		if (rating == QuizRating.Pending || finished) return;

		scores.current++;
		if (scores.current < scores.maxQuestion) {
			if (autoContinue && autoContinueDelay > 0) {
				autoContinuePending = true;
				autoContinueTime = Time.time + autoContinueDelay;
			} else ImmediateAutoContinue();
		} else DoEndLogic();
	}

	public virtual bool IsAutoContinueInbound() {
		return autoContinuePending;
	}

	public virtual void ImmediateAutoContinue() {
		autoContinuePending = false;
		if (!logic || finished) return;
		logic.DoContinueLogic();
		ShowQuestion();
	}

	/// <summary>
	/// The quiz window's Next goes on at once.
	/// </summary>
	public virtual void OnQuizNextClicked() {
		if (autoContinuePending) ImmediateAutoContinue();
	}

	/// <summary>
	/// Ends the round: the logic stops and the window shows the evaluation.
	/// </summary>
	public virtual void DoEndLogic() {
		finished = true;
		autoContinuePending = false;
		if (logic) logic.DoBreakLogic();
		if (windowQuiz) {
			windowQuiz.SetScores(scores.scoreRight, scores.scoreWrong, scores.current - 1, scores.maxQuestion);
			windowQuiz.SetButtonState(QuizButtonState.Evaluate);
			windowQuiz.UpdateTexts();
			windowQuiz.Show();
		}
	}

	public virtual bool IsFinished() {
		return finished;
	}

	public virtual void ResetScores() {
		scores.Reset();
	}

	/// <summary>
	/// The evaluation's restart button: a new round from the start.
	/// </summary>
	public virtual void OnEvaluateRestartClicked() {
		if (!entered || !logic) return;
		if (windowQuiz) windowQuiz.SetButtonState(QuizButtonState.None);
		logic.DoExitLogic(true);
		DoEnterLogic(true);
	}
}
