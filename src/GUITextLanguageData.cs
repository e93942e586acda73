using System;

/// <summary>
/// A menu text in one language (id is the language id).
/// </summary>
[Serializable]
public class GUITextLanguageData {
	public string id = string.Empty;
	public GUITextData label = new GUITextData();

	public GUITextLanguageData(string id, GUITextData label) {
		this.id = id;
		this.label = label;
	}
}
