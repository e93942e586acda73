/// <summary>
/// Kind of a tool button.
/// </summary>
public enum ToolButtonType {
	None,
	Button,
	Slider
}
