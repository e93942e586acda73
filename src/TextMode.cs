/// <summary>
/// The text display modes: all texts, the extra exercise modes with the texts hidden or shown, and the text game.
/// </summary>
public enum TextMode {
	Common,
	ExtraHidden,
	ExtraVisible,
	Game
}
