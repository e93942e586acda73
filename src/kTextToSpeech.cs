using System;
using UnityEngine;

/// <summary>
/// Reads texts aloud through the host page: while text-to-speech is on (its speaker object is
/// active) GetSpeechByType asks the page to speak the text in the current language.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/TextToSpeech")]
public class kTextToSpeech : kAsset {
	public static string SPEAKER_OBJECT = "Speaker";
	public string externalFunction = "OnRequestForSpeech";
	private AudioSource speaker;

	public virtual AudioSource GetSpeaker() {
		if (!speaker) {
			Transform child = transform.Find(SPEAKER_OBJECT);
			GameObject speakerObject = child ? child.gameObject : new GameObject(SPEAKER_OBJECT);
			speakerObject.transform.parent = transform;
			speaker = speakerObject.GetComponent<AudioSource>();
			if (!speaker) speaker = speakerObject.AddComponent<AudioSource>();
			speakerObject.SetActive(kGlobals.textToSpeech);
		}
		return speaker;
	}

	/// <summary>
	/// Speaks the text when text-to-speech is on; the type tells the page what the text is (Title,
	/// WindowTitle, WindowQuiz...). True when the request went out.
	/// </summary>
	public virtual bool GetSpeechByType(string text, string type) {
		if (!kGlobals.textToSpeech || kUtils.StringEmpty(text) || !GetSpeaker().gameObject.activeSelf) return false;
		Application.ExternalCall(externalFunction, text, type, kData.language != null ? kData.language.id : string.Empty);
		return true;
	}
}
