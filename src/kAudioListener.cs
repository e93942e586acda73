using UnityEngine;
using System;


/// <summary>
/// The scene's one audio listener, which follows the current camera, and the volume of the
/// service: the user's volume (the original volume, kept while muted) times the master volume
/// (faded by the loader), or 0 while muted.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Audio Listener")]
public class kAudioListener : kAsset {

	public string listenerName = "AUDIO_LISTENER";

	private AudioListener listener;
	private float originalVolume = 1f;
	private float masterVolume = 1f;
	private bool muted;

	public kAudioListener () {
	}

	public virtual void Create() {
		if (!listener) {
			GameObject listenerObject = new GameObject(listenerName);
			listenerObject.transform.parent = transform;
			listener = (AudioListener)listenerObject.AddComponent(typeof(AudioListener));
		}
	}

	public virtual void LateUpdate() {
		if (listener && k.cameraManager) {
			kCameraControl camera = k.cameraManager.GetCurrentCamera();
			if (camera) {
				listener.transform.position = camera.transform.position;
				listener.transform.rotation = camera.transform.rotation;
			}
		}
	}

	public virtual AudioListener GetListener() {
		return listener;
	}

	/// <summary>
	/// Sets the user's volume (0..1); a new volume ends a mute.
	/// </summary>
	public virtual void SetVolume(float volume) {
		originalVolume = volume;
		muted = false;
		Apply();
	}

	public virtual float GetOriginalVolume() {
		return originalVolume;
	}

	/// <summary>
	/// Mutes, and tells kControl (a Value sender) so the volume icons, sliders and dbinit show it.
	/// </summary>
	public virtual void Mute() {
		muted = true;
		Apply();
		k.control.SetMute(true, SenderType.Value);
	}

	public virtual void Unmute() {
		muted = false;
		Apply();
		k.control.SetMute(false, SenderType.Value);
	}

	public virtual void SetMasterVolume(float volume) {
		masterVolume = volume;
		Apply();
	}

	public virtual float GetMasterVolume() {
		return masterVolume;
	}

	/// <summary>
	/// Switches the scene's music (the ExternalAudio objects of type Music) on or off: false mutes it.
	/// </summary>
	public virtual void MuteMusic(bool music) {
		foreach (ExternalAudio externalAudio in FindObjectsOfType(typeof(ExternalAudio))) {
			if (externalAudio.type == ExternalAudioType.Music && externalAudio.GetAudioSource()) externalAudio.GetAudioSource().mute = !music;
		}
	}

	/// <summary>
	/// True if the narration config lists the language.
	/// </summary>
	public virtual bool HasNarration(string languageId) {
		if (k.configData.config.narrationPhaseManager == null) return false;
		foreach (NarrationPhaseManagerConfigNarrationStruct narration in k.configData.config.narrationPhaseManager.narrations) {
			foreach (NarrationPhaseManagerConfigLanguageStruct language in narration.languages) {
				if (kUtils.StringsEqual(language.id, languageId, true)) return true;
			}
		}
		return false;
	}

	private void Apply() {
		AudioListener.volume = muted ? 0f : originalVolume * masterVolume;
	}

	public override void Main() {
	}
}
