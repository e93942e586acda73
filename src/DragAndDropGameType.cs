/// <summary>
/// The games of the alphabet scene: the word puzzle (task), the first letters and the letter search.
/// </summary>
public enum DragAndDropGameType {
	None,
	PuzzleFeladat,
	KezdoBetuk,
	BetuKereso
}
