/// <summary>
/// Where the project data comes from: files by URL, assets inside the build or a bundle (one mode
/// under two names: a bundle delivers its data as InternalData), or no data at all.
/// </summary>
public enum DataAccessMode {
	External,
	Internal,
	Bundle = Internal,
	NoData
}
