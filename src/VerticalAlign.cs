/// <summary>
/// Vertical alignment of a GUI element on the screen; None keeps its position.
/// </summary>
public enum VerticalAlign {
	None,
	Top,
	Center,
	Bottom
}
