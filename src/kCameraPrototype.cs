using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Teltatix Assets NG/Cameras/CameraPrototype")]
public class kCameraPrototype : kCameraControl
{
	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
	}

	public override void LateUpdate()
	{
		// StoreOldAxes runs before StoreNewAxes each late update, and base.LateUpdate is never
		// called, so these two calls are all that runs here.
		this.StoreOldAxes();
		this.StoreNewAxes();
	}

	public override void ResetCamera()
	{
		base.ResetCamera();
	}

	public override void SetEnabled(bool _enabled)
	{
		base.SetEnabled(_enabled);
	}

	public override void Main()
	{
	}
}
