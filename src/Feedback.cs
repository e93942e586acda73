using System;
using UnityEngine;

/// <summary>
/// Answer feedback of a quiz logic: runs for a while after a rating, then tells the logic that it is
/// done, so the logic moves on.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Logic/Feedback")]
public class Feedback : MonoBehaviour {
	/// <summary>
	/// Seconds a feedback runs before the logic is told.
	/// </summary>
	public float duration = 1.5f;

	protected Logic logic;
	protected bool active;
	protected float startTime;

	public virtual void SetLogic(Logic _logic) {
		logic = _logic;
	}

	public virtual void StartFeedback(QuizRating _rating) {
		startTime = Time.time;
		active = true;
	}

	public virtual void StopFeedback() {
		active = false;
	}

	/// <summary>
	/// A feedback keeps nothing between answers.
	/// </summary>
	public virtual void ResetFeedback() {
	}

	/// <summary>
	/// Readies the feedback for the next answer: a running one stops without telling the logic.
	/// </summary>
	public virtual void PrepareFeedback() {
		StopFeedback();
	}

	/// <summary>
	/// Ends a running feedback now; the logic is told while the feedback still counts as active.
	/// </summary>
	public virtual void EndFeedback() {
		if (active) {
			if (logic) logic.OnFeedbackDone();
			active = false;
		}
	}

	public virtual bool IsActive() {
		return active;
	}

	public virtual void Update() {
		if (active && Time.time - startTime >= duration) EndFeedback();
	}
}
