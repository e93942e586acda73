using UnityEngine;
using System;

/// <summary>
/// The contrast applied by the cameras' last render pass (GetMaterial). contrast runs between
/// minimum and maximum, 1 leaving the image unchanged. While the contrast group is visible, a
/// vertical Fire1 drag that starts in the left or right screen strip changes it; every change
/// shows the contrast bar at the new value.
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
	private bool dragging;
	private float lastMouseY;

	public virtual void Awake() {
		material = new Material(Shader.Find(shaderName));
	}

	public virtual void Update() {
		if (kGlobals.contrastVisible) {
			Vector2 position = kUtils.ReverseY(Input.mousePosition);
			if (Input.GetButtonDown("Fire1") && (GetLeftRect().Contains(position) || GetRightRect().Contains(position))) dragging = true;
			if (!Input.GetButton("Fire1")) dragging = false;
			float deltaY = Input.mousePosition.y - lastMouseY;
			if (dragging && deltaY != 0) {
				// Dragging the full strip height covers the whole range; up raises the contrast.
				contrast = Mathf.Clamp(contrast + deltaY / GetLeftRect().height * (maximum - minimum), minimum, maximum);
				k.control.SetContrast(contrast, minimum, maximum, SenderType.Value);
			}
		} else {
			dragging = false;
		}
		lastMouseY = Input.mousePosition.y;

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

	public virtual Rect GetRightRect() {
		return new Rect(kScreen.rect.right - stripWidth, kScreen.rect.top, stripWidth, kScreen.rect.height);
	}
}
