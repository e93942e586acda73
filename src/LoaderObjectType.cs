/// <summary>
/// Skin of the loading screen prefab (RenderPlayerLoadingProgressFlat / ...Default).
/// </summary>
public enum LoaderObjectType {
	Default,
	Flat
}
