/// <summary>
/// Direction of a camera's automatic rotation.
/// </summary>
public enum RotationDirection {
	Clockwise,
	AntiClockwise
}
