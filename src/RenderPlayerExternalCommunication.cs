using UnityEngine;
using System;

/// <summary>
/// The launcher's side of the host (the web page or the book app): JSON messages go out through
/// Application.ExternalCall(messageFunction, json) while enabled; it notes whether the host opened a
/// project (the host's RunAsValdatroApp message reaches this component beside RenderPlayer). The
/// bundle state RenderPlayer hands it is not passed on.
/// </summary>
[Serializable]
public class RenderPlayerExternalCommunication : MonoBehaviour {
	public string messageFunction = "OnSendJsonMsgToMozaBook";

	private bool externalOpening;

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
	}

	public virtual void SetBundleIsLoading(bool bundleIsLoading) {
	}

	public virtual void SetDevelopmentBundleBaseUrl(string url) {
	}
}
