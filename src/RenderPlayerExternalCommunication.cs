using UnityEngine;
using System;

/// <summary>
/// The launcher's side of the host (the web page or the book app): JSON messages go out through
/// Application.ExternalCall(messageFunction, json) while enabled; it notes whether the host opened a
/// project (the host's RunAsValdatroApp message reaches this component beside RenderPlayer) and
/// keeps the launcher's state the host may ask about.
/// </summary>
[Serializable]
public class RenderPlayerExternalCommunication : MonoBehaviour {
	public string messageFunction = "OnSendJsonMsgToMozaBook";

	private bool externalOpening;
	private bool bundleRun;
	private bool bundleIsLoading;
	private string developmentBundleBaseUrl = string.Empty;

	/// <summary>
	/// params[0] is the JSON text, for example {"OnUnityExit":{}}.
	/// </summary>
	public virtual void OnSendJsonMsgToValdatroBook(object[] @params) {
		if (enabled)
			Application.ExternalCall(messageFunction, (string)@params[0]);
	}

	public virtual void RunAsValdatroApp(string json) {
		externalOpening = true;
	}

	public virtual bool WasExternalOpening() {
		return externalOpening;
	}

	public virtual void SetBundleRun(bool bundleRun) {
		this.bundleRun = bundleRun;
	}

	public virtual void SetBundleIsLoading(bool bundleIsLoading) {
		this.bundleIsLoading = bundleIsLoading;
	}

	public virtual void SetDevelopmentBundleBaseUrl(string url) {
		developmentBundleBaseUrl = url;
	}
}
