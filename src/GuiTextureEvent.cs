/// <summary>
/// Mouse events a GUITexture button reports through OnGuiTextureEvent.
/// </summary>
public enum GuiTextureEvent {
	OnMouseUpAsButton
}
