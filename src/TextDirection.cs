/// <summary>
/// Writing direction of a language.
/// </summary>
public enum TextDirection {
	LeftToRight,
	RightToLeft
}
