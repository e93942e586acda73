using UnityEngine;
using System;

/// <summary>
/// Project data built into the player or delivered inside a bundle: the service, dbinit, data and
/// config files, the language files and the clips that do not depend on a language.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Data/Internal Data")]
public class InternalData : MonoBehaviour {

	public TextAsset service;
	public TextAsset dbinit;
	public TextAsset dataXML;
	public TextAsset config;
	public AudioClip[] audio = new AudioClip[0];
	public AudioClip[] music = new AudioClip[0];
	public InternalFileLanguageStruct[] languages = new InternalFileLanguageStruct[0];

	public virtual AudioClip GetAudio(string name) {
		return InternalFileLanguageStruct.FindClip(audio, name);
	}

	public virtual AudioClip GetMusic(string name) {
		return InternalFileLanguageStruct.FindClip(music, name);
	}

	/// <summary>
	/// The files of a language by id (case-insensitive); null if this data has none for it.
	/// </summary>
	public virtual InternalFileLanguageStruct GetLanguageFiles(string langId) {
		for (int i = 0; i < languages.Length; i++) {
			if (kUtils.StringsEqual(languages[i].id, langId, true)) return languages[i];
		}
		return null;
	}
}
