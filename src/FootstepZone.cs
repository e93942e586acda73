using System;
using UnityEngine;

/// <summary>
/// A footstep zone: its colliders (FootstepCollider children) take its material and are named
/// after it ("collider_" + zoneName).
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Footsteps/Footstep Zone")]
public class FootstepZone : MonoBehaviour {
	public string zoneName = string.Empty;
	public Material zoneMaterial;
}
