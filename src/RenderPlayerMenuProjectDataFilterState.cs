/// <summary>
/// Search result of a menu project: None when no search filters, else Permitted or Denied.
/// </summary>
public enum RenderPlayerMenuProjectDataFilterState {
	None,
	Permitted,
	Denied
}
