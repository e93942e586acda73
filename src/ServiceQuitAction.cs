/// <summary>
/// What kService.ApplicationQuitRequest does with a quit request.
/// </summary>
public enum ServiceQuitAction {
	QuitImmediatelly,
	QuitDialoge,
	QuitDialogeAndEvent,
	ExternalApplicationQuitEvent
}
