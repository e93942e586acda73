/// <summary>
/// What PlatformDependentBehaviour does to its targets on a listed platform.
/// </summary>
public enum PlatformDependentBehaviourEffect {
	enable,
	disable,
	destroy
}
