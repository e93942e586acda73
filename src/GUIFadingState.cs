/// <summary>
/// Fading state of a GUI element.
/// </summary>
public enum GUIFadingState {
	None,
	FadingIn,
	FadingOut
}
