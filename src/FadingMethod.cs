/// <summary>
/// How a camera switch is faded: not at all, through a solid colour, through a texture, or by cross-fading the two camera views.
/// </summary>
public enum FadingMethod {
	None,
	SolidColor,
	Texture,
	CameraView
}
