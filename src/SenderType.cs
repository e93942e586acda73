/// <summary>
/// Who asks kControl to change a setting. Any sender but Value changes the runtime state; Value and
/// Anything refresh the menus and settings and write the value back to dbinit.
/// </summary>
public enum SenderType {
	Anything,
	Value,
	ToolButton,
	PopupMenuItem,
	SubmenuItem,
	Setting
}
