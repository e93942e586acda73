/// <summary>
/// Vertical alignment of the inspector-only windows.
/// </summary>
public enum VertAlign {
	Top,
	Center,
	Bottom
}
