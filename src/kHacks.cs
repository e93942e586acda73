using UnityEngine;
using System;


/// <summary>
/// Place of the scene's workarounds; no script calls it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Hacks")]
public class kHacks : kAsset {

	public kHacks () {
	}

	public override void Main() {
	}
}
