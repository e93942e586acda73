/// <summary>
/// Kinds of screen element that kInput.IsMouseFree/IsTouchFree also treat as occupied, besides the GUI bars, pages and windows.
/// </summary>
public enum FreeExclude {
	GUIElement,
	Text2D,
	Text3D
}
