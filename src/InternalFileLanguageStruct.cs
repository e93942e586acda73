using UnityEngine;
using System;

/// <summary>
/// The files of one language built into the player or a bundle: texts, the large flag and the
/// narration and music clips.
/// </summary>
[Serializable]
public class InternalFileLanguageStruct {

	public string id;
	public TextAsset dbinit;
	public TextAsset dataXML;
	public TextAsset service;
	public Texture2D largeFlag;
	public AudioClip[] audio;
	public AudioClip[] music;

	public InternalFileLanguageStruct() {
		id = string.Empty;
		audio = new AudioClip[0];
		music = new AudioClip[0];
	}

	/// <summary>
	/// Narration or sound clip by name (without extension); null if there is none.
	/// </summary>
	public virtual AudioClip GetAudio(string name) {
		return FindClip(audio, name);
	}

	/// <summary>
	/// Music clip by name (without extension); null if there is none.
	/// </summary>
	public virtual AudioClip GetMusic(string name) {
		return FindClip(music, name);
	}

	/// <summary>
	/// Takes over the files of another struct of the same language; its texts and flag replace
	/// these only where it has them, its clips are added.
	/// </summary>
	public virtual void Add(InternalFileLanguageStruct other) {
		if (other.dbinit) dbinit = other.dbinit;
		if (other.dataXML) dataXML = other.dataXML;
		if (other.service) service = other.service;
		if (other.largeFlag) largeFlag = other.largeFlag;
		audio = AddClips(audio, other.audio);
		music = AddClips(music, other.music);
	}

	public static AudioClip FindClip(AudioClip[] clips, string name) {
		for (int i = 0; i < clips.Length; i++) {
			if (clips[i] && kUtils.StringsEqual(clips[i].name, name, true)) return clips[i];
		}
		return null;
	}

	private static AudioClip[] AddClips(AudioClip[] a, AudioClip[] b) {
		AudioClip[] result = new AudioClip[a.Length + b.Length];
		a.CopyTo(result, 0);
		b.CopyTo(result, a.Length);
		return result;
	}
}
