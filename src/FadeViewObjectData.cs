using System;
using UnityEngine;

/// <summary>
/// A group of a view's items faded to one colour: with setRGB the whole colour, else only its
/// alpha (alpha 0 hides the items). originalColors holds the items' colours when the fade starts;
/// name is built for the inspector.
/// </summary>
[Serializable]
public class FadeViewObjectData {
	public string name = string.Empty;
	public GameObject[] items = new GameObject[0];
	public Color color = Color.white;
	public bool setRGB;

	[HideInInspector]
	public Color[] originalColors = new Color[0];
}
