/// <summary>
/// Look of a control bar separator.
/// </summary>
public enum ControlSeparatorStyle {
	Line,
	Space
}
