using System;

/// <summary>
/// Timing of the fade that a camera transition runs: fade out, hold, fade in (seconds).
/// </summary>
[Serializable]
public class TransitionFadeSettings {
	public float fadeOutTime = 0.5f;
	public float holdTime;
	public float fadeInTime = 0.5f;
}
