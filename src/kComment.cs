/*
 * Holds an editable text note on an object and marks its position with a comment icon.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Misc/Comment")]
public class kComment : kAsset
{
	// Define serialized variables

	public string text = "Type your comment here...";
	
	public virtual void OnDrawGizmos()
	{
		// The icon is drawn in the Scene view at the object's position.
		Gizmos.DrawIcon(transform.position, "Gizmo Comment");
	} // OnDrawGizmos

	public override void Main() {}
} // kComment
