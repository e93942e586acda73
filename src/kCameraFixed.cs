using UnityEngine;

/**
 * Represents a fixed camera.
 */
[AddComponentMenu("Teltatix Assets NG/Cameras/CameraFixed")]
[System.Serializable]
public class kCameraFixed : kCameraControl {
	/**
	 * @property looksAtTargetInPlayMode
	 * If the camera will look at target while in play mode.
	 */
	public bool looksAtTargetInPlayMode = true;

	/**
	 * @hideinherited
	 */
	public override void Awake() {
		// Aims before base setup runs, so the starting rotation already faces the target.
		LookAtTarget();
		base.Awake();
	}

	/**
	 * @hideinherited
	 */
	public override void Start() {
		base.Start();
	}

	/**
	 * @hideinherited
	 */
	public override void ResetCamera() {
		base.ResetCamera();
	}

	/**
	 * @internal
	 */
	public override void LateUpdate() {
		// Re-aims every frame after movement so the camera follows a moving target.
		LookAtTarget();
	}

	private void LookAtTarget() {
		if (target && looksAtTargetInPlayMode)
			transform.LookAt(target);
	}

	/**
	 * @hideinherited
	 */
	public override void Main() { }

}
