using System;
using UnityEngine;

/// <summary>
/// Settings of the drag-and-drop logic: the hit plane the items are dragged on, the bounds the items
/// are shared out over at the start, how near to its original place an item counts as placed
/// (world units, or pixels at the camera target's depth when itemCorrectPixelDistance is set), the
/// camera panning at the screen edges, and the attribute names of the data XML.
/// </summary>
[Serializable]
public class LogicDragAndDropSettings {
	public GameObject hitPlane;
	public DragAndDropBounds[] bounds = new DragAndDropBounds[0];
	public int itemCount = 5;
	public float itemCorrectDistance = 0.5f;
	public float itemCorrectPixelDistance;
	public bool itemCheckOnRelease = true;
	public float itemsPopupOnStartInterval;
	public float selectionTimeGap = 0.25f;
	public bool moveCamera = true;
	public float moveCameraBorderSize = 50f;
	public float moveCameraSpeed = 1f;
	public float moveCameraDamping = 5f;
	public LogicDragAndDropDebugSettings debug = new LogicDragAndDropDebugSettings();
	public LogicDragAndDropXMLSettings xml = new LogicDragAndDropXMLSettings();
}

/// <summary>
/// Debug drawing and logging of the drag-and-drop logic.
/// </summary>
[Serializable]
public class LogicDragAndDropDebugSettings {
	public float cursorScale = 0.1f;
	public bool log;
}

/// <summary>
/// Attribute names in the data XML: the question (on the group and on an item), the item's id (the
/// item object's name without the click postfix) and the item's shown name.
/// </summary>
[Serializable]
public class LogicDragAndDropXMLSettings {
	public string attributeQuestion = "kerdes";
	public string attributeItemId = "nolang_obj";
	public string attributeItemName = "nev";
}
