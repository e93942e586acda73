using UnityEngine;
using System;

/// <summary>
/// Keeps the scene's cameras and the current one, and changes between them: a cut, a fade
/// (solid colour, texture or cross-fade of the two views) or a flight. Each change raises
/// OnBeforeCameraChange and OnCameraChanged with [from, to, CameraChangeMethod, FlyingStruct or
/// null, FadingStruct or null]; a fade raises OnCameraFadedOut and OnCameraFadingIn with
/// [from, to, FadingStruct] when the cameras are swapped. Writing cameraIndex directly cuts to
/// that camera without events.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Camera/CameraManager")]
public class kCameraManager : MonoBehaviour {

	public kCameraControl[] cameras = new kCameraControl[0];
	/// <summary>
	/// Index of the current camera.
	/// </summary>
	public int cameraIndex;

	private int activeIndex = -1;
	private TransitionStruct transition;
	private bool flightActive;
	private bool fadeActive;
	private bool swapped;
	private float holdTime;
	private kCameraControl pausedCamera;

	public virtual void Start() {
		kCameraControl current = GetCamera(cameraIndex);
		if (current) {
			current.SetEnabled(true);
			activeIndex = cameraIndex;
		}
	}

	public virtual void Update() {
		// A direct change of cameraIndex (the loader sets it at start-up) is a plain cut.
		if (transition == null && cameraIndex != activeIndex && GetCamera(cameraIndex)) {
			kCameraControl old = GetCamera(activeIndex);
			if (old) old.SetEnabled(false);
			GetCamera(cameraIndex).SetEnabled(true);
			activeIndex = cameraIndex;
		}
	}

	public virtual void LateUpdate() {
		if (transition == null) return;
		TransitionStruct t = transition;
		if (flightActive) UpdateFlight(t, t.flyingStruct);
		if (fadeActive) UpdateFade(t, t.fader);
		if (!flightActive && !fadeActive) Finish(t);
	}

	public virtual void OnGUI() {
		if (transition == null || !fadeActive || transition.fader == null || Event.current.type != EventType.Repaint) return;
		FadingStruct fd = transition.fader;
		Texture texture = Texture2D.whiteTexture;
		Color tint = new Color(fd.color.r, fd.color.g, fd.color.b, fd.alpha);
		if (fd.method == FadingMethod.Texture && fd.texture) {
			texture = fd.texture;
			tint = new Color(1, 1, 1, fd.alpha);
		} else if (fd.method == FadingMethod.CameraView && fd.viewTexture) {
			texture = fd.viewTexture;
			tint = new Color(1, 1, 1, fd.alpha);
		}
		GUI.depth = -1000;
		Color color = GUI.color;
		GUI.color = tint;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
		GUI.color = color;
	}

	// CAMERAS
	public virtual kCameraControl GetCamera(int index) {
		return (index >= 0 && index < cameras.Length) ? cameras[index] : null;
	}

	public virtual kCameraControl GetCamera(string name) {
		for (int i = 0; i < cameras.Length; i++) {
			if (cameras[i] && cameras[i].name == name) return cameras[i];
		}
		return null;
	}

	public virtual int GetCameraIndex(kCameraControl camera) {
		return camera ? Array.IndexOf(cameras, camera) : -1;
	}

	public virtual kCameraControl GetCurrentCamera() {
		return GetCamera(cameraIndex);
	}

	public virtual int GetCurrentCameraIndex() {
		return cameraIndex;
	}

	public virtual TransitionStruct GetCurrentTransition() {
		return transition;
	}

	public virtual bool IsFading() {
		return transition != null && fadeActive;
	}

	public virtual bool IsFlying() {
		return transition != null && flightActive;
	}

	// CHANGES
	/// <summary>
	/// Switches with the current camera's fading method; switching to the current camera resets it.
	/// </summary>
	public virtual void Switch(int index) {
		kCameraControl from = GetCurrentCamera();
		Switch(index, from ? from.fadingMethod : FadingMethod.None);
	}

	public virtual void Switch(string name) {
		Switch(GetCameraIndex(GetCamera(name)));
	}

	public virtual void Switch(string name, FadingMethod method) {
		Switch(GetCameraIndex(GetCamera(name)), method);
	}

	public virtual void Switch(int index, FadingMethod method) {
		kCameraControl from = GetCurrentCamera();
		kCameraControl to = GetCamera(index);
		if (!from || !to || transition != null) return;
		FadingStruct fader = (method == FadingMethod.None) ? null : CreateFadingStruct(from, to, method, from.fadingSpeed, from.fadingTexture);
		CreateTransitionStruct(from, to, TransitionType.Switch, fader, null, null, null, null);
	}

	/// <summary>
	/// Flies to the camera; a camera flagged SwitchOnly is switched to instead.
	/// </summary>
	public virtual void Match(int index) {
		kCameraControl from = GetCurrentCamera();
		kCameraControl to = GetCamera(index);
		if (!from || !to || transition != null) return;
		if (to.HasFlag(CameraFlag.SwitchOnly)) {
			Switch(index);
			return;
		}
		FlyingStruct flying = CreateFlyingStruct(from, to, from.flyingSpeed, from.flyingInterpolation, from.flyingMethod, from.flyingReversed);
		CreateTransitionStruct(from, to, TransitionType.FadingMatch, null, flying, null, null, null);
	}

	public virtual void Match(string name) {
		Match(GetCameraIndex(GetCamera(name)));
	}

	public virtual FadingStruct CreateFadingStruct(kCameraControl from, kCameraControl to, FadingMethod method, float speed, Texture2D texture) {
		FadingStruct fader = new FadingStruct();
		fader.fromCamera = from;
		fader.toCamera = to;
		fader.targetCamera = to;
		fader.method = method;
		fader.speed = speed;
		fader.color = from.fadingColor;
		fader.texture = texture;
		return fader;
	}

	/// <summary>
	/// reversed: the new camera flies from the old camera's pose, otherwise the old camera flies.
	/// </summary>
	public virtual FlyingStruct CreateFlyingStruct(kCameraControl from, kCameraControl to, float speed, FlyingInterpolation interpolation, FlyingMethod method, bool reversed) {
		FlyingStruct flying = new FlyingStruct();
		flying.fromCamera = from;
		flying.toCamera = to;
		flying.interpolatedCamera = reversed ? to : from;
		flying.speed = speed;
		flying.interpolation = interpolation;
		flying.method = method;
		flying.reversed = reversed;
		return flying;
	}

	/// <summary>
	/// Starts a transition; sender and data are the caller's and are not used by the transition.
	/// Ignored while another transition runs.
	/// </summary>
	public virtual void CreateTransitionStruct(kCameraControl from, kCameraControl to, TransitionType type, FadingStruct fader, FlyingStruct flying, object sender, TransitionFadeSettings timings, object data) {
		if (transition != null) return;
		TransitionStruct t = new TransitionStruct();
		t.fromCamera = from;
		t.toCamera = to;
		t.type = type;
		t.fader = fader;
		t.flyingStruct = flying;
		t.timings = timings;
		t.smoothTime = 0;
		transition = t;
		flightActive = false;
		fadeActive = false;
		swapped = false;

		if (k.events) k.events.DoBeforeCameraChange(from, to, GetChangeMethod(t), flying, fader);

		// The poses and the old view are taken before any camera is swapped (which resets the old one).
		if (flying != null) PrepareFlight(t, flying);
		if (fader != null && (flying == null || flying.reversed)) BeginFade(t, fader);
		if (flying != null) BeginFlight(t, flying);
		if (flying == null && fader == null) Swap(t);
	}

	// TRANSITION
	private CameraChangeMethod GetChangeMethod(TransitionStruct t) {
		return (t.type == TransitionType.Switch) ? CameraChangeMethod.Switch : CameraChangeMethod.Match;
	}

	/// <summary>
	/// The new camera becomes the current one; the old one is disabled, which resets it.
	/// </summary>
	private void Swap(TransitionStruct t) {
		t.fromCamera.SetEnabled(false);
		t.toCamera.SetEnabled(true);
		int index = GetCameraIndex(t.toCamera);
		if (index > -1) cameraIndex = index;
		activeIndex = cameraIndex;
		swapped = true;
	}

	private void PrepareFlight(TransitionStruct t, FlyingStruct f) {
		kCameraControl from = t.fromCamera;
		kCameraControl to = t.toCamera;
		f.fromPosition = from.GetUpdatedPosition();
		f.fromRotation = from.GetUpdatedRotation();
		f.fromFieldOfView = from.GetComponent<Camera>().fieldOfView;
		f.toPosition = to.GetUpdatedOriginalPosition();
		f.toRotation = to.GetUpdatedOriginalRotation();
		f.toFieldOfView = to.GetOriginals().fieldOfView;
		f.lookFrom = from.target ? from.target.position : f.fromPosition + f.fromRotation * Vector3.forward;
		f.lookTo = to.target ? to.target.position : f.toPosition + f.toRotation * Vector3.forward;
		f.startDistance = Vector3.Distance(f.fromPosition, f.toPosition);
		f.startAngle = Quaternion.Angle(f.fromRotation, f.toRotation);
	}

	private void BeginFlight(TransitionStruct t, FlyingStruct f) {
		kCameraControl to = t.toCamera;
		if (f.reversed) {
			if (!swapped) Swap(t);
			to.transform.position = f.fromPosition;
			to.transform.rotation = f.fromRotation;
			to.GetComponent<Camera>().fieldOfView = f.fromFieldOfView;
		}

		// The flying camera's own control is paused so it does not steer against the flight.
		pausedCamera = f.interpolatedCamera;
		pausedCamera.enabled = false;
		pausedCamera.SetFlying(true);
		flightActive = true;
	}

	private void UpdateFlight(TransitionStruct t, FlyingStruct f) {
		kCameraControl c = f.interpolatedCamera;
		kCameraControl to = t.toCamera;
		if (to.HasFlag(CameraFlag.ContinuousUpdate) && c != to) {
			f.toPosition = to.GetUpdatedOriginalPosition();
			f.toRotation = to.GetUpdatedOriginalRotation();
			if (to.target) f.lookTo = to.target.position;
		}

		// Linear: each frame covers the share speed * deltaTime of the remaining way.
		float step = Mathf.Clamp01(Time.deltaTime * f.speed);
		Vector3 position = Vector3.Lerp(c.transform.position, f.toPosition, step);
		Quaternion rotation = Quaternion.Lerp(c.transform.rotation, f.toRotation, step);
		float distance = Vector3.Distance(position, f.toPosition);
		float angle = Quaternion.Angle(rotation, f.toRotation);
		float progress = Mathf.Min(f.startDistance > 0 ? 1 - distance / f.startDistance : 1, f.startAngle > 0 ? 1 - angle / f.startAngle : 1);

		if (f.method == FlyingMethod.LookAtTarget && f.startDistance > 0) {
			// Aims at a point sliding from the old target to the new one, turning into the final
			// rotation as the flight ends.
			Vector3 look = Vector3.Lerp(f.lookFrom, f.lookTo, progress) - position;
			if (look.sqrMagnitude > 0) rotation = Quaternion.Lerp(Quaternion.LookRotation(look, to.directionUp), f.toRotation, progress);
			angle = Quaternion.Angle(rotation, f.toRotation);
		}

		c.transform.position = position;
		c.transform.rotation = rotation;
		c.GetComponent<Camera>().fieldOfView = Mathf.Lerp(f.fromFieldOfView, f.toFieldOfView, progress);
		t.smoothTime = progress;

		FlyingThresholdStruct threshold = t.fromCamera.flyingThreshold;
		if (distance <= threshold.distance && angle <= threshold.angle) {
			c.transform.position = f.toPosition;
			c.transform.rotation = f.toRotation;
			c.GetComponent<Camera>().fieldOfView = f.toFieldOfView;
			flightActive = false;
			pausedCamera.SetFlying(false);
			if (f.reversed) {
				t.toCamera.SetEnabled(true);
			} else if (t.fader != null) {
				BeginFade(t, t.fader);
			} else {
				Swap(t);
			}
		}
	}

	private void BeginFade(TransitionStruct t, FadingStruct fd) {
		fadeActive = true;
		holdTime = 0;
		t.fromCamera.SetFading(true);
		if (fd.method == FadingMethod.CameraView) {
			// The old camera's last view is kept and faded away over the new camera.
			Camera view = t.fromCamera.GetComponent<Camera>();
			fd.viewTexture = new RenderTexture(Screen.width, Screen.height, 24);
			view.targetTexture = fd.viewTexture;
			view.Render();
			view.targetTexture = null;
			fd.alpha = 1;
			FadedOut(t, fd);
		} else {
			fd.alpha = 0;
			fd.fadingOut = true;
		}
	}

	private void UpdateFade(TransitionStruct t, FadingStruct fd) {
		if (fd.fadingOut) {
			fd.alpha += Time.deltaTime * GetFadeRate(t, fd, true);
			if (fd.alpha >= 1) {
				fd.alpha = 1;
				holdTime += Time.deltaTime;
				if (t.timings == null || holdTime >= t.timings.holdTime) FadedOut(t, fd);
			}
		} else {
			fd.alpha -= Time.deltaTime * GetFadeRate(t, fd, false);
			if (fd.alpha <= 0) {
				fd.alpha = 0;
				fadeActive = false;
				t.fromCamera.SetFading(false);
				t.toCamera.SetFading(false);
				if (fd.viewTexture) Destroy(fd.viewTexture);
				fd.viewTexture = null;
			}
		}
		if (!flightActive) t.smoothTime = fd.fadingOut ? fd.alpha * 0.5f : 1 - fd.alpha * 0.5f;
	}

	/// <summary>
	/// Alpha change per second: from the transition's timings when it has them, else the fade speed.
	/// </summary>
	private float GetFadeRate(TransitionStruct t, FadingStruct fd, bool fadingOut) {
		if (t.timings != null) {
			float duration = fadingOut ? t.timings.fadeOutTime : t.timings.fadeInTime;
			return duration > 0 ? 1 / duration : float.MaxValue;
		}
		return fd.speed;
	}

	/// <summary>
	/// The screen is covered: the cameras are swapped and the fade turns back.
	/// </summary>
	private void FadedOut(TransitionStruct t, FadingStruct fd) {
		fd.fadingOut = false;
		if (!swapped) Swap(t);
		t.toCamera.SetFading(true);
		if (k.events) k.events.DoCameraFadedOut(t.fromCamera, t.toCamera, fd);
		if (k.events) k.events.DoCameraFadingIn(t.fromCamera, t.toCamera, fd);
	}

	private void Finish(TransitionStruct t) {
		transition = null;
		if (k.events) k.events.DoCameraChanged(t.fromCamera, t.toCamera, GetChangeMethod(t), t.flyingStruct, t.fader);
	}
}
