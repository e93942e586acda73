using UnityEngine;
using System;


/// <summary>
/// Deprecated sound list of older scenes (MAIN_DEPRECATED); no script calls it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Deprecated/Sounds")]
public class kSounds : kAsset {

	public kSounds () {
	}

	public override void Main() {
	}
}
