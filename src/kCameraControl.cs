using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting;
using System;


[Serializable]
public class AnaglyphStruct {

	/// <summary>
	/// Copied into and out of CameraOriginalsStruct, so ResetCamera restores it together with the
	/// view.
	/// </summary>
	public float eyeDistance;
	public float focalPointDistance;
	public Transform focalPointTransform;
	public float minimumInteraxialScale;

	public AnaglyphStruct () {
		this.eyeDistance = 0.035f;
		this.focalPointDistance = 6.5f;
	}
}

[Serializable]
public class FogStruct {

	public bool overrideRenderSettings;
	public bool fog;
	public Color fogColor;
	public FogMode fogMode;
	public float fogDensity;
	public float linearFogStart;
	public float linearFogEnd;

	public FogStruct () {
		// Defaults match a mid-grey exponential-squared fog; linearFogStart stays 0 so a linear
		// fog starts at the camera.
		this.fogColor = new Color(0.5f, 0.5f, 0.5f);
		this.fogMode = FogMode.ExponentialSquared;
		this.fogDensity = 0.01f;
		this.linearFogEnd = 300f;
	}

	/// <summary>
	/// Compares these settings with other ones.
	/// </summary>
	/// <returns><c>true</c> if all the settings are equal</returns>
	public virtual bool CompareTo(FogStruct @struct) {
		// Exact float and Color equality: any change, even a tiny one, makes Update recopy and
		// reapply the fog.
		return @struct != null &&
			this.overrideRenderSettings == @struct.overrideRenderSettings &&
			this.fog == @struct.fog &&
			this.fogColor == @struct.fogColor &&
			this.fogMode == @struct.fogMode &&
			this.fogDensity == @struct.fogDensity &&
			this.linearFogStart == @struct.linearFogStart &&
			this.linearFogEnd == @struct.linearFogEnd;
	}

	/// <summary>
	/// Copies these settings to other ones.
	/// </summary>
	public virtual void CopyTo(FogStruct @struct) {
		// A new instance made here is local only; the caller's reference never sees it, so callers
		// must pass an existing target.
		if (@struct == null) {
			@struct = new FogStruct();
		}
		@struct.overrideRenderSettings = this.overrideRenderSettings;
		@struct.fog = this.fog;
		@struct.fogColor = this.fogColor;
		@struct.fogMode = this.fogMode;
		@struct.fogDensity = this.fogDensity;
		@struct.linearFogStart = this.linearFogStart;
		@struct.linearFogEnd = this.linearFogEnd;
	}

	/// <summary>
	/// Applies these settings to the render settings.
	/// </summary>
	public virtual void SetRenderSettings() {
		// overrideRenderSettings is not applied here; UseFogSettings checks it before calling
		// this.
		RenderSettings.fog = this.fog;
		RenderSettings.fogColor = this.fogColor;
		RenderSettings.fogMode = this.fogMode;
		RenderSettings.fogDensity = this.fogDensity;
		RenderSettings.fogStartDistance = this.linearFogStart;
		RenderSettings.fogEndDistance = this.linearFogEnd;
	}
}

[Serializable]
public class FlyingThresholdStruct {

	/// <summary>
	/// Default thresholds are small (0.05 for angle, 0.001 for distance) so a flight counts as
	/// finished only when very close to its goal.
	/// </summary>
	public float angle;
	public float distance;

	public FlyingThresholdStruct () {
		this.angle = 0.05f;
		this.distance = 0.001f;
	}
}

[Serializable]
public class TransformOriginalsStruct {

	public Vector3 position;
	public Vector3 localPosition;
	public Quaternion rotation;
	public Quaternion localRotation;
	public Vector3 eulerAngles;
	public Vector3 localEulerAngles;
	public Vector3 localScale;

	public TransformOriginalsStruct () {
		this.position = Vector3.zero;
		this.localPosition = Vector3.zero;
		this.rotation = Quaternion.identity;
		this.localRotation = Quaternion.identity;
		this.eulerAngles = Vector3.zero;
		this.localEulerAngles = Vector3.zero;
		// Scale defaults to zero rather than one, so restoring a never-filled record collapses the
		// transform.
		this.localScale = Vector3.zero;
	}

	/// <summary>
	/// Resets the data.
	/// </summary>
	public virtual void ResetData() {
		this.position = Vector3.zero;
		// Mirrors the constructor; like it, scale goes to zero, not one.
		this.localPosition = Vector3.zero;
		this.rotation = Quaternion.identity;
		this.localRotation = Quaternion.identity;
		this.eulerAngles = Vector3.zero;
		this.localEulerAngles = Vector3.zero;
		this.localScale = Vector3.zero;
	}

	/// <summary>
	/// Stores the data of a transform.
	/// </summary>
	/// <param name="t">Transform to store</param>
	public virtual void SetData(Transform t) {
		// Both world and local values are kept because RestoreCameraOriginals writes them back in
		// sequence.
		this.position = t.position;
		this.localPosition = t.localPosition;
		this.rotation = t.rotation;
		this.localRotation = t.localRotation;
		this.eulerAngles = t.eulerAngles;
		this.localEulerAngles = t.localEulerAngles;
		this.localScale = t.localScale;
	}
}

[Serializable]
public class CameraOriginalsStruct {

	/// <summary>
	/// One record for the camera and one for its target, filled separately because the target is
	/// optional.
	/// </summary>
	public TransformOriginalsStruct cameraTransform;
	public TransformOriginalsStruct targetTransform;
	public float fieldOfView;
	public float orthographicSize;
	public int cullingMask;
	public float shadowDistance;
	public float eyeDistance;
	public float focalPointDistance;
	public float nearClipPlane;
	public float farClipPlane;
	public FogStruct fogSettings;
	public Matrix4x4 projectionMatrix;

	public CameraOriginalsStruct () {
		this.cameraTransform = new TransformOriginalsStruct();
		this.targetTransform = new TransformOriginalsStruct();
		this.fogSettings = new FogStruct();
		// Starts as an all-zero matrix; it is only meaningful after StoreCameraOriginals has run.
		this.projectionMatrix = new Matrix4x4();
	}

	public virtual void ResetCameraTransform() {
		this.cameraTransform.ResetData();
	}

	public virtual void SetCameraTransform(Transform t) {
		this.cameraTransform.SetData(t);
	}

	public virtual void ResetTargetTransform() {
		this.targetTransform.ResetData();
	}

	public virtual void SetTargetTransform(Transform t) {
		this.targetTransform.SetData(t);
	}
}

/// <summary>
/// Representa una clase para controlar la cámara.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Base Classes/CameraControl")]
[RequireComponent(typeof(GUILayer))]
[RequireComponent(typeof(Camera))]
public class kCameraControl : kModifiedInput {

	
	public AnaglyphStruct anaglyphSettings;
	public Texture2D backgroundTexture;
	public bool customChange;
	protected CameraFlag[] flags;
	public bool freezed;
	public Color fadingColor;
	public FadingMethod fadingMethod;
	public float fadingSpeed;
	public Texture2D fadingTexture;
	public FlyingInterpolation flyingInterpolation;
	public FlyingMethod flyingMethod;
	public bool flyingReversed;
	public float flyingSpeed;
	public FlyingThresholdStruct flyingThreshold;
	[HideInInspector]
	public Vector3 directionUp;
	protected Material anaglyphMaterial;
	protected Material contrastMaterial;
	protected Material fadingMaterial;
	public FogStruct fogSettings;
	public bool resetOnChange;
	public float shadowDistance;
	public Transform target;
	public bool looksAtTargetInEditorMode;
	/// <summary>
	/// originals follows the current settings while not flying; permanentOriginals is filled only
	/// in Awake and keeps the startup state.
	/// </summary>
	protected CameraOriginalsStruct originals;
	protected CameraOriginalsStruct permanentOriginals;
	protected bool isFlying;
	protected bool isFading;
	protected bool isClearAlpha;
	/// <summary>
	/// The last* fields hold the values seen on the previous frame so Update acts only when
	/// something actually changed.
	/// </summary>
	protected int lastCullingMask;
	protected float lastFieldOfView;
	protected RenderingPath lastRenderingPath;
	protected float lastOrthographicSize;
	protected Texture2D lastBackgroundTexture;
	protected FogStruct lastFogSettings;
	protected float lastShadowDistance;
	protected Quaternion lastRotation;

	
	public kCameraControl () {

		this.anaglyphSettings = new AnaglyphStruct();
		this.fadingColor = Color.black;
		this.fadingMethod = FadingMethod.None;
		this.fadingSpeed = 1;
		this.flyingInterpolation = FlyingInterpolation.Linear;
		this.flyingMethod = FlyingMethod.LookAtTarget;
		this.flyingSpeed = 10;
		this.flyingThreshold = new FlyingThresholdStruct();
		this.fogSettings = new FogStruct();
		this.resetOnChange = true;
		this.shadowDistance = 300f;
		this.looksAtTargetInEditorMode = true;
		this.directionUp = Vector3.up;
		this.flags = new CameraFlag[0];
		this.originals = new CameraOriginalsStruct();
		this.permanentOriginals = new CameraOriginalsStruct();
		this.lastFogSettings = new FogStruct();
		// Matches shadowDistance so the first Update does not see a change unless the inspector
		// value differs.
		this.lastShadowDistance = 300f;
		this.lastRotation = Quaternion.identity;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake() {
		// Baseline for change detection in Update, taken before anything can alter the camera.
		this.lastFieldOfView = GetComponent<Camera>().fieldOfView;
		this.lastRenderingPath = GetComponent<Camera>().actualRenderingPath;
		this.lastOrthographicSize = GetComponent<Camera>().orthographicSize;
		this.lastCullingMask = GetComponent<Camera>().cullingMask;
		this.lastBackgroundTexture = this.backgroundTexture;
		this.lastShadowDistance = this.shadowDistance;
		UpdateFogSettings();

		if (k.anaglyph) {
			// The focal distance is set before the snapshot so the stored originals include it.
			k.anaglyph.SetFocalPointDistance(this);
		}

		// Both snapshots start out identical; later UpdateCameraOriginals calls refresh only
		// originals.
		StoreCameraOriginals(this.originals);
		StoreCameraOriginals(this.permanentOriginals);

		if (target) {
			StoreTargetOriginals(this.originals);
			StoreTargetOriginals(this.permanentOriginals);
		}

		// Clears both the engine's input axes and this controller's own axes so no leftover input
		// moves the camera on its first active frame.
		Input.ResetInputAxes();
		ResetInputAxes();

		if (GetComponent<Rigidbody>()) {
			// Keeps physics from turning the camera; rotation is driven only by this controller.
			GetComponent<Rigidbody>().freezeRotation = true;
		}

		// The controller and its camera both start disabled and are turned on together through
		// SetEnabled.
		enabled = false;
		GetComponent<Camera>().enabled = false;
	}

	/// <summary>
	/// Updates the fog settings.
	/// </summary>
	public virtual void UpdateFogSettings() {
		// Keeping a copy lets Update detect fog edits by comparison instead of reapplying fog
		// every frame.
		this.fogSettings.CopyTo(this.lastFogSettings);
	}

	/// <summary>
	/// Uses the fog settings.
	/// </summary>
	public virtual void UseFogSettings() {
		if (this.fogSettings.overrideRenderSettings) {
			this.fogSettings.SetRenderSettings();
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start() {
		if (kService.anaglyph) {
			this.anaglyphMaterial = kService.anaglyph.GetMaterial();
			this.contrastMaterial = kService.contrast.GetMaterial();
			// The clear-alpha material is created only when the anaglyph service exists; without
			// it OnPostRender skips the overlay.
			this.fadingMaterial = new Material (Shader.Find(kConstants.SHADER_CLEARALPHA));
		}
	}
	
	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="position">Position vector3</param>
	public virtual void SetPosition(Vector3 position) {
		transform.position = position;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update() {
		// During a flight, changes to field of view, size and culling are not written into
		// originals, so a reset returns to the pre-flight view.
		if (!this.isFlying) {
			if (this.lastFieldOfView != GetComponent<Camera>().fieldOfView) {
				if (k.anaglyph && k.anaglyph.activated && k.anaglyph.GetReferenceCamera() == this) {
					k.anaglyph.GetLeftCamera().fieldOfView = GetComponent<Camera>().fieldOfView;
					k.anaglyph.GetRightCamera().fieldOfView = GetComponent<Camera>().fieldOfView;
				}

				// A zoomable camera keeps its original field of view, so a reset undoes the zoom;
				// otherwise the new value becomes the original.
				if (!HasFlag(CameraFlag.FieldOfViewZoomable)) {
					this.originals.fieldOfView = GetComponent<Camera>().fieldOfView;
				}

				this.lastFieldOfView = GetComponent<Camera>().fieldOfView;
			}

			if (this.lastOrthographicSize != GetComponent<Camera>().orthographicSize) {
				if (!HasFlag(CameraFlag.OrthographicZoomable)) {
					this.originals.orthographicSize = GetComponent<Camera>().orthographicSize;
				}

				this.lastOrthographicSize = GetComponent<Camera>().orthographicSize;
			}

			if (this.lastCullingMask != GetComponent<Camera>().cullingMask) {
				if (k.anaglyph && k.anaglyph.activated && k.anaglyph.GetReferenceCamera() == this) {
					k.anaglyph.GetLeftCamera().cullingMask = GetComponent<Camera>().cullingMask;
					k.anaglyph.GetRightCamera().cullingMask = GetComponent<Camera>().cullingMask;
				}
				
				// Unlike field of view and size, culling changes always become the new original.
				this.originals.cullingMask = GetComponent<Camera>().cullingMask;
				this.lastCullingMask = GetComponent<Camera>().cullingMask;
			}
		}
		
		// Compared against renderingPath, while Awake seeded this from actualRenderingPath; the
		// two can differ, which triggers one early propagation.
		if (this.lastRenderingPath != GetComponent<Camera>().renderingPath) {
			if (k.anaglyph && k.anaglyph.activated && k.anaglyph.GetReferenceCamera() == this) {
				k.anaglyph.GetLeftCamera().renderingPath = GetComponent<Camera>().renderingPath;
				k.anaglyph.GetRightCamera().renderingPath = GetComponent<Camera>().renderingPath;
			}

			this.lastRenderingPath = GetComponent<Camera>().renderingPath;
		}

		if (this.lastBackgroundTexture != this.backgroundTexture) {
			if (k.anaglyph && k.anaglyph.activated && k.anaglyph.GetReferenceCamera() == this) {
				k.anaglyph.SetBackgroundTexture(this.backgroundTexture);
			}
			
			this.lastBackgroundTexture = this.backgroundTexture;
		}

		// The copy must come before the apply so the next frame sees the values as already
		// handled.
		if (!this.lastFogSettings.CompareTo(this.fogSettings)) {
			UpdateFogSettings();
			UseFogSettings();
		}

		if (this.lastShadowDistance != this.shadowDistance) {
			// Stored first so SetShadowDistance runs only once for each new value.
			this.lastShadowDistance = this.shadowDistance;
			SetShadowDistance(this.shadowDistance);
			if (!this.isFlying) {
				this.originals.shadowDistance = this.shadowDistance;
			}
		}
	}

	/// <summary>
	/// Resets the camera.
	/// </summary>
	public virtual void ResetCamera() {
		this.isFlying = false;
		this.isFading = false;

		Input.ResetInputAxes();
		ResetInputAxes();		
		// Camera settings are restored before the target so both return to the same snapshot.
		RestoreCameraOriginals(this.originals);

		if (target) {
			RestoreTargetOriginals(this.originals);
		}
	}

	/// <summary>
	/// Sets the enabled (component).
	/// </summary>
	/// <param name="_enabled">Is the component enabled</param>
	public override void SetEnabled(bool _enabled) {
		base.SetEnabled(_enabled);
		GetComponent<Camera>().enabled = _enabled;

		if (this.enabled) {
			if (kService.anaglyph && kService.anaglyph.activated) {
				kService.anaglyph.AttachToCamera(this, true);
			}

			// Reapplied on enable because several cameras can share the single global shadow
			// distance.
			SetShadowDistance(this.shadowDistance);
		} else {
			if (kService.anaglyph && kService.anaglyph.activated) {
				kService.anaglyph.DetachFromCamera(true);
			}

			// Disabling always snaps the camera back to its originals and cancels any flight or
			// fade.
			ResetCamera();
		}
	}

	/// <summary>
	/// Determines whether this instance is enabled.
	/// </summary>
	/// <returns><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</returns>
	public virtual bool IsEnabled() {
		return(this.enabled && GetComponent<Camera>().enabled);
	}

	/// <summary>
	/// Sets the flying.
	/// </summary>
	/// <param name="flying">Whether is flying or not</param>
	public virtual void SetFlying(bool flying) {
		this.isFlying = flying;
	}

	/// <summary>
	/// Determines whether this instance is flying.
	/// </summary>
	/// <returns><c>true</c> if this instance is flying; otherwise, <c>false</c>.</returns>
	public virtual bool IsFlying() {
		return this.isFlying;
	}

	/// <summary>
	/// Sets the fading.
	/// </summary>
	/// <param name="fading">Whether is fading or not</param>
	public virtual void SetFading(bool fading) {
		this.isFading = fading;
	}

	/// <summary>
	/// Determines whether this instance is fading.
	/// </summary>
	/// <returns><c>true</c> if this instance is fading; otherwise, <c>false</c>.</returns>
	public virtual bool IsFading() {
		return this.isFading;
	}

	/// <summary>
	/// Sets the clear alpha.
	/// </summary>
	/// <param name="clear">If set to <c>true</c> clear.</param>
	public virtual void SetClearAlpha(bool clear) {
		this.isClearAlpha = clear;
	}

	/// <summary>
	/// Determines if is clear alpha
	/// </summary>
	public virtual bool IsClearAlpha() {
		return this.isClearAlpha;
	}

	/// <summary>
	/// Gets the originals.
	/// </summary>
	/// <returns>The originals</returns>
	public virtual CameraOriginalsStruct GetOriginals() {
		return this.originals;
	}

	/// <summary>
	/// Gets the permanent originals.
	/// </summary>
	/// <returns>The permanent originals.</returns>
	public virtual CameraOriginalsStruct GetPermanentOriginals() {
		return this.permanentOriginals;
	}

	/// <summary>
	/// Gets the first culling layer.
	/// </summary>
	/// <returns>The first culling layer</returns>
	public virtual int GetFirstCullingLayer() {
		// Returns -1 when the mask is empty; otherwise the lowest set bit, so a mask of 0b1100
		// gives 2.
		int layerNumber = -1;
		for (int i = 0; i < 32; i++) {
			if ((GetComponent<Camera>().cullingMask >> i & 1) == 1) {
				layerNumber = i;
				break;
			}
		}
		return layerNumber;
	}

	/// <summary>
	/// Gets the updated position.
	/// </summary>
	/// <returns>The updated position</returns>
	public virtual Vector3 GetUpdatedPosition() {
		return transform.position;
	}

	/// <summary>
	/// Gets the updated rotation.
	/// </summary>
	/// <returns>The updated rotation</returns>
	public virtual Quaternion GetUpdatedRotation() {
		return transform.rotation;
	}

	/// <summary>
	/// Gets the updated original position.
	/// </summary>
	/// <returns>The updated original position</returns>
	public virtual Vector3 GetUpdatedOriginalPosition() {
		return this.originals.cameraTransform.position;
	}

	/// <summary>
	/// Gets the updated original rotation.
	/// </summary>
	/// <returns>The updated original rotation</returns>
	public virtual Quaternion GetUpdatedOriginalRotation() {
		return this.originals.cameraTransform.rotation;
	}

	/// <summary>
	/// Updates the camera position originals.
	/// </summary>
	public virtual void UpdateCameraOriginals() {
		StoreCameraOriginals(this.originals);
	}

	/// <summary>
	/// Updates the target originals.
	/// </summary>
	public virtual void UpdateTargetOriginals() {
		StoreTargetOriginals(this.originals);
	}

	/// <summary>
	/// Intentionally empty; subclasses may override it.
	/// </summary>
	public virtual void UpdateDesiredVariables() {
	}

	/// <summary>
	/// Determines if has flag.
	/// </summary>
	/// <returns><c>true</c> if has flag</returns>
	public virtual bool HasFlag(CameraFlag flag) {
		// Linear scan; the list stays short because AddFlag rejects duplicates.
		for (int i = 0; i < flags.Length; i++) {
			if (flags[i] == flag) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <returns>The name</returns>
	public virtual string GetName() {
		return gameObject.name;
	}

	/// <summary>
	/// Stores the camera originals.
	/// </summary>
	/// <param name="struct">Setting to store</param>
	protected virtual void StoreCameraOriginals(CameraOriginalsStruct struct_) {
		struct_.SetCameraTransform(transform);
		struct_.fieldOfView = GetComponent<Camera>().fieldOfView;
		struct_.orthographicSize = GetComponent<Camera>().orthographicSize;
		struct_.cullingMask = GetComponent<Camera>().cullingMask;
		struct_.shadowDistance = this.shadowDistance;
		struct_.eyeDistance = this.anaglyphSettings.eyeDistance;
		struct_.focalPointDistance = this.anaglyphSettings.focalPointDistance;
		struct_.nearClipPlane = GetComponent<Camera>().nearClipPlane;
		struct_.farClipPlane = GetComponent<Camera>().farClipPlane;
		struct_.fogSettings.overrideRenderSettings = this.fogSettings.overrideRenderSettings;
		struct_.fogSettings.fog = this.fogSettings.fog;
		struct_.fogSettings.fogColor = this.fogSettings.fogColor;
		struct_.fogSettings.fogDensity = this.fogSettings.fogDensity;
		struct_.fogSettings.fogMode = this.fogSettings.fogMode;
		struct_.fogSettings.linearFogStart = this.fogSettings.linearFogStart;
		struct_.fogSettings.linearFogEnd = this.fogSettings.linearFogEnd;
		// The projection matrix is kept with the other settings even though restoring ends with
		// ResetProjectionMatrix.
		struct_.projectionMatrix = GetComponent<Camera>().projectionMatrix;
	}

	/// <summary>
	/// Restore the camera originals.
	/// </summary>
	/// <param name="struct">Setting to restore</param>
	protected virtual void RestoreCameraOriginals(CameraOriginalsStruct struct_) {
		// World values are written first and local ones after; the local writes win when the
		// parent has moved since the snapshot.
		transform.position = struct_.cameraTransform.position;
		transform.localPosition = struct_.cameraTransform.localPosition;
		transform.rotation = struct_.cameraTransform.rotation;
		transform.localRotation = struct_.cameraTransform.localRotation;
		transform.eulerAngles = struct_.cameraTransform.eulerAngles;
		transform.localEulerAngles = struct_.cameraTransform.localEulerAngles;
		transform.localScale = struct_.cameraTransform.localScale;
		GetComponent<Camera>().fieldOfView = struct_.fieldOfView;
		GetComponent<Camera>().orthographicSize = struct_.orthographicSize;
		GetComponent<Camera>().cullingMask = struct_.cullingMask;
		this.shadowDistance = struct_.shadowDistance;
		this.anaglyphSettings.eyeDistance = struct_.eyeDistance;
		this.anaglyphSettings.focalPointDistance = struct_.focalPointDistance;
		GetComponent<Camera>().nearClipPlane = struct_.nearClipPlane;
		GetComponent<Camera>().farClipPlane = struct_.farClipPlane;
		this.fogSettings.overrideRenderSettings = struct_.fogSettings.overrideRenderSettings;
		this.fogSettings.fog = struct_.fogSettings.fog;
		this.fogSettings.fogColor = struct_.fogSettings.fogColor;
		this.fogSettings.fogDensity = struct_.fogSettings.fogDensity;
		this.fogSettings.fogMode = struct_.fogSettings.fogMode;
		this.fogSettings.linearFogStart = struct_.fogSettings.linearFogStart;
		this.fogSettings.linearFogEnd = struct_.fogSettings.linearFogEnd;
		// ResetProjectionMatrix follows at once, so the camera returns to a projection built from
		// the restored field of view and clip planes, not the stored matrix.
		GetComponent<Camera>().projectionMatrix = struct_.projectionMatrix;
		GetComponent<Camera>().ResetProjectionMatrix();
	}
	
	/// <summary>
	/// Stores the target originals.
	/// </summary>
	/// <param name="struct">Setting to store</param>
	protected virtual void StoreTargetOriginals(CameraOriginalsStruct struct_) {
		if (target) {
			struct_.SetTargetTransform(target);
		}
	}

	/// <summary>
	/// Restore the target originals.
	/// </summary>
	/// <param name="struct">Setting to restore</param>
	protected virtual void RestoreTargetOriginals(CameraOriginalsStruct struct_) {
		if (target) {
			target.position = struct_.targetTransform.position;
			target.localPosition = struct_.targetTransform.localPosition;
			target.rotation = struct_.targetTransform.rotation;
			target.localRotation = struct_.targetTransform.localRotation;
			target.eulerAngles = struct_.targetTransform.eulerAngles;
			target.localEulerAngles = struct_.targetTransform.localEulerAngles;
			target.localScale = struct_.targetTransform.localScale;
		}
	}

	/// <summary>
	/// Clears flags.
	/// </summary>
	protected virtual void ClearFlags() {
		this.flags = new CameraFlag[0];
	}

	/// <summary>
	/// Adds the flag.
	/// </summary>
	/// <param name="flag">Flag to add</param>
	protected virtual void AddFlag(CameraFlag flag) {
		// Flags behave as a set: adding one that is already there does nothing.
		if (Array.IndexOf(this.flags, flag) < 0) {
			List<CameraFlag> newFlags = new List<CameraFlag>(this.flags);
			newFlags.Add(flag);
			this.flags = newFlags.ToArray();
		}
	}
	
	/// <summary>
	/// Removes the flag.
	/// </summary>
	/// <param name="flag">Flag to remove</param>
	protected virtual void RemoveFlag(CameraFlag flag) {
		CameraFlag[] tempFlags = this.flags;

		// Removes every copy of the flag; an absent flag leaves the array as it was.
		if (Array.IndexOf(this.flags, flag) >= 0) {
			List<CameraFlag> remainingFlags = new List<CameraFlag>();

			for (int i = 0; i < this.flags.Length; i++) {
				if (flag != this.flags[i]) {
					remainingFlags.Add(this.flags[i]);
				}
			}

			tempFlags = remainingFlags.ToArray();
		}

		this.flags = tempFlags;
	}

	/// <summary>
	/// Sets the distance shadow.
	/// </summary>
	/// <param name="shadowDistance">Shadow distance float value</param>
	protected virtual void SetShadowDistance(float shadowDistance) {
		// Example for 300: Low gives ceil(300/10)=30, Medium ceil(300/3)=100, High 300; without a
		// performance service nothing is changed.
		if (kService.performance) {
			PerformanceLevel level = kService.performance.level;
			
			if (level == PerformanceLevel.Low) {
				QualitySettings.shadowDistance = Mathf.Ceil(shadowDistance / 10);
			} else if (level == PerformanceLevel.Medium) {
				QualitySettings.shadowDistance = Mathf.Ceil(shadowDistance / 3);
			} else if (level == PerformanceLevel.High) {
				QualitySettings.shadowDistance = shadowDistance;
			}
		}
	}

	/// <summary>
	/// Raised when the object is before be culled.
	/// </summary>
	public override void OnPreCull() {
		// Published every frame so shaders can convert between camera and world space for this
		// camera.
		Shader.SetGlobalMatrix("_Camera2World", GetComponent<Camera>().cameraToWorldMatrix);
		Shader.SetGlobalMatrix("_World2Camera", GetComponent<Camera>().worldToCameraMatrix);
	}

	/// <summary>
	/// Raised when the object is before be rendered.
	/// </summary>
	public override void OnPreRender() {
		if (this.backgroundTexture) {
			// Fills the target with the background before the scene renders on top of it.
			Graphics.Blit(this.backgroundTexture, RenderTexture.active);
		}
	}

	/// <summary>
	/// Raised when the object is rendered.
	/// </summary>
	public override void OnPostRender() {
		if (this.isClearAlpha && this.fadingMaterial) {
			GL.PushMatrix();
			// Orthographic 0..1 coordinates make the quad cover the whole viewport.
			GL.LoadOrtho();
			this.fadingMaterial.SetPass(0);
			
			GL.Begin(GL.QUADS);
			GL.Vertex3(0, 0, 0.1f);
			GL.Vertex3(1, 0, 0.1f);
			GL.Vertex3(1, 1, 0.1f);
			GL.Vertex3(0, 1, 0.1f);
			GL.End();
			GL.PopMatrix();
		}

		if (kGlobals.contrastVisible && this.contrastMaterial) {
			// Reads from and writes to the same active texture to apply contrast as a last
			// full-screen pass.
			Graphics.Blit(RenderTexture.active, RenderTexture.active, this.contrastMaterial);
		}
	}

	/// <summary>
	/// Raised when the anaglyph is trigerred.
	/// </summary>
	/// <param name="params">Extra parameter sent</param>
	public virtual void OnSetAnaglyph(object[] @params) {
		if (kService.anaglyph) {
			// Only a boxed true attaches; any other first value detaches. An empty array throws
			// here.
			if (true.Equals(@params[0])) {
				kService.anaglyph.AttachToCamera(this);
			} else {
				kService.anaglyph.DetachFromCamera();
			}
		}
	}
	
	/// <summary>
	/// Raised when the performance level is changed.
	/// </summary>
	/// <param name="params">Extra parameter sent</param>
	public virtual void OnPerformanceLevelChanged(object[] @params) {
		SetShadowDistance(this.shadowDistance);
	}
	
	/// <summary>
	/// Put your code here (will be executed every frame if the component is enabled).
	/// </summary>
	public override void Main() {
	}
}
