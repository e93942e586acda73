/// <summary>
/// Download state of a menu project's image.
/// </summary>
public enum RenderPlayerMenuProjectDataImageState {
	None,
	Downloading,
	Done,
	Error
}
