/// <summary>
/// How a narration phase is fitted to the narration length.
/// </summary>
public enum NarrationPhaseManagerPhaseType {
	Stretch,
	Begin,
	End
}
