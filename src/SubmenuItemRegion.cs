/// <summary>
/// The part of a submenu item that was clicked.
/// </summary>
public enum SubmenuItemRegion {
	Icon,
	IconLeft,
	IconRight,
	Label
}
