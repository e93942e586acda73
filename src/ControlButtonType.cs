/// <summary>
/// Kind of a control bar button: a text button, an image, or a separator.
/// </summary>
public enum ControlButtonType {
	Button,
	Image,
	Separator
}
