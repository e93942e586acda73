/// <summary>
/// The part of a 2D text that was clicked.
/// </summary>
public enum TextRegion {
	Text
}
