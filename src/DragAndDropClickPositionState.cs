/// <summary>
/// Whether a drag-and-drop item stands at its original place (Correct) or not (Wrong).
/// </summary>
public enum DragAndDropClickPositionState {
	Wrong,
	Correct
}
