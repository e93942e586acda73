/// <summary>
/// Colour style of a page.
/// </summary>
public enum PageStyle {
	Light,
	Dark
}
