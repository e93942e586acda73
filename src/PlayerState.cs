/// <summary>
/// State of a player bar.
/// </summary>
public enum PlayerState {
	Downloading,
	Paused,
	Playing
}
