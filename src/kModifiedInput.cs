using UnityEngine;
using System;

/// <summary>
/// Base of the components that read pointer drags (the cameras and the test mode). The pointer
/// position is stored at the end of each frame (StoreNewAxes), so GetInputAxisX/Y give the
/// movement in pixels since the previous frame; StoreOldAxes at the start of the frame takes over
/// the stored position. Declares the engine callbacks that the subclasses override.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/Modified Input")]
public class kModifiedInput : kAsset {

	[HideInInspector]
	public Vector2 oldAxes;
	[HideInInspector]
	public Vector2 newAxes;

	public kModifiedInput () {
	}

	public virtual void Awake() {
	}

	public virtual void Start() {
	}

	public virtual void Update() {
	}

	public virtual void LateUpdate() {
	}

	public virtual void OnGUI() {
	}

	public virtual void OnPreCull() {
	}

	public virtual void OnPreRender() {
	}

	public virtual void OnPostRender() {
	}

	/// <summary>
	/// Sets the component state; the axes are reset so a re-enabled component does not see the
	/// movement made while it was off.
	/// </summary>
	public override void SetEnabled(bool _enabled) {
		ResetInputAxes();
		base.SetEnabled(_enabled);
	}

	/// <summary>
	/// Takes the position stored at the end of the previous frame as the old one. On the frame a
	/// mouse button is pressed the current position is taken instead: the jump of the pointer to
	/// where it was pressed is not a drag.
	/// </summary>
	public virtual void StoreOldAxes() {
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)) oldAxes = Input.mousePosition;
		else oldAxes = newAxes;
	}

	/// <summary>
	/// Stores the current pointer position for the next frame.
	/// </summary>
	public virtual void StoreNewAxes() {
		newAxes = Input.mousePosition;
	}

	/// <summary>
	/// Both stored positions become the current pointer position, so the axes read zero.
	/// </summary>
	public virtual void ResetInputAxes() {
		oldAxes = Input.mousePosition;
		newAxes = oldAxes;
	}

	/// <summary>
	/// Pointer movement since the previous frame, in pixels.
	/// </summary>
	public virtual float GetInputAxisX() {
		return Input.mousePosition.x - oldAxes.x;
	}

	public virtual float GetInputAxisY() {
		return Input.mousePosition.y - oldAxes.y;
	}

	public override void Main() {
	}
}
