/// <summary>
/// How kCameraManager moved from one camera to another: a cut or fade (Switch) or a flight (Match).
/// </summary>
public enum CameraChangeMethod {
	Switch,
	Match
}
