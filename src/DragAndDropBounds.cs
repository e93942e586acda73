using System;
using UnityEngine;

/// <summary>
/// A box (this transform's position and scale) the drag-and-drop items are shared out over at the
/// start of a round: AddItems gives it items, RotateItems turns them randomly about the vertical
/// axis, ArrangeItems puts them at random places inside the box.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Drag And Drop/Bounds")]
public class DragAndDropBounds : MonoBehaviour {
	protected DragAndDropClick[] items = new DragAndDropClick[0];

	public virtual void AddItems(DragAndDropClick[] newItems) {
		items = items.AddArrays(newItems);
	}

	public virtual void ClearItems() {
		items = new DragAndDropClick[0];
	}

	public virtual void RotateItems() {
		for (int i = 0; i < items.Length; i++) items[i].transform.parent.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0) * items[i].transform.parent.rotation;
	}

	/// <summary>
	/// Places each item at a random point of the box; the box's items are then handed out again
	/// at the next round.
	/// </summary>
	public virtual void ArrangeItems() {
		Vector3 half = transform.localScale * 0.5f;
		for (int i = 0; i < items.Length; i++) {
			Vector3 position = transform.position + new Vector3(UnityEngine.Random.Range(-half.x, half.x), UnityEngine.Random.Range(-half.y, half.y), UnityEngine.Random.Range(-half.z, half.z));
			items[i].transform.parent.position = position;
			items[i].Move(position);
		}
		ClearItems();
	}
}
