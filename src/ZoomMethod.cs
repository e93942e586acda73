/// <summary>
/// What the orbit camera changes when it zooms.
/// </summary>
public enum ZoomMethod {
	Position,
	FieldOfView,
	Orthographic
}
