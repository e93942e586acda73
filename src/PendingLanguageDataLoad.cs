using UnityEngine;
using System;

/// <summary>
/// Load state of one language: its stage and the download of each of its four files.
/// </summary>
[Serializable]
public class PendingLanguageDataLoad {

	public string name;
	public string langId;
	public PendingLanguageDataLoadStage stage;
	public PendingLanguageDataLoadFile dbinitData;
	public PendingLanguageDataLoadFile xmlData;
	public PendingLanguageDataLoadFile serviceData;
	public PendingLanguageDataLoadFile flagLargeData;

	public PendingLanguageDataLoad(string _langId) {
		langId = _langId;
		name = _langId;
		stage = PendingLanguageDataLoadStage.None;
		dbinitData = new PendingLanguageDataLoadFile();
		xmlData = new PendingLanguageDataLoadFile();
		serviceData = new PendingLanguageDataLoadFile();
		flagLargeData = new PendingLanguageDataLoadFile();
	}
}

/// <summary>
/// The download of one language file and its progress (0 to 1).
/// </summary>
[Serializable]
public class PendingLanguageDataLoadFile {

	[NonSerialized]
	public WWW www;
	public float progress;

	public PendingLanguageDataLoadFile() {
	}
}
