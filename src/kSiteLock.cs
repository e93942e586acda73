using UnityEngine;
using System;


/// <summary>
/// Site lock of the service (added by kService when missing). Nothing calls it: it has no members.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/SiteLock")]
public class kSiteLock : kAsset {

	public kSiteLock () {
	}

	public override void Main() {
	}
}
