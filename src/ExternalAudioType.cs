/// <summary>
/// Narration or sound (audio folder) versus music (music folder).
/// </summary>
public enum ExternalAudioType {
	Audio,
	Music
}
