using UnityEngine;
using System;


/// <summary>
/// Platform questions and the platform-dependent parts of the service start-up.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Platform")]
public class kPlatform : kAsset {

	public kPlatform () {
	}

	public static bool IsEditor() {
		return Application.isEditor;
	}

	/// <summary>
	/// True in the web players, where the host page starts the service (ExternalInitialize).
	/// </summary>
	public static bool IsWebPlatform() {
		return (Application.platform == RuntimePlatform.WindowsWebPlayer) ||
			(Application.platform == RuntimePlatform.OSXWebPlayer) ||
			(Application.platform == RuntimePlatform.WebGLPlayer);
	}

	public static bool IsMobilePlatform() {
		return (Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android);
	}

	/// <summary>
	/// Before the data loads: a mobile device must not dim and sleep while the scene is watched.
	/// </summary>
	public virtual void PreSetupPlatforms() {
		if (IsMobilePlatform()) Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// After the start-up: a player that cannot quit by itself (the web players and iOS) hides the
	/// tool bar's exit icon.
	/// </summary>
	public virtual void PostSetupPlatforms() {
		if (IsWebPlatform() || (Application.platform == RuntimePlatform.IPhonePlayer)) k.toolBar.SetExitIconVisible(false);
	}

	public override void Main() {
	}
}
