using UnityEngine;
using System;


/// <summary>
/// Holds the objects that scripts make at run time (such as a camera's temporary target), grouped
/// by their owner, under one container.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Objects/Temporary")]
public class kTemporary : kAsset {

	public string containerName = "TEMPORARY";

	private GameObject container;

	public kTemporary () {
	}

	public virtual void Create() {
		if (!container) {
			container = new GameObject(containerName);
			container.transform.parent = transform;
		}
	}

	/// <summary>
	/// Puts the object under the group of its owner (the owner's name), keeping its world position.
	/// </summary>
	public virtual void Attach(GameObject temporaryObject, object owner) {
		Create();
		string groupName = owner.ToString();
		Transform group = container.transform.Find(groupName);
		if (!group) {
			group = new GameObject(groupName).transform;
			group.parent = container.transform;
		}
		temporaryObject.transform.parent = group;
	}

	public override void Main() {
	}
}
