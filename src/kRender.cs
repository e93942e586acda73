using UnityEngine;
using System;


/// <summary>
/// Deprecated render settings of older scenes (MAIN_DEPRECATED); no script calls it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Deprecated/Render")]
public class kRender : kAsset {

	public kRender () {
	}

	public override void Main() {
	}
}
