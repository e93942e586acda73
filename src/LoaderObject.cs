using UnityEngine;
using System;

/// <summary>
/// Sits on the loading screen prefab: the object the loader camera looks at and that camera.
/// </summary>
[Serializable]
public class LoaderObject : MonoBehaviour {
	public GameObject @object;
	public kCameraControl cameraControl;
}
