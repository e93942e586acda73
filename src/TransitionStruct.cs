using System;

/// <summary>
/// A camera transition in progress, as the camera manager keeps it: its cameras, kind, fade and
/// flight, timings, and its progress from 0 to 1 (smoothTime).
/// </summary>
[Serializable]
public class TransitionStruct {
	public kCameraControl fromCamera;
	public kCameraControl toCamera;
	public TransitionType type;
	public FadingStruct fader;
	public FlyingStruct flyingStruct;
	public TransitionFadeSettings timings;
	public float smoothTime;
}
