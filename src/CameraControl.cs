using UnityEngine;
using System;

/// <summary>
/// Camera control of the old assets; replaced by kCameraControl. kService warns when a scene still has one.
/// </summary>
[Serializable]
public class CameraControl : MonoBehaviour {
}
