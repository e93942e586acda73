using UnityEngine;
using System;

/// <summary>
/// A camera flight, run by kCameraManager: interpolatedCamera moves from the old camera's pose to
/// the new camera's original pose. Normally the old camera flies; when reversed, the new camera
/// starts at the old camera's pose and flies home.
/// </summary>
[Serializable]
public class FlyingStruct {

	public kCameraControl fromCamera;
	public kCameraControl toCamera;
	public kCameraControl interpolatedCamera;
	/// <summary>
	/// Share of the remaining way covered per second.
	/// </summary>
	public float speed;
	public FlyingInterpolation interpolation;
	public FlyingMethod method;
	public bool reversed;
	public Vector3 fromPosition;
	public Quaternion fromRotation;
	public float fromFieldOfView;
	public Vector3 toPosition;
	public Quaternion toRotation;
	public float toFieldOfView;
	/// <summary>
	/// The points looked at at the start and at the end (the targets of the two cameras).
	/// </summary>
	public Vector3 lookFrom;
	public Vector3 lookTo;
	public float startDistance;
	public float startAngle;

	public FlyingStruct () {
		this.speed = 10;
		this.interpolation = FlyingInterpolation.Linear;
		this.method = FlyingMethod.LookAtTarget;
		this.fromRotation = Quaternion.identity;
		this.toRotation = Quaternion.identity;
	}
}
