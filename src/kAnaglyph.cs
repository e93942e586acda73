using UnityEngine;
using System;

/// <summary>
/// Stereo rendering for the current camera. When activated, two eye cameras are attached under
/// the reference camera, eyeDistance apart and aimed at the focal point. Anaglyph: each eye renders
/// into its texture and the two are combined by the material over the whole screen. Split (VR):
/// the eyes render side by side into the two halves of the screen.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Camera/Anaglyph")]
public class kAnaglyph : MonoBehaviour {

	public bool activated;
	public string shaderName = "Hidden/Anaglyph";

	private bool lastActivated;
	private kCameraControl referenceCamera;
	private Camera leftCamera;
	private Camera rightCamera;
	private RenderTexture leftTexture;
	private RenderTexture rightTexture;
	private Material material;
	private Texture2D backgroundTexture;

	public virtual void LateUpdate() {
		if (referenceCamera) UpdateEyes();
	}

	public virtual void OnGUI() {
		if (referenceCamera && !kGlobals.split && material && leftTexture && rightTexture && Event.current.type == EventType.Repaint) {
			material.SetTexture("_LeftTex", leftTexture);
			material.SetTexture("_RightTex", rightTexture);
			Graphics.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), leftTexture, material);
		}
	}

	/// <summary>
	/// Applies a change of activated: attaches to the current camera or detaches, then raises
	/// OnSetAnaglyph.
	/// </summary>
	public virtual void DoCheck() {
		if (activated != lastActivated) {
			lastActivated = activated;
			if (activated) {
				if (k.cameraManager && k.cameraManager.GetCurrentCamera()) AttachToCamera(k.cameraManager.GetCurrentCamera(), true);
			} else {
				DetachFromCamera(true);
			}
			if (k.events) k.events.DoSetAnaglyph(activated);
		} else if (activated && referenceCamera) {
			// Split or anaglyph may have changed while staying active.
			Camera camera = referenceCamera.GetComponent<Camera>();
			SetupEye(leftCamera, camera, -1);
			SetupEye(rightCamera, camera, 1);
		}
	}

	public virtual void AttachToCamera(kCameraControl camera) {
		AttachToCamera(camera, false);
	}

	/// <summary>
	/// Attaches the eyes to the camera; unless forced, only to an enabled camera.
	/// </summary>
	public virtual void AttachToCamera(kCameraControl camera, bool force) {
		if (!activated || !camera || (!force && !camera.IsEnabled()) || camera == referenceCamera) return;
		DetachFromCamera(true);
		referenceCamera = camera;
		Camera reference = camera.GetComponent<Camera>();
		leftCamera = CreateEye("Anaglyph Left Eye", camera);
		rightCamera = CreateEye("Anaglyph Right Eye", camera);
		SetupEye(leftCamera, reference, -1);
		SetupEye(rightCamera, reference, 1);
		UpdateEyes();
	}

	public virtual void DetachFromCamera() {
		DetachFromCamera(false);
	}

	/// <summary>
	/// Removes the eyes; without force only while anaglyph is off.
	/// </summary>
	public virtual void DetachFromCamera(bool force) {
		if (!force && activated) return;
		if (leftCamera) Destroy(leftCamera.gameObject);
		if (rightCamera) Destroy(rightCamera.gameObject);
		leftCamera = null;
		rightCamera = null;
		referenceCamera = null;
	}

	public virtual kCameraControl GetReferenceCamera() {
		return referenceCamera;
	}

	public virtual Camera GetLeftCamera() {
		return leftCamera;
	}

	public virtual Camera GetRightCamera() {
		return rightCamera;
	}

	public virtual void CreateMaterial() {
		if (!material) material = new Material(Shader.Find(shaderName));
	}

	public virtual Material GetMaterial() {
		return material;
	}

	public virtual void CreateRenderTextures() {
		if (!leftTexture) leftTexture = new RenderTexture(Screen.width, Screen.height, 24);
		if (!rightTexture) rightTexture = new RenderTexture(Screen.width, Screen.height, 24);
	}

	public virtual void ResizeTextures(int width, int height) {
		if (leftTexture && (leftTexture.width != width || leftTexture.height != height)) {
			Destroy(leftTexture);
			leftTexture = new RenderTexture(width, height, 24);
		}
		if (rightTexture && (rightTexture.width != width || rightTexture.height != height)) {
			Destroy(rightTexture);
			rightTexture = new RenderTexture(width, height, 24);
		}
		if (referenceCamera) DoCheck();
	}

	public virtual void SetBackgroundTexture(Texture2D texture) {
		backgroundTexture = texture;
		if (material) material.SetTexture("_BackgroundTex", backgroundTexture);
	}

	/// <summary>
	/// The focal point is the focal transform or else the camera's target; its distance is stored in
	/// the camera's anaglyph settings.
	/// </summary>
	public virtual void SetFocalPointDistance(kCameraControl camera) {
		Transform focus = camera.anaglyphSettings.focalPointTransform ? camera.anaglyphSettings.focalPointTransform : camera.target;
		if (focus) camera.anaglyphSettings.focalPointDistance = Vector3.Distance(camera.transform.position, focus.position);
	}

	private Camera CreateEye(string eyeName, kCameraControl camera) {
		GameObject eye = new GameObject(eyeName);
		eye.transform.parent = camera.transform;
		eye.transform.localPosition = Vector3.zero;
		eye.transform.localRotation = Quaternion.identity;
		return (Camera)eye.AddComponent(typeof(Camera));
	}

	private void SetupEye(Camera eye, Camera reference, int side) {
		if (!eye) return;
		eye.fieldOfView = reference.fieldOfView;
		eye.cullingMask = reference.cullingMask;
		eye.renderingPath = reference.renderingPath;
		eye.clearFlags = reference.clearFlags;
		eye.backgroundColor = reference.backgroundColor;
		eye.nearClipPlane = reference.nearClipPlane;
		eye.farClipPlane = reference.farClipPlane;
		eye.depth = reference.depth + 1;
		if (kGlobals.split) {
			eye.targetTexture = null;
			eye.rect = new Rect(side < 0 ? 0 : 0.5f, 0, 0.5f, 1);
		} else {
			eye.targetTexture = side < 0 ? leftTexture : rightTexture;
			eye.rect = new Rect(0, 0, 1, 1);
		}
	}

	/// <summary>
	/// Places the eyes half the eye distance left and right of the camera, turned in toward the
	/// focal point.
	/// </summary>
	private void UpdateEyes() {
		AnaglyphStruct settings = referenceCamera.anaglyphSettings;
		Vector3 focalPoint = Vector3.forward * settings.focalPointDistance;
		if (leftCamera) {
			leftCamera.transform.localPosition = Vector3.left * settings.eyeDistance * 0.5f;
			leftCamera.transform.localRotation = Quaternion.LookRotation(focalPoint - leftCamera.transform.localPosition);
		}
		if (rightCamera) {
			rightCamera.transform.localPosition = Vector3.right * settings.eyeDistance * 0.5f;
			rightCamera.transform.localRotation = Quaternion.LookRotation(focalPoint - rightCamera.transform.localPosition);
		}
	}
}
