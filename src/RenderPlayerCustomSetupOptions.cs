/// <summary>
/// Optional build settings of a RenderPlayerSetupStruct.
/// </summary>
public enum RenderPlayerCustomSetupOptions {
	OnlyFlatSkinResources
}
