/// <summary>
/// The part of a popup menu item that was clicked.
/// </summary>
public enum PopupMenuItemRegion {
	Icon,
	Label,
	SubmenuIcon
}
