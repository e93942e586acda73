using System;
using UnityEngine;

/// <summary>
/// A view of FadeObjects: its name, its object groups (each faded to its colour or alpha), the
/// camera culling mask it uses, and the animation played when it is switched to. itemsToShow,
/// itemsToHide and itemsAlpha are worked out at each switch.
/// </summary>
[Serializable]
public class FadeViewData {
	public string name = string.Empty;
	public FadeViewObjectData[] objects = new FadeViewObjectData[0];
	public int cameraLayerMask = -1;
	public FadeViewChangeAnimData changeAnim = new FadeViewChangeAnimData();

	[HideInInspector]
	public GameObject[] itemsToShow = new GameObject[0];
	[HideInInspector]
	public GameObject[] itemsToHide = new GameObject[0];
	[HideInInspector]
	public float[] itemsAlpha = new float[0];
}
