/// <summary>
/// The game of the alphabet scene that a drag-and-drop logic runs.
/// </summary>
public enum DragAndDropGameType {
	None
}
