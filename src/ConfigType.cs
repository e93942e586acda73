/// <summary>
/// The kinds of project config that ConfigStruct accepts.
/// </summary>
public enum ConfigType {
	NarrationPhaseManager
}
