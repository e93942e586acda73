using UnityEngine;
using System;


/// <summary>
/// Version information of the project scene, kept on the service root (the service's own version is kService.GetVersionInfo).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Main/VersionInfo")]
public class kVersionInfo : kAsset {

	public kVersionInfo () {
	}

	public override void Main() {
	}
}
