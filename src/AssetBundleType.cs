/// <summary>
/// Kinds of bundle a container loads; AssetBundleTypeSubNames gives each its folder and file postfix.
/// </summary>
public enum AssetBundleType {
	CustomSetup,
	ProjectBundleMain,
	ProjectBundleNarr
}
