/// <summary>
/// Start-up state of kService, in the order it is passed. kService drives its init list only while
/// the state is below Done, so an Error stops it.
/// </summary>
public enum InitState {
	None,
	Start,
	PreSetup,
	Data,
	Texts,
	PostSetup,
	Done,
	Error
}
