/// <summary>
/// Orientation during a camera flight: LookAtTarget keeps the camera aimed at a point moving from the old target to the new one.
/// </summary>
public enum FlyingMethod {
	LookAtTarget
}
