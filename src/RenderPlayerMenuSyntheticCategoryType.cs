/// <summary>
/// The thematic categories of the 3D menu; RenderPlayerMenuSyntheticCategoryData.GetType maps the keywords to them.
/// </summary>
public enum RenderPlayerMenuSyntheticCategoryType {
	None,
	Menu,
	Art,
	PrehistoricHistory,
	AntiqueHistory,
	MiddleAgeHistory,
	ModernHistory,
	ContemporaryHistory,
	Technology,
	Transport,
	Economy,
	Geography,
	Nature,
	Flora,
	Fauna,
	OrganicChemistry,
	InorganicChemistry,
	GeneralChemistry,
	Physics,
	Mathematics,
	Music
}
