using UnityEngine;
using System;


/// <summary>
/// The scene's drag-and-drop objects: the drag-drop tool button is offered only when the scene has
/// some, and only on the cameras listed (every camera when none is listed).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Drag Drop")]
public class kDragDrop : kAsset {

	public GameObject[] objects = new GameObject[0];
	public kCameraControl[] cameras = new kCameraControl[0];

	public kDragDrop () {
	}

	public virtual bool Exists() {
		return objects.Length > 0;
	}

	/// <summary>
	/// Answers with the event OnDragDropAvailableOnCamera([available]).
	/// </summary>
	public virtual void GetDragDropAvailableOnCamera(kCameraControl camera) {
		bool available = (cameras.Length == 0) || (Array.IndexOf(cameras, camera) > -1);
		k.events.DoDragDropAvailableOnCamera(available);
	}

	public virtual void SetDragDropEnabled(bool dragDropEnabled) {
		foreach (GameObject o in objects) {
			if (o) o.SetActive(dragDropEnabled);
		}
	}

	public virtual void SetIconVisible(bool visible) {
		k.toolButtons.SetVisible(kConstants.TB_ID_DRAGDROP, visible);
	}

	public override void Main() {
	}
}
