/// <summary>
/// What the pointer does with the drag-and-drop items: nothing, an item selected or deselected by a
/// click, an item dragged, or the button held and moved off the items.
/// </summary>
public enum LogicDragAndDropSelectionState {
	None,
	Select,
	Deselect,
	Drag,
	ButtonDown
}
