/// <summary>
/// What the tool bar title shows: the project title, the current button's text, or both.
/// </summary>
public enum TitleShowElements {
	TitleOnly,
	ButtonOnly,
	TitleAndButton
}
