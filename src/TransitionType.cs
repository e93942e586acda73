/// <summary>
/// How the camera manager moves from one camera to another in a transition.
/// </summary>
public enum TransitionType {
	Switch,
	FadingMatch
}
