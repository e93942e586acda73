/// <summary>
/// Title placement in a window header: beside the icon at the side, or centred.
/// </summary>
public enum WindowTitleAlign {
	Side,
	Center
}
