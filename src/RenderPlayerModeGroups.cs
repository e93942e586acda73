/// <summary>
/// Groups of RenderPlayerMode values; RenderPlayerModeGroup holds the table.
/// </summary>
public enum RenderPlayerModeGroups {
	Unset,
	All,
	Android,
	Ios,
	Windows,
	Linux,
	Mac,
	Development,
	ValdatroWeb,
	ValdatroBook
}
