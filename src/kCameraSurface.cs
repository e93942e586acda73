using UnityEngine;
using System;

/// <summary>
/// A camera that looks down on a surface from its place above the target: a Fire1 drag over free
/// space turns it around the target's vertical axis, and while rotating is on it turns by itself at
/// rotationSpeed degrees per second. A fast swipe starts or stops the rotation when rotationGesture
/// is on.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Cameras/CameraSurface")]
public class kCameraSurface : kCameraControl {

	public bool rotating;
	public float rotationSpeed = 5f;
	public RotationDirection rotationDirection = RotationDirection.AntiClockwise;
	public bool rotationGesture = true;
	/// <summary>
	/// Degrees per frame of dragging that start or stop the rotation.
	/// </summary>
	public float rotationGestureStartSpeed = 65;
	public float rotationGestureStopSpeed = 30;
	public float turnSpeed = 180f;

	private bool lastRotating;
	private float appliedRotationSpeed;

	public override void Awake() {
		lastRotating = rotating;
		if (target) transform.LookAt(target);
		base.Awake();
	}

	public override void LateUpdate() {
		StoreOldAxes();
		if (kGlobals.sceneStarted && !isFlying && !freezed && target) {
			if (lastRotating != rotating) SetRotating(rotating, true);

			float angle = 0;
			if (Input.GetButton("Fire1") && k.input.IsMouseFree(FreeExclude.GUIElement, FreeExclude.Text2D, FreeExclude.Text3D)) {
				// A drag across the full screen width turns the camera by turnSpeed degrees.
				angle = GetInputAxisX() / Screen.width * turnSpeed;
				if (rotationGesture && kGlobals.rotatingVisible) {
					if (!rotating && Mathf.Abs(angle) > rotationGestureStartSpeed) {
						rotationDirection = angle > 0 ? RotationDirection.AntiClockwise : RotationDirection.Clockwise;
						SetRotating(true, true);
					} else if (rotating && Mathf.Abs(angle) > rotationGestureStopSpeed) {
						SetRotating(false, true);
					}
				}
			}

			appliedRotationSpeed = Mathf.Lerp(appliedRotationSpeed, rotationSpeed, Time.deltaTime);
			if (rotating && kGlobals.rotatingVisible) angle += appliedRotationSpeed * Time.deltaTime * (rotationDirection != RotationDirection.AntiClockwise ? -1 : 1);

			if (angle != 0) transform.RotateAround(target.position, Vector3.up, angle);
		}
		StoreNewAxes();
	}

	/// <summary>
	/// Sets the rotation; notifyControl echoes it to kControl (pass false when kControl is the
	/// caller).
	/// </summary>
	public virtual void SetRotating(bool _rotating, bool notifyControl) {
		if (notifyControl) kService.control.SetRotating(_rotating, SenderType.Value);
		rotating = _rotating;
		lastRotating = _rotating;
		appliedRotationSpeed = 0;
	}

	public override void Main() {
	}
}
