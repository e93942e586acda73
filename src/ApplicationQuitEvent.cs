/// <summary>
/// What raised a quit request.
/// </summary>
public enum ApplicationQuitEvent {
	EscapeKeyCode,
	ToolBarExitButton,
	QuitDialogWindowYes
}
