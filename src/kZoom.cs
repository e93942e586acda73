using System;
using UnityEngine;

/// <summary>
/// Zoom settings of the camera: the share of the screen height the zoom bar may take.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Camera/Zoom")]
public class kZoom : kAsset {
	public float rectRelativeHeight = 0.5f;
}
