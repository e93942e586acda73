using UnityEngine;
using System;

/// <summary>
/// The contrast applied by the cameras' last render pass (GetMaterial). contrast runs between
/// minimum and maximum, 1 leaving the image unchanged. Every change shows the contrast bar at the
/// new value; the bar is drawn in the left and right screen strips.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Camera/Contrast")]
public class kContrast : MonoBehaviour {

	public float contrast = 1f;
	public float minimum;
	public float maximum = 2f;
	/// <summary>
	/// Width of the side strips, in pixels.
	/// </summary>
	public float stripWidth = 40f;
	public string shaderName = "Hidden/Contrast";

	private Material material;
	private float lastContrast = float.NaN;
	private float lastMinimum;
	private float lastMaximum;

	public virtual void Awake() {
		material = new Material(Shader.Find(shaderName));
	}

	public virtual void Update() {
		if (contrast != lastContrast || minimum != lastMinimum || maximum != lastMaximum) {
			bool first = float.IsNaN(lastContrast);
			lastContrast = contrast;
			lastMinimum = minimum;
			lastMaximum = maximum;
			if (material) material.SetFloat("_Contrast", contrast);
			if (!first && k.contrastBar) {
				k.contrastBar.Show();
				k.contrastBar.SetValue(kUtils.NormalizeMinMax(contrast, minimum, maximum));
			}
		}
	}

	public virtual Material GetMaterial() {
		return material;
	}

	/// <summary>
	/// The left strip of the screen rectangle, in GUI coordinates.
	/// </summary>
	public virtual Rect GetLeftRect() {
		return new Rect(kScreen.rect.left, kScreen.rect.top, stripWidth, kScreen.rect.height);
	}
}
