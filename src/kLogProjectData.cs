using UnityEngine;
using System;


/// <summary>
/// Project data log of the service (MAIN_LOG); no script calls it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Log/LogProjectData")]
public class kLogProjectData : kAsset {

	public kLogProjectData () {
	}

	public override void Main() {
	}
}
