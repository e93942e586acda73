/// <summary>
/// Slide state of the control bar; Changing slides it out and in again.
/// </summary>
public enum ControlBarState {
	None,
	Closed,
	Opening,
	Opened,
	Closing,
	Changing
}
