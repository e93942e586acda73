using System;
using UnityEngine;

/// <summary>
/// A pointer line from a label (its base) to a point of the scene (its target), shown and hidden
/// with the texts. An old component: the service warns when a scene still has one.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Text/Line")]
public class Line : MonoBehaviour {
	public LinePointStruct @base = new LinePointStruct();
	public LinePointStruct target = new LinePointStruct();
	public Color color = Color.white;
	public bool visible = true;
	public kCameraControl[] cameras = new kCameraControl[0];

	public virtual void SetVisible(bool _visible) {
		visible = _visible;
	}

	/// <summary>
	/// True when the line has no camera list or the camera is in it.
	/// </summary>
	public virtual bool BelongsTo(kCameraControl camera) {
		return cameras.Length == 0 || Array.IndexOf(cameras, camera) > -1;
	}
}
