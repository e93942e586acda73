/// <summary>
/// Where the project data comes from: files by URL, assets inside the build, bundles, or no data at all.
/// </summary>
public enum DataAccessMode {
	External,
	Internal,
	Bundle,
	NoData
}
