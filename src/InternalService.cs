using UnityEngine;
using System;


/// <summary>
/// Stands in the scene for the host page: answers the service's request for the external
/// initialization (OnRequestForExternalInit) with ExternalInitialize and its own dbinit text (none
/// keeps the project's dbinit).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Main/Internal Service")]
public class InternalService : kAsset {

	public TextAsset dbinit;

	public InternalService () {
	}

	public virtual void OnRequestForExternalInit() {
		k.service.ExternalInitialize(dbinit ? dbinit.text : string.Empty);
	}

	public override void Main() {
	}
}
