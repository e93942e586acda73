using System;
using UnityEngine;

/// <summary>
/// The drag-and-drop objects of a scene: the visible meshes under meshParent and, in the same
/// order, the clickable objects under clickParent. CreateReferences gives every clickable object a
/// pivot (a parent named after it with pivotPostfix, e.g. "0A_p", which is what moves) and a
/// DragAndDropClick whose mesh is the mesh of the same index; objects that already have one keep
/// theirs.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Drag And Drop/Hierarchy")]
public class DragAndDropHierarchy : MonoBehaviour {
	public GameObject meshParent;
	public GameObject clickParent;
	/// <summary>
	/// Postfix of the clickable objects' names after the item's XML id.
	/// </summary>
	public string clickObjectPostfix = string.Empty;
	public string pivotPostfix = "_p";

	[HideInInspector]
	public GameObject[] meshObjects = new GameObject[0];
	[HideInInspector]
	public DragAndDropClick[] clickObjects = new DragAndDropClick[0];

	public virtual void Awake() {
		CreateReferences();
	}

	public virtual void CreateReferences() {
		EmptyReferences();
		if (!clickParent) return;

		GameObject[] clicks = new GameObject[0];
		foreach (Transform child in clickParent.transform) {
			// an existing pivot counts as its clickable object's place
			DragAndDropClick existing = (DragAndDropClick)child.GetComponentInChildren(typeof(DragAndDropClick));
			clicks = clicks.AddArrays(new GameObject[] { existing ? existing.gameObject : child.gameObject });
		}
		if (meshParent) {
			foreach (Transform child in meshParent.transform) meshObjects = meshObjects.AddArrays(new GameObject[] { child.gameObject });
		}

		for (int i = 0; i < clicks.Length; i++) {
			GameObject click = clicks[i];
			DragAndDropClick item = (DragAndDropClick)click.GetComponent(typeof(DragAndDropClick));
			if (!item) {
				GameObject pivot = new GameObject(click.name + pivotPostfix);
				pivot.transform.parent = clickParent.transform;
				pivot.transform.position = click.transform.position;
				pivot.transform.rotation = click.transform.rotation;
				click.transform.parent = pivot.transform;
				item = (DragAndDropClick)click.AddComponent(typeof(DragAndDropClick));
				if (i < meshObjects.Length) item.SetMeshObject(meshObjects[i]);
			}
			clickObjects = clickObjects.AddArrays(new DragAndDropClick[] { item });
		}
	}

	public virtual void EmptyReferences() {
		meshObjects = new GameObject[0];
		clickObjects = new DragAndDropClick[0];
	}
}
