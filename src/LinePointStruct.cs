using System;
using UnityEngine;

/// <summary>
/// One end of a Line: the object it is attached to and an offset from it.
/// </summary>
[Serializable]
public class LinePointStruct {
	public GameObject @object;
	public Vector3 offset = Vector3.zero;

	public virtual Vector3 GetPosition() {
		return @object ? @object.transform.position + offset : offset;
	}
}
