using UnityEngine;
using System;


/// <summary>
/// Collects every log line of the scene (through the application's log callback) and raises
/// OnLogChanged([message, stackTrace, type]) for each.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Log/Log")]
public class kLog : kAsset {

	private string logString = string.Empty;
	private string logStringWithStackTrace = string.Empty;
	private bool raising;

	public kLog () {
	}

	public virtual void RegisterLogCallback() {
		Application.RegisterLogCallback(HandleLog);
	}

	public virtual void HandleLog(string message, string stackTrace, LogType type) {
		logString += message + "\n";
		logStringWithStackTrace += message + "\n";
		if (!string.IsNullOrEmpty(stackTrace)) logStringWithStackTrace += stackTrace + "\n";
		// A line logged while the event is being handled is collected but raises no new event.
		if (raising) return;
		raising = true;
		try {
			k.events.DoLogChanged(message, stackTrace, type);
		} finally {
			raising = false;
		}
	}

	/// <summary>
	/// Every line collected since the last Clear, one a line.
	/// </summary>
	public virtual string GetString(bool withStackTrace) {
		return withStackTrace ? logStringWithStackTrace : logString;
	}

	public virtual void Clear() {
		logString = string.Empty;
		logStringWithStackTrace = string.Empty;
	}

	public override void Main() {
	}
}
