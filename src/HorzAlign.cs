/// <summary>
/// Horizontal alignment of the inspector-only windows.
/// </summary>
public enum HorzAlign {
	Left,
	Center,
	Right
}
