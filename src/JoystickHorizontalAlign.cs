/// <summary>
/// Horizontal placement of the virtual joystick.
/// </summary>
public enum JoystickHorizontalAlign {
	Left,
	Center,
	Right
}
