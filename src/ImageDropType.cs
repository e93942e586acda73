/// <summary>
/// What kImageDrop captures: a plain screenshot or one of the exercise kinds.
/// </summary>
public enum ImageDropType {
	Screenshot,
	Text,
	Hint,
	Quiz,
	Info
}
