/// <summary>
/// The text mode a label is left out of: none, the common mode, the extra (exercise) modes or the
/// text game.
/// </summary>
public enum TextModeExclusion {
	None,
	Common,
	Extra,
	Game
}
