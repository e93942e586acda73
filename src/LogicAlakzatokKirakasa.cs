using System;
using UnityEngine;

/// <summary>
/// Logic of the shape-arranging game. A click on the floor (FloorHandlerAlakzatokKirakasa) lets go
/// of the selected shape.
/// </summary>
[Serializable]
public class LogicAlakzatokKirakasa : Logic {
	[HideInInspector]
	public GameObject selectedShape;
	[HideInInspector]
	public GameObject lastClickedFloor;

	public virtual void FloorClick(GameObject floor) {
		lastClickedFloor = floor;
		selectedShape = null;
		Debug.Log("FloorClick " + floor.name);
	}
}
