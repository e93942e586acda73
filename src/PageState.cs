/// <summary>
/// Slide state of a page.
/// </summary>
public enum PageState {
	None,
	Closed,
	Opening,
	Opened,
	Closing
}
