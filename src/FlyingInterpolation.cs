/// <summary>
/// Interpolation of a camera flight.
/// </summary>
public enum FlyingInterpolation {
	Linear
}
