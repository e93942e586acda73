using UnityEngine;
using System;


/// <summary>
/// Scene list of the service; no script calls it.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Scenes")]
public class kScenes : kAsset {

	public kScenes () {
	}

	public override void Main() {
	}
}
