/// <summary>
/// Frame of an image button: None and Normal draw it bare, Separated like a text button.
/// </summary>
public enum ControlButtonImageStyle {
	None,
	Normal,
	Separated
}
