/// <summary>
/// The build the launcher runs as: development, the web app or the book app, per platform.
/// </summary>
public enum RenderPlayerMode {
	Unset,
	Development_Android,
	Development_Ios,
	Development_Windows,
	Development_Mac,
	ValdatroWeb_Android,
	ValdatroWeb_Ios,
	ValdatroWeb_Windows,
	ValdatroWeb_Mac,
	ValdatroWeb_Linux,
	ValdatroBook_Android,
	ValdatroBook_Ios,
	ValdatroBook_Windows
}
