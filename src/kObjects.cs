using UnityEngine;
using System;


/// <summary>
/// Deprecated object list of older scenes (MAIN_DEPRECATED); no script calls it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Deprecated/Objects")]
public class kObjects : kAsset {

	public kObjects () {
	}

	public override void Main() {
	}
}
