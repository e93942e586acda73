using UnityEngine;
using System;


/// <summary>
/// User log of the service (MAIN_LOG); no script calls it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Log/LogUsers")]
public class kLogUsers : kAsset {

	public kLogUsers () {
	}

	public override void Main() {
	}
}
