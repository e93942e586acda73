using System;
using UnityEngine;

/// <summary>
/// Switches the camera for the logics of a scene: the camera manager matches the named camera
/// (a fading or flying transition to it).
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Logic/Camera Link Manager")]
public class CameraLinkManager : MonoBehaviour {
	public virtual void SwitchCamera(string cameraName) {
		k.cameraManager.Match(cameraName);
	}
}
