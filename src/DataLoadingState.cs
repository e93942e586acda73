/// <summary>
/// The data file that kDataSource is loading at the moment.
/// </summary>
public enum DataLoadingState {
	None,
	Service,
	Config,
	Dbinit,
	DataXML,
	Error
}
