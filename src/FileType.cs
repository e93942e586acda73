/// <summary>
/// The kind of content an external file holds.
/// </summary>
public enum FileType {
	None,
	Raw,
	Text,
	Texture,
	Audio
}
