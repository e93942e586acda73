using System;

/// <summary>
/// A slot of the logic's random question order: the XML child index it points to, whether it was
/// answered right (passed) or wrong (failed) this round, and how many answers ago it passed (age).
/// The name shows the state in the inspector.
/// </summary>
[Serializable]
public class LogicQuestionData {
	public int index;
	public bool passed;
	public bool failed;
	public int age;
	public string name = string.Empty;

	public LogicQuestionData(int _index) {
		index = _index;
		UpdateName();
	}

	/// <summary>
	/// "#3 passed age 2", "#5 failed", "#0".
	/// </summary>
	public virtual void UpdateName() {
		name = "#" + index;
		if (passed) name += " passed age " + age;
		if (failed) name += " failed";
	}

	/// <summary>
	/// Makes a passed question askable again.
	/// </summary>
	public virtual void Renew() {
		passed = false;
		failed = false;
		age = 0;
		UpdateName();
	}
}
