/// <summary>
/// Capabilities a camera control announces through AddFlag and HasFlag.
/// </summary>
public enum CameraFlag {
	Animated,
	ContinuousUpdate,
	SwitchOnly,
	JoystickNavigated,
	PositionZoomable,
	FieldOfViewZoomable,
	OrthographicZoomable
}
