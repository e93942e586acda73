/// <summary>
/// Icon beside a window title.
/// </summary>
public enum WindowIconType {
	None,
	Quiz,
	OtherGame,
	TextGame,
	Eye,
	Custom
}
