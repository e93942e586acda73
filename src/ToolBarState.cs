/// <summary>
/// Slide state of the tool bar; Changing slides it out and in again.
/// </summary>
public enum ToolBarState {
	None,
	Closed,
	Opening,
	Opened,
	Closing,
	Changing
}
