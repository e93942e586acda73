using UnityEngine;
using System;

/// <summary>
/// A fade between two cameras, run by kCameraManager: alpha is how much of the screen is covered
/// by the fade (the colour, the texture or the frozen view of the old camera).
/// </summary>
[Serializable]
public class FadingStruct {

	public kCameraControl fromCamera;
	public kCameraControl toCamera;
	/// <summary>
	/// The camera faded in; it is the camera switched to.
	/// </summary>
	public kCameraControl targetCamera;
	public FadingMethod method;
	/// <summary>
	/// Alpha change per second: 1 fades out in one second and in again in another.
	/// </summary>
	public float speed;
	public Color color;
	public Texture2D texture;
	public float alpha;
	/// <summary>
	/// True while the cover grows (before the cameras are swapped), false while it fades away.
	/// </summary>
	public bool fadingOut;
	/// <summary>
	/// The last view of the old camera for the CameraView method.
	/// </summary>
	public RenderTexture viewTexture;

	public FadingStruct () {
		this.method = FadingMethod.None;
		this.speed = 1;
		this.color = Color.black;
	}
}
