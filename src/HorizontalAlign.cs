/// <summary>
/// Horizontal alignment of a GUI element on the screen; None keeps its position.
/// </summary>
public enum HorizontalAlign {
	None,
	Left,
	Center,
	Right
}
