/// <summary>
/// Window layout: header only, header and footer, or the quiz layout.
/// </summary>
public enum WindowType {
	Header,
	HeaderAndFooter,
	Quiz
}
