/// <summary>
/// Kind of an HTML text block.
/// </summary>
public enum HTMLTextType {
	Paragraph
}
