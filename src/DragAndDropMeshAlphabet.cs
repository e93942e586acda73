/*
 * Component holding serialized references to a click object, a parent and its original and random
 * parent transforms, with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class DragAndDropMeshAlphabet : MonoBehaviour{	public DragAndDropClick clickObject;
	
	public Transform parentObj;
	
	public Transform[] parentOriginalTransform;
	public Transform parentRandomTransform;
	public DragAndDropMeshAlphabet()
	{
	}
}
