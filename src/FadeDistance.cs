using System;

/// <summary>
/// Distance fading of a 2D label: with fade on, the label is fully visible up to near and gone
/// beyond far (camera distance in world units).
/// </summary>
[Serializable]
public class FadeDistance {
	public bool fade;
	public float near = 10f;
	public float far = 20f;
}
