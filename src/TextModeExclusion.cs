/// <summary>
/// The text mode a label is left out of (None: shown in every mode).
/// </summary>
public enum TextModeExclusion {
	None
}
