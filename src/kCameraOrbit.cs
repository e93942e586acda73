/*
 * Orbits a Unity camera around a target transform, driven by mouse buttons, the scroll wheel,
 * device head pose, auto-rotation and zoom events from other services. Each LateUpdate turns input
 * into desired yaw, pitch, distance, field of view or orthographic size and a pan destination,
 * clamps them to orbit and zoom limits, eases current values toward them, and places the camera
 * behind the target at the current distance. Panning moves a hidden temporary object that the real
 * target then follows, and a zoomTarget can pull that object along with the zoom. Awake must find
 * a target set, and it captures the starting angles, distance and limits that the rest is measured
 * against.
 */
using UnityEngine;
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[AddComponentMenu("Teltatix Assets NG/Cameras/CameraOrbit")]
[Serializable]
public class kCameraOrbit : kCameraControl
{
	/// <summary>
	/// When set, the orbit rotation is composed with the target's own rotation so the camera turns
	/// with the target, and easing the target toward the pan destination is turned off.
	/// </summary>
	public Boolean animatedTarget;
	/// <summary>
	/// Per-axis overrides: an enabled axis replaces that euler angle of the composed rotation with
	/// the fixed value stored here.
	/// </summary>
	public AnimatedAxesStruct animatedAxes = new AnimatedAxesStruct();
	/// <summary>
	/// Rate used to ease the current angles toward the desired ones; zero or less applies them at
	/// once.
	/// </summary>
	public float orbitDamping = 5.0f;
	/// <summary>
	/// Orbit limits are offsets in degrees from the original camera's euler angles, X for yaw and Y
	/// for pitch; an axis whose minimum and maximum are both zero orbits freely. Awake clamps
	/// minima to -360..0 and maxima to 0..360.
	/// </summary>
	public float orbitMinimumX;
	public float orbitMaximumX;
	public float orbitMinimumY;
	public float orbitMaximumY;
	public float orbitSpeedX = 250.0f;
	public float orbitSpeedY = 200.0f;
	/// <summary>
	/// When set, DoOrbit derives swipe speed from the width of the orbit limits instead of
	/// orbitSpeedX and orbitSpeedY.
	/// </summary>
	public Boolean autoSpeedSetup;
	/// <summary>
	/// Per-axis switches that tie the orbit angle to the normalized zoom distance, in Position mode
	/// and only for an axis with limits.
	/// </summary>
	public OrbitZoomStruct orbitZoom = new OrbitZoomStruct();
	public Boolean panning;
	public Transform panTarget;
	public PanAxesStruct panAxes = new PanAxesStruct();
	public float panDamping = 5.0f;
	/// <summary>
	/// Half-size of the box the pan destination is kept in, around the permanent original target or
	/// inside panTarget's local space; zero here or in panSpeed disables mouse panning.
	/// </summary>
	public float panRadius = 25.0f;
	public float panSpeed = 5.0f;
	public bool rotating;
	public float rotationSpeed = 5.0f;
	public RotationDirection rotationDirection = RotationDirection.AntiClockwise;
	public bool rotationGesture = true;
	/// <summary>
	/// Thresholds in degrees of lag between current and desired yaw that start or stop
	/// auto-rotation from a drag; see DoRotationGesture.
	/// </summary>
	public float rotationGestureStartSpeed = 65;
	public float rotationGestureStopSpeed = 30;
	public bool zoom = true;
	public Transform zoomTarget;
	public ZoomMethod zoomMethod = ZoomMethod.Position;
	public float zoomDistance;
	public float zoomDamping = 5.0f;
	public float zoomPositionMinimum = 1.0f;
	public float zoomPositionMaximum = 100.0f;
	public float zoomFieldOfViewMinimum = 1.0f;
	public float zoomFieldOfViewMaximum = 179.0f;
	public float zoomOrthographicMinimum;
	public float zoomOrthographicMaximum = 100.0f;
	public float zoomSpeed = 40;


	/// <summary>
	/// Orbit limits as absolute euler angles, rebuilt by SetupOrbitMinMaxVariables from the
	/// original camera angles plus the offsets.
	/// </summary>
	protected float absOrbitMinimumX;
	protected float absOrbitMaximumX;
	protected float absOrbitMinimumY;
	protected float absOrbitMaximumY;
	/// <summary>
	/// Each angle and zoom value comes as a desired/current pair: input and limits act on the
	/// desired value, LateUpdate eases the current one toward it and builds the camera from the
	/// current values. X holds yaw and Y pitch.
	/// </summary>
	protected float currentX;
	protected float currentY;
	protected float desiredX;
	protected float desiredY;
	protected float currentDistance;
	protected float desiredDistance;
	protected float currentFieldOfView;
	protected float desiredFieldOfView;
	protected float currentOrthographicSize;
	protected float desiredOrthographicSize;
	/// <summary>
	/// True when that axis has no limits, which skips clamping and orbit-zoom coupling for it.
	/// </summary>
	protected Boolean freeOrbitOnX;
	protected Boolean freeOrbitOnY;
	/// <summary>
	/// Hidden object marking where panning wants the target to be; the real target eases toward it
	/// each frame.
	/// </summary>
	protected GameObject temporaryTarget;
	/// <summary>
	/// Armed by a Fire1 press; allows one start or stop of auto-rotation per press.
	/// </summary>
	protected Boolean rotationGestureStarted;
	/// <summary>
	/// Set by any zoom input so LateUpdate raises the zoom event and shows the zoom bar once, then
	/// clears it.
	/// </summary>
	protected Boolean zoomEvent;
	/// <summary>
	/// Values from the previous frame; a difference means the public value was changed directly and
	/// its setup must run again.
	/// </summary>
	protected Boolean lastPanning;
	protected Boolean lastRotating;
	protected float lastOrbitMinimumX;
	protected float lastOrbitMaximumX;
	protected float lastOrbitMinimumY;
	protected float lastOrbitMaximumY;
	/// <summary>
	/// How far the desired zoom has moved from the original value toward the minimum: 0 at the
	/// original, 1 at the minimum, negative beyond the original.
	/// </summary>
	protected float zoomRate;
	protected float lastZoomRate;
	/// <summary>
	/// zoomRate at the last pan that moved zoomTarget; used to pull the pan destination back toward
	/// the original target as the view zooms out.
	/// </summary>
	protected float currentZoomRate;
	protected Vector3 originalZoomTargetPosition;
	protected float originalZoomDistance;
	protected float appliedRotationSpeed;
	/// <summary>
	/// Distance limits as set at Awake; LateUpdate shifts the live limits from these when panning
	/// changes the target distance.
	/// </summary>
	protected float originalZoomPositionMinimum = 1.0f;
	protected float originalZoomPositionMaximum = 100.0f;
	/// <summary>
	/// clickFreeInput is true while a mouse button is held over an area no GUI claims;
	/// dragFreeInput is latched on the frame a press begins there, so a drag that starts on GUI
	/// never moves the camera.
	/// </summary>
	protected Boolean clickFreeInput;
	protected Boolean dragFreeInput;
	protected Boolean buttonDown;
	/// <summary>
	/// Pixel length of the zoom bar's thumb travel, recomputed in OnGUI; DoZoom divides input by it
	/// so a full-track move spans the whole zoom range.
	/// </summary>
	protected float zoomBarTrackSize = 500;
	/// <summary>
	/// Degrees of orbit for a drag across the whole screen width or height at speed factor 1.
	/// </summary>
	protected float fullSwipeRotation = 220;
	protected Boolean oldOrbitMethod;
	/// <summary>
	/// Head-pose yaw and pitch this frame and last frame; their difference drives yaw in anaglyph
	/// mode.
	/// </summary>
	protected float gyroX;
	protected float gyroY;
	protected float lastGyroX;
	protected float lastGyroY;

	/// <summary>
	/// Without a target this only logs an error and leaves the orbit state unset, and LateUpdate
	/// then skips the camera update. Otherwise the camera first turns to face the target, so the
	/// angles, distance and zoom values read next all describe that facing.
	/// </summary>
	public override void Awake()
	{
		lastPanning = panning;
		lastRotating = rotating;

		if (!target)
		{
			Debug.LogError(kLogMessages.ERR_CAM_NOTARGET, this);
		}
		else
		{
			LookAtTarget();
			base.Awake();
			CreateTemporaryTarget();

			// Unity returns these angles in 0..360; y is yaw and x is pitch.
			currentX = this.transform.eulerAngles.y;
			currentY = this.transform.eulerAngles.x;

			desiredX = currentX;
			desiredY = currentY;

			lastGyroX = desiredX;
			lastGyroY = desiredY;

			zoomDistance = Vector3.Distance(this.transform.position, target.position);

			currentDistance = zoomDistance;
			desiredDistance = zoomDistance;

			currentFieldOfView = GetComponent<Camera>().fieldOfView;
			desiredFieldOfView = GetComponent<Camera>().fieldOfView;

			currentOrthographicSize = GetComponent<Camera>().orthographicSize;
			desiredOrthographicSize = GetComponent<Camera>().orthographicSize;

			// Reference distance for zoomRate in Position mode: zoomRate is zero when the desired
			// distance equals this.
			originalZoomDistance = Vector3.Distance(originals.cameraTransform.position, originals.targetTransform.position);

			GetCurrentZoomValues();

			// Seeding lastZoomRate keeps the zoomTarget block in LateUpdate from moving the pan
			// destination on the first frame.
			lastZoomRate = zoomRate;
			currentZoomRate = 1.0f;

			if (zoomTarget) originalZoomTargetPosition = zoomTarget.transform.position;

			if (panTarget)
			{
				// Normalizes panTarget so its largest axis becomes 0.5 and grows panRadius by the
				// same factor, keeping the clamp box's size. Example: scale (4, 2, 1) with
				// panRadius 25 gives panRadius 200 and scale (0.5, 0.25, 0.125); DoPan's local
				// clamp of ±200 then spans 100, 50 and 25 along panTarget's axes, the old radius
				// times the old scale. Largest scales of 0.5 or less are left alone.
				float largestScale = Mathf.Max(new float[] { panTarget.localScale.x, panTarget.localScale.y, panTarget.localScale.z} );
				if (largestScale > 0.5f)
				{
					panRadius *= largestScale * 2;
					Vector3 scale = panTarget.localScale;
					scale.x = panTarget.localScale.x / (largestScale * 2);
					panTarget.localScale = scale;
					scale = panTarget.localScale;
					scale.y = panTarget.localScale.y / (largestScale * 2);
					panTarget.localScale = scale;
					scale = panTarget.localScale;
					scale.z = panTarget.localScale.z / (largestScale * 2);
					panTarget.localScale = scale;
				}
			}

			// These checks only log warnings; nothing is corrected here, and the values are
			// clamped later each frame.
			switch(zoomMethod)
			{
				case ZoomMethod.Position:
					if (zoomPositionMinimum > zoomDistance)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_MINIMUM_DISTANCE + " (" + zoomPositionMinimum + " > " + zoomDistance + ")", this);
					}
					if (zoomPositionMaximum < zoomDistance)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_MAXIMUM_DISTANCE + " (" + zoomPositionMaximum + " < " + zoomDistance + ")", this);
					}
					if (zoomPositionMinimum >= zoomPositionMaximum)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_MAX_GREATER_THAN_MIN, this);
					}
				break;

				case ZoomMethod.FieldOfView:
					if (zoomFieldOfViewMinimum > GetComponent<Camera>().fieldOfView)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_FOV_MINIMUM_DISTANCE + " (" + zoomFieldOfViewMinimum + " > " + GetComponent<Camera>().fieldOfView + ")", this);
					}
					if (zoomFieldOfViewMaximum < GetComponent<Camera>().fieldOfView)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_FOV_MAXIMUM_DISTANCE + " (" + zoomFieldOfViewMaximum + " < " + GetComponent<Camera>().fieldOfView + ")", this);
					}
					if (zoomFieldOfViewMinimum >= zoomFieldOfViewMaximum)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_FOV_MAX_GREATER_THAN_MIN, this);
					}
				break;

				case ZoomMethod.Orthographic:
					if (zoomOrthographicMinimum > GetComponent<Camera>().orthographicSize)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_ORTHO_MINIMUM_DISTANCE + " (" + zoomOrthographicMinimum + " > " + GetComponent<Camera>().orthographicSize + ")", this);
					}
					if (zoomOrthographicMaximum < GetComponent<Camera>().orthographicSize)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_ORTHO_MAXIMUM_DISTANCE + " (" + zoomOrthographicMaximum + " < " + GetComponent<Camera>().orthographicSize + ")", this);
					}
					if (zoomOrthographicMinimum >= zoomOrthographicMaximum)
					{
						Debug.LogWarning(kLogMessages.WRN_ZOOM_ORTHO_MAX_GREATER_THAN_MIN, this);
					}
				break;
			}

			// Clamps the inspector orbit limits to their sign ranges once and derives the absolute
			// limits.
			SetupOrbitMinMaxVariables(true);

			if (target && animatedTarget)
			{
				AddFlag(CameraFlag.Animated);
				AddFlag(CameraFlag.ContinuousUpdate);
			}
			AddFlag(CameraFlag.PositionZoomable);
			AddFlag(CameraFlag.FieldOfViewZoomable);
			AddFlag(CameraFlag.OrthographicZoomable);
			// Snapshot of the zoom limits before any panning shifts them.
			originalZoomPositionMinimum = zoomPositionMinimum;
			originalZoomPositionMaximum = zoomPositionMaximum;
		}

	}

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Each frame: detect changed public values, turn input into desired values, ease current
	/// values, place the camera and publish zoom. All but the change detection is skipped while
	/// flying, frozen or without a target.
	/// </summary>
	public override void LateUpdate()
	{
		StoreOldAxes();

		if (kGlobals.sceneStarted)
		{
			// Rebuilds absolute limits only when an offset changed, and without the clamping Awake
			// applies.
			if (lastOrbitMinimumX != orbitMinimumX || lastOrbitMaximumX != orbitMaximumX || lastOrbitMinimumY != orbitMinimumY || lastOrbitMaximumY != orbitMaximumY)
			{
				SetupOrbitMinMaxVariables();
			}

			// Going through the setters notifies the control service and resyncs the last copies,
			// so each change is handled once.
			if (lastPanning != panning) SetPanning(panning, true);
			if (lastRotating != rotating) SetRotating(rotating, true);
		}

		if (!isFlying && !freezed && target)
		{
			if (kGlobals.sceneStarted)
			{
				Boolean buttonIsDown = Input.GetButton("Fire1") || Input.GetButton("Fire2") || Input.GetButton("Fire3");
			
				Boolean inputIsMouseFreeState = (k.input.IsMouseFree(FreeExclude.GUIElement, FreeExclude.Text2D, FreeExclude.Text3D) && !k.input.IsMouseOverGUI());
				clickFreeInput = buttonIsDown && inputIsMouseFreeState;

				// buttonDown still holds last frame's state here. A press that begins over free
				// space sets dragFreeInput; while a button stays down it keeps its value; a
				// non-free press after a frame with no button clears it. So a drag begun over GUI
				// stays blocked after leaving it, and each branch below still needs
				// clickFreeInput, so dragging onto GUI pauses it.
				if (!buttonDown && clickFreeInput) dragFreeInput = true; else if (dragFreeInput && !buttonDown) dragFreeInput = false;
				buttonDown = buttonIsDown;

				// Arms the gesture only on the press frame, so one drag can toggle auto-rotation
				// at most once.
				if (Input.GetButtonDown("Fire1") && kGlobals.rotatingVisible && clickFreeInput && dragFreeInput) rotationGestureStarted = true;

				// Branch order sets priority: both main buttons pan, Fire1 alone orbits (or pans
				// in panning mode), Fire2 alone zooms by vertical drag, Fire3 pans, and the scroll
				// wheel zooms only when no earlier branch matched.
				if (Input.GetButton("Fire1") && Input.GetButton("Fire2") && panSpeed > 0 && panRadius > 0 && clickFreeInput && dragFreeInput)
				{
					DoPan(GetInputAxisX(), GetInputAxisY(), 0.02f);
				}
				else if (Input.GetButton("Fire1") && !panning && clickFreeInput && dragFreeInput)
				{
					DoOrbit(GetInputAxisX(), GetInputAxisY(), 0.0009f);
					DoRotationGesture();
				}
				else if (Input.GetButton("Fire1") && panning && panSpeed > 0 && panRadius > 0 && clickFreeInput && dragFreeInput)
				{
					DoPan(GetInputAxisX(), GetInputAxisY(), 0.02f);
				}
				else if (Input.GetButton("Fire2") && zoom && clickFreeInput && dragFreeInput) 
				{	
					float input = GetInputAxisY();
					if (input != 0)
					{									
						// The sign flip plus DoZoom's subtraction means positive vertical input
						// raises the desired distance, field of view or size.
						DoZoom(input * -1, 0.03f);
						zoomEvent = true;			
					}
				}
				else if (Input.GetButton("Fire3") && panSpeed > 0 && panRadius > 0 && clickFreeInput && dragFreeInput)
				{
					DoPan(GetInputAxisX(), GetInputAxisY(), 0.02f);
				}
				else if (Input.GetAxis("Mouse ScrollWheel") != 0 && zoom && k.input.IsMouseOnScreen()) 
				{
					if (inputIsMouseFreeState)
					{						
						// Multiplying by zoomBarTrackSize cancels DoZoom's division, so scroll 0.1
						// with distance limits 1 and 100 raises desiredDistance by 9.9.
						DoZoom(Input.GetAxis("Mouse ScrollWheel") * -1 * zoomBarTrackSize, 10.0f);
						zoomEvent = true;			
					}
				}
			}

			if (SystemInfo.supportsGyroscope && target != null)
			{
				Transform cameraTransform = this.transform;
				// The camera is turned to the head pose only to read its yaw and pitch; the
				// rotation is overwritten before the frame ends.
				Cardboard.SDK.UpdateState();
				cameraTransform.rotation = Cardboard.SDK.HeadPose.Orientation;
				gyroX = cameraTransform.eulerAngles.y;
				gyroY = cameraTransform.eulerAngles.x;
				
				// Unwraps the previous angle across the 0/360 seam so the step stays small: last
				// yaw 350 and new yaw 5 make last -10 and a step of 15 degrees, not -345.
				if (lastGyroX < 90 && gyroX > 270) lastGyroX += 360;
				if (gyroX < 90 && lastGyroX > 270) lastGyroX -= 360;
				if (lastGyroY < 90 && gyroY > 270) lastGyroY += 360;				
				if (gyroY < 90 && lastGyroY > 270) lastGyroY -= 360;
				
				// In anaglyph mode head yaw adds to the orbit yaw as a delta, while head pitch
				// replaces it outright, only while acceleration y is below -0.2; pitch above 180
				// maps to negative, so 350 becomes -10.
				if (k.anaglyph.activated) 
				{
					desiredX += gyroX - lastGyroX;

					if (Input.acceleration.y < -0.2f)
					{
						if (gyroY < 180)
						{
							desiredY = gyroY;	
						}
						else
						{
							desiredY = gyroY - 360;					
						}	
					}	
				}				
				lastGyroX = gyroX;
				lastGyroY = gyroY;
			}

			// Zero or negative distance limits are raised to 0.01.
			if (zoomPositionMinimum <= 0) zoomPositionMinimum = 0.01f;
			if (zoomPositionMaximum <= 0) zoomPositionMaximum = 0.01f;

			// Free panning means panning on all three axes without a pan box, or a pan box with
			// positive scale on every axis.
			var freePanning = (panTarget == null && panning && panAxes.x && panAxes.y && panAxes.z) || (panTarget != null && panTarget.localScale.x > 0 && panTarget.localScale.y > 0 && panTarget.localScale.z > 0);

			if (!animatedTarget && freePanning)
			{
				// Shifts both distance limits by how much farther the current target is from the
				// camera than the original target. Example: limits 1 and 100 with the target 5
				// units farther give 6 and 105; the minimum never drops below a tenth of its Awake
				// value.
				float originalDistance = Vector3.Distance(GetOriginals().targetTransform.position, this.transform.position);
				float updatedDistance = Vector3.Distance(target.position, this.transform.position);

				zoomPositionMinimum = originalZoomPositionMinimum + (updatedDistance - originalDistance);
				zoomPositionMaximum = originalZoomPositionMaximum + (updatedDistance - originalDistance);
				if (zoomPositionMinimum < originalZoomPositionMinimum*0.1f) zoomPositionMinimum = originalZoomPositionMinimum*0.1f;
			}

			if (zoomMethod == ZoomMethod.Position)
			{
				// Position-mode desired distance is clamped here; the other modes clamp in
				// GetCurrentZoomValues.
				desiredDistance = Mathf.Clamp(desiredDistance, zoomPositionMinimum, zoomPositionMaximum);

				if (orbitZoom.x || orbitZoom.y) 
				{
					if (!(desiredDistance < zoomPositionMinimum) && !(desiredDistance > zoomPositionMaximum))
					{
						// The normalized desired distance picks an angle between the absolute
						// limits, and the desired angle moves halfway there each frame. Example:
						// limits 0 and 60 with the distance a quarter through its range aim at 15
						// degrees.
						float lerpFactor = GetTargetDistanceNormalized(true);
						if (orbitZoom.x && !freeOrbitOnX) 
						{
							float zoomedX = absOrbitMinimumX + (absOrbitMaximumX - absOrbitMinimumX) * lerpFactor;
							desiredX = Mathf.Lerp(desiredX, zoomedX, 0.5f);
						}
						
						if (orbitZoom.y && !freeOrbitOnY) 
						{
							float zoomedY = absOrbitMinimumY + (absOrbitMaximumY - absOrbitMinimumY) * lerpFactor;
							desiredY = Mathf.Lerp(desiredY, zoomedY, 0.5f);
						}
					}
				}
			}

			// Speed eases up from zero after each start or direction change instead of jumping.
			appliedRotationSpeed = Mathf.Lerp(appliedRotationSpeed, rotationSpeed, Time.deltaTime);

			// Clockwise lowers yaw, anticlockwise raises it.
			if (rotating && kGlobals.rotatingVisible && kGlobals.sceneStarted) desiredX += appliedRotationSpeed * Time.deltaTime * (rotationDirection != RotationDirection.AntiClockwise ? -1 : 1);
			if (!freeOrbitOnX)
			{
				float unclampedX = desiredX;
				// Reaching a yaw limit reverses the direction, so auto-rotation bounces between
				// the limits; a manual drag into a limit flips it too.
				desiredX = Mathf.Clamp(desiredX, absOrbitMinimumX, absOrbitMaximumX);
				if (desiredX != unclampedX) SwitchRotationDirection();
			}
			if (!freeOrbitOnY) desiredY = Mathf.Clamp(desiredY, absOrbitMinimumY, absOrbitMaximumY);

			// Eases current zoom values and refreshes zoomRate after this frame's desired values
			// are settled.
			GetCurrentZoomValues();

			// The target eases toward the pan destination by deltaTime times panDamping times 1.8;
			// panDamping zero or less moves it there at once.
			if (!animatedTarget && panSpeed > 0 && panRadius > 0 )
			{
				if (panDamping > 0)
				{
					target.position = Vector3.Lerp(target.position, temporaryTarget.transform.position, Time.deltaTime * panDamping * 1.8f);
				}
				else
				{
					target.position = temporaryTarget.transform.position;
				}
			}

			if (zoomTarget && zoomRate != lastZoomRate)
			{
				// Keeps both rates nonzero so the division below cannot divide by zero.
				if (zoomRate == 0) zoomRate += 0.001f;
				if (currentZoomRate == 0) currentZoomRate += 0.001f;

				float rateDifference;
				// While zoomed in at least as far as at the last pan, the destination is
				// zoomTarget itself; zooming out pulls it back toward the original target in
				// proportion. Example: pan at zoomRate 0.8, then zoom to 0.4: factor 0.5 places it
				// midway between original target and zoomTarget.
				if (currentZoomRate < zoomRate) rateDifference = 1.0f; else rateDifference = zoomRate / currentZoomRate;

				temporaryTarget.transform.position = Vector3.Lerp(originals.targetTransform.position, zoomTarget.position, rateDifference);
				temporaryTarget.transform.position = ClampPanningField(temporaryTarget.transform.position);
				lastZoomRate = zoomRate;
			}

			// Damping zero or less, or gyro-driven anaglyph mode, applies the desired angles
			// directly so head tracking has no lag.
			currentX = (orbitDamping <= 0 || (SystemInfo.supportsGyroscope && k.anaglyph.activated)) ? desiredX : Mathf.Lerp(currentX, desiredX, Time.deltaTime * orbitDamping);
			currentY = (orbitDamping <= 0 || (SystemInfo.supportsGyroscope && k.anaglyph.activated)) ? desiredY : Mathf.Lerp(currentY, desiredY, Time.deltaTime * orbitDamping);
			
			Quaternion rotation = Quaternion.Euler(currentY, currentX, 0.0f);

			if (animatedTarget)
			{
				// The target's rotation comes first, so the orbit angles are in the target's
				// frame, then enabled axes are pinned. GetDesiredRotation and GetUpdatedRotation
				// repeat this block, so changes must be mirrored there.
				rotation = target.rotation * rotation;
				
				if (animatedAxes.x) 
				{
					var eulerAngles = rotation.eulerAngles;
					eulerAngles.x = animatedAxes.value.x;
					rotation.eulerAngles = eulerAngles;
				}

				if (animatedAxes.y)
				{
					var eulerAngles = rotation.eulerAngles;
					eulerAngles.y = animatedAxes.value.y;
					rotation.eulerAngles = eulerAngles;
				}

				if (animatedAxes.z)					
				{
					var eulerAngles = rotation.eulerAngles;
					eulerAngles.z = animatedAxes.value.z;
					rotation.eulerAngles = eulerAngles;
				}
			}
		
			// The camera sits currentDistance behind the target along its viewing direction, so it
			// faces the target.
			Vector3 position = target.position - rotation * Vector3.forward * currentDistance;

			// Roll from the head pose is set after the position; changing only the z euler angle
			// leaves the forward direction as it is, so the camera still faces the target. In
			// LandscapeRight the pose is first turned 180 degrees about z.
			if (SystemInfo.supportsGyroscope && k.anaglyph.activated) 
			{
				if (Screen.orientation != ScreenOrientation.LandscapeRight) 
				{	var eulerAngles = rotation.eulerAngles;
					eulerAngles.z = Cardboard.SDK.HeadPose.Orientation.eulerAngles.z;
					rotation.eulerAngles = eulerAngles;		
				}
				else
				{
					float angleZ = (Cardboard.SDK.HeadPose.Orientation * Quaternion.Euler(0, 0, 180)).eulerAngles.z;
					var eulerAngles = rotation.eulerAngles;
					eulerAngles.z = angleZ;
					rotation.eulerAngles = eulerAngles;
				}
			}			
			
		
			transform.rotation = rotation;
			// Position-mode zoom takes effect through this position; field of view and
			// orthographic size are written to the camera below.
			SetPosition(position);

			switch(zoomMethod)
			{
				case ZoomMethod.FieldOfView:
					GetComponent<Camera>().fieldOfView = currentFieldOfView;
				break;
				
				case ZoomMethod.Orthographic:
					GetComponent<Camera>().orthographicSize = currentOrthographicSize;
				break;
			}

			// Sends the current raw value with the desired normalized one, then shows the zoom
			// bar.
			if (zoomEvent)
			{
				switch (zoomMethod)
				{
					case ZoomMethod.Position:
						kService.events.DoCameraZoom(currentDistance, GetTargetDistanceNormalized(true));
					break;

					case ZoomMethod.FieldOfView:
						kService.events.DoCameraZoom(currentFieldOfView, GetFieldOfViewNormalized(true));
					break;

					case ZoomMethod.Orthographic:
						kService.events.DoCameraZoom(currentOrthographicSize, GetOrthographicSizeNormalized(true));
					break;
				}
				kService.zoomBar.Show();
				zoomEvent = false;
			}

			// The bar follows the eased current value, so its thumb glides after the input.
			if (kService.zoomBar.enabled)
			{		
				switch(zoomMethod)
				{
					case ZoomMethod.Position:
						kService.zoomBar.SetValue(GetTargetDistanceNormalized(false));
					break;
					
					case ZoomMethod.FieldOfView:
						kService.zoomBar.SetValue(GetFieldOfViewNormalized(false));
					break;
					
					case ZoomMethod.Orthographic:
						kService.zoomBar.SetValue(GetOrthographicSizeNormalized(false));
					break;
				}
			}
		}

		StoreNewAxes();
	}

	/// <summary>
	/// Scales a touch movement by this frame's time over the touch's own sample time, so movement
	/// per frame stays even. Example: frame 0.016 s and touch 0.032 s give weight 0.5. A zero, NaN
	/// or infinite weight falls back to 1.
	/// </summary>
	public virtual Vector2 GetTouchDeltaPosition(Touch touch, bool weightPosition)
	{
		float weight = 1.0f;
		if (weightPosition)
		{
			weight = Time.deltaTime / touch.deltaTime;
			if (weight == 0 || Single.IsNaN(weight) || Single.IsInfinity(weight)) weight = 1;
		}
		return touch.deltaPosition * weight;
	}

	/// <summary>
	/// Restarting speed from zero makes the reversed rotation ease up again.
	/// </summary>
	public virtual void SwitchRotationDirection()
	{
		if (rotationDirection == RotationDirection.Clockwise) rotationDirection = RotationDirection.AntiClockwise; else rotationDirection = RotationDirection.Clockwise;
		appliedRotationSpeed = 0;
	}

	/// <summary>
	/// Eases the active method's current value toward the desired one by deltaTime times
	/// zoomDamping, clamps it, then recomputes zoomRate. Example in Position mode: original
	/// distance 10 and minimum 1 give zoomRate 0 at 10, 1 at 1 and about -1.11 at 20.
	/// </summary>
	public virtual void GetCurrentZoomValues()
	{
		switch(zoomMethod)
		{
			case ZoomMethod.Position:
				currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDamping);
				currentDistance = Mathf.Clamp(currentDistance, zoomPositionMinimum, zoomPositionMaximum);
				zoomDistance = currentDistance;
				zoomRate = (originalZoomDistance - desiredDistance) / (originalZoomDistance - zoomPositionMinimum);
			break;

			case ZoomMethod.FieldOfView:
				desiredFieldOfView = Mathf.Clamp(desiredFieldOfView, zoomFieldOfViewMinimum, zoomFieldOfViewMaximum);
				currentFieldOfView = Mathf.Lerp(currentFieldOfView, desiredFieldOfView, Time.deltaTime * zoomDamping);
				currentFieldOfView = Mathf.Clamp(currentFieldOfView, zoomFieldOfViewMinimum, zoomFieldOfViewMaximum);
				zoomRate = (originals.fieldOfView - desiredFieldOfView) / (originals.fieldOfView - zoomFieldOfViewMinimum);
			break;
	
			case ZoomMethod.Orthographic:
				desiredOrthographicSize = Mathf.Clamp(desiredOrthographicSize, zoomOrthographicMinimum, zoomOrthographicMaximum);
				currentOrthographicSize = Mathf.Lerp(currentOrthographicSize, desiredOrthographicSize, Time.deltaTime * zoomDamping);
				currentOrthographicSize = Mathf.Clamp(currentOrthographicSize, zoomOrthographicMinimum, zoomOrthographicMaximum);
				zoomRate = (originals.orthographicSize - desiredOrthographicSize) / (originals.orthographicSize - zoomOrthographicMinimum);
			break;
		}
	}

	/// <summary>
	/// Returns the target to its original pose and resyncs every current/desired pair from the
	/// camera after it re-faces the target, so nothing eases afterward. The pan destination moves
	/// onto the target so it does not pull it away again, and zoomTarget returns to its Awake
	/// position.
	/// </summary>
	public override void ResetCamera()
	{
		base.ResetCamera();
		zoomEvent = false;

		target.position = originals.targetTransform.position;
		target.rotation = originals.targetTransform.rotation;
		rotationGestureStarted = false;

		LookAtTarget();

		currentX = this.transform.eulerAngles.y;
		currentY = this.transform.eulerAngles.x;

		desiredX = currentX;
		desiredY = currentY;

		zoomDistance = Vector3.Distance(this.transform.position, target.position);

		currentDistance = zoomDistance;
		desiredDistance = zoomDistance;

		currentFieldOfView = GetComponent<Camera>().fieldOfView;
		desiredFieldOfView = GetComponent<Camera>().fieldOfView;

		// Orthographic size comes from the stored originals, while field of view is read from the
		// camera.
		currentOrthographicSize = originals.orthographicSize;
		desiredOrthographicSize = originals.orthographicSize;

		temporaryTarget.transform.position = target.position;
		temporaryTarget.transform.rotation = target.rotation;
		
		GetCurrentZoomValues();

		lastZoomRate = zoomRate;
		currentZoomRate = 1.0f;

		if (zoomTarget) zoomTarget.transform.position = originalZoomTargetPosition;
	}

	/// <summary>
	/// desired picks the input-driven value, otherwise the eased one on screen; the getters below
	/// use the same switch.
	/// </summary>
	public virtual Vector2 GetPosition(bool desired)
	{
		return (desired) ? new Vector2(desiredX, desiredY) : new Vector2(currentX, currentY);
	}

	public virtual float GetTargetDistance(bool desired)
	{
		return (desired) ? desiredDistance : currentDistance;
	}

	/// <summary>
	/// Normalized against the live distance limits, which panning can shift.
	/// </summary>
	public virtual float GetTargetDistanceNormalized(bool desired)
	{
		return kUtils.NormalizeMinMax((desired) ? desiredDistance : currentDistance, zoomPositionMinimum, zoomPositionMaximum);
	}

	public virtual float GetFieldOfView(bool desired)
	{
		return (desired) ? desiredFieldOfView : currentFieldOfView;
	}

	public virtual float GetFieldOfViewNormalized(bool desired)
	{
		return kUtils.NormalizeMinMax((desired) ? desiredFieldOfView : currentFieldOfView, zoomFieldOfViewMinimum, zoomFieldOfViewMaximum);
	}

	public virtual float GetOrthographicSize(bool desired)
	{
		return (desired) ? desiredOrthographicSize : currentOrthographicSize;
	}

	public virtual float GetOrthographicSizeNormalized(bool desired)
	{
		return kUtils.NormalizeMinMax((desired) ? desiredOrthographicSize : currentOrthographicSize, zoomOrthographicMinimum, zoomOrthographicMaximum);
	}

	/// <summary>
	/// Where the camera ends up once easing finishes.
	/// </summary>
	public virtual Vector3 GetDesiredPosition()
	{
		return target.position - GetDesiredRotation() * Vector3.forward * desiredDistance;
	}

	public virtual Quaternion GetDesiredRotation()
	{
		Quaternion rotation = Quaternion.Euler(desiredY, desiredX, 0.0f);

		if (animatedTarget)
		{
			rotation = target.rotation * rotation;
			
			if (animatedAxes.x) 
			{
				var eulerAngles = rotation.eulerAngles;
				eulerAngles.x = animatedAxes.value.x;
				rotation.eulerAngles = eulerAngles;
			}

			if (animatedAxes.y)
			{
				var eulerAngles = rotation.eulerAngles;
				eulerAngles.y = animatedAxes.value.y;
				rotation.eulerAngles = eulerAngles;
			}

			if (animatedAxes.z)					
			{
				var eulerAngles = rotation.eulerAngles;
				eulerAngles.z = animatedAxes.value.z;
				rotation.eulerAngles = eulerAngles;
			}
		}

		return rotation;
	}

	public override Vector3 GetUpdatedPosition()
	{
		return target.position - GetUpdatedRotation() * Vector3.forward * currentDistance;
	}

	public override Quaternion GetUpdatedRotation()
	{
		Quaternion rotation = Quaternion.Euler(currentY, currentX, 0.0f);

		if (animatedTarget)
		{
			rotation = target.rotation * rotation;
			
			if (animatedAxes.x) 
			{
				var eulerAngles = rotation.eulerAngles;
				eulerAngles.x = animatedAxes.value.x;
				rotation.eulerAngles = eulerAngles;
			}

			if (animatedAxes.y)
			{
				var eulerAngles = rotation.eulerAngles;
				eulerAngles.y = animatedAxes.value.y;
				rotation.eulerAngles = eulerAngles;
			}

			if (animatedAxes.z)					
			{
				var eulerAngles = rotation.eulerAngles;
				eulerAngles.z = animatedAxes.value.z;
				rotation.eulerAngles = eulerAngles;
			}
		}

		return rotation;
	}

	/// <summary>
	/// The original camera rotation composed with the target's current rotation, at the original
	/// camera-to-target distance from the target's current position.
	/// </summary>
	public override Vector3 GetUpdatedOriginalPosition()
	{
		float originalZoomDistance = Vector3.Distance(originals.cameraTransform.position, originals.targetTransform.position);
		return target.position - GetUpdatedOriginalRotation() * Vector3.forward * originalZoomDistance;
	}

	public override Quaternion GetUpdatedOriginalRotation()
	{
		return target.rotation * originals.cameraTransform.rotation;
	}

	/// <summary>
	/// Resets the applied speed so rotation eases in, and syncs lastRotating so LateUpdate does not
	/// treat this as a direct change.
	/// </summary>
	public virtual void SetRotating(Boolean _rotating, Boolean notifyControl)
	{
		if (notifyControl) kService.control.SetRotating(_rotating, SenderType.Value);
	
		rotating = _rotating;
		lastRotating = _rotating;
		appliedRotationSpeed = 0;
	}

	public virtual void SetRotating(Boolean _rotating)
	{
		SetRotating(_rotating, true);
	}
	
	/// <summary>
	/// Syncing lastPanning stops LateUpdate from calling this again for the same change.
	/// </summary>
	public virtual void SetPanning(Boolean _panning, Boolean notifyControl)
	{
		if (notifyControl) kService.control.SetPanning(_panning, SenderType.Value);
		
		panning = _panning;
		lastPanning = _panning;
	}

	
	public virtual void SetPanning(Boolean _panning)
	{
		SetPanning(_panning, true);
	}

	/// <summary>
	/// Resyncs desired values to what the camera shows after something else moved it, so the orbit
	/// continues from there instead of easing back; yaw and pitch keep their current values, the
	/// rest is read fresh.
	/// </summary>
	public override void UpdateDesiredVariables()
	{
		zoomEvent = false;

		desiredX = currentX;
		desiredY = currentY;

		zoomDistance = Vector3.Distance(this.transform.position, target.position);

		currentDistance = zoomDistance;
		desiredDistance = zoomDistance;

		currentFieldOfView = GetComponent<Camera>().fieldOfView;
		desiredFieldOfView = GetComponent<Camera>().fieldOfView;

		currentOrthographicSize = GetComponent<Camera>().orthographicSize;
		desiredOrthographicSize = GetComponent<Camera>().orthographicSize;

		base.UpdateDesiredVariables();
	}

	/// <summary>
	/// Vertical input lowers pitch. In the default method a drag across the whole screen turns
	/// fullSwipeRotation degrees times the speed factor, so the angle per pixel does not depend on
	/// resolution.
	/// </summary>
	protected virtual void DoOrbit(float xAxis, float yAxis, float multiplier)
	{
		if (oldOrbitMethod)
		{
			desiredX += xAxis * orbitSpeedX * multiplier;
			desiredY -= yAxis * orbitSpeedY * multiplier;
		}
		else
		{
			float speedX = 1.0f, speedY = 1.0f;

			// X limits -45 and 45 give min(360, 180)/360 = 0.5, so a full swipe turns 110 degrees;
			// Y limits -30 and 30 give 60/180. Unlimited axes keep 1.
			if (autoSpeedSetup)
			{
				float truncatedLimitX = 360;
				float rangeLimitX = 360;
				if (orbitMaximumX != 0 || orbitMinimumX != 0) rangeLimitX = Mathf.Min(360, (orbitMaximumX - orbitMinimumX)*2);
				speedX = rangeLimitX / truncatedLimitX;

				float truncatedLimitY = 180;
				float rangeLimitY = 180;
				if (orbitMaximumY != 0 || orbitMinimumY != 0) rangeLimitY = orbitMaximumY - orbitMinimumY;
				speedY = rangeLimitY / truncatedLimitY;
			}
			else
			{
				// Default speeds 250 and 200 give a factor of 1.
				speedX = orbitSpeedX / 250.0f;
				speedY = orbitSpeedY / 200.0f;
			}

			desiredX += fullSwipeRotation * (xAxis / Screen.width) * speedX;
			desiredY -= fullSwipeRotation * (yAxis / Screen.height) * speedY;
		}
	}

	/// <summary>
	/// Moves the active method's desired value by the input's share of zoomBarTrackSize times the
	/// limit range. Example: input 50 on a 500 track with distance limits 1 and 100 lowers
	/// desiredDistance by 9.9. Clamping happens later in the frame.
	/// </summary>
	protected virtual void DoZoom(float yAxis, float multiplier)
	{
		float limitRange = 0;

		switch(zoomMethod)
		{
			case ZoomMethod.Position:
				limitRange = (zoomPositionMaximum - zoomPositionMinimum);
				desiredDistance -= (yAxis / zoomBarTrackSize) * limitRange;
			break;

			case ZoomMethod.FieldOfView:
				limitRange = (zoomFieldOfViewMaximum - zoomFieldOfViewMinimum);
				desiredFieldOfView -= (yAxis / zoomBarTrackSize) * limitRange;
			break;

			case ZoomMethod.Orthographic:
				limitRange = (zoomOrthographicMaximum - zoomOrthographicMinimum);
				desiredOrthographicSize -= (yAxis / zoomBarTrackSize) * limitRange;
			break;
		}
	}

	/// <summary>
	/// Moves the pan destination, not the target: aligned with the camera, it slides along the
	/// camera's right and up, opposite to the input sign.
	/// </summary>
	protected virtual void DoPan(float xAxis, float yAxis, float multiplier)
	{
		Vector3 tempTargetPosition = temporaryTarget.transform.position;

		temporaryTarget.transform.rotation = this.transform.rotation;

		temporaryTarget.transform.Translate(Vector3.right * -xAxis * panSpeed * multiplier);
		temporaryTarget.transform.Translate(this.transform.up * -yAxis * panSpeed * multiplier, Space.World);

		if (panTarget)
		{
			// Parenting under panTarget lets the clamp work in its local space, so the box turns
			// and scales with panTarget; the parent is restored straight after.
			Transform originalParent = temporaryTarget.transform.parent;

			temporaryTarget.transform.parent = panTarget.transform;

			Vector3 minV = Vector3.up * -panRadius + Vector3.right * -panRadius + Vector3.forward * -panRadius;
			Vector3 maxV = Vector3.up * panRadius + Vector3.right * panRadius + Vector3.forward * panRadius;

			temporaryTarget.transform.localPosition = ClampVector3(temporaryTarget.transform.localPosition, minV, maxV);

			temporaryTarget.transform.parent = originalParent;
		}
		else
		{
			// Without a pan box, disabled axes return to their pre-pan values before the cube
			// around the original target applies.
			if (!panAxes.x)
			{
				var position = temporaryTarget.transform.position;
				position.x = tempTargetPosition.x;
				temporaryTarget.transform.position = position;
			}
			if (!panAxes.y) 		
			{
				var position = temporaryTarget.transform.position;
				position.y = tempTargetPosition.y;
				temporaryTarget.transform.position = position;
			}
			if (!panAxes.z) 					
			{
				var position = temporaryTarget.transform.position;
				position.z = tempTargetPosition.z;
				temporaryTarget.transform.position = position;
			}

			temporaryTarget.transform.position = ClampPanningField(temporaryTarget.transform.position);
		}

		// zoomTarget follows the pan destination, and the current zoomRate is kept so LateUpdate
		// can scale the pan back when zooming out.
		if (zoomTarget)
		{
			zoomTarget.transform.position = temporaryTarget.transform.position;
			currentZoomRate = zoomRate;
		}
	}

	/// <summary>
	/// Cube of half-size panRadius around the permanent original target: at the origin with
	/// panRadius 25, every coordinate stays in -25..25.
	/// </summary>
	protected virtual Vector3 ClampPanningField(Vector3 vector)
	{
		Vector3 minV = permanentOriginals.targetTransform.position - Vector3.one * panRadius;
		Vector3 maxV = permanentOriginals.targetTransform.position + Vector3.one * panRadius;
		return ClampVector3(vector, minV, maxV);
	}

	protected virtual Vector3 ClampVector3(Vector3 vector, Vector3 minimum, Vector3 maximum)
	{
		Vector3 clampedVector = vector;
		clampedVector.x = Mathf.Clamp(vector.x, minimum.x, maximum.x);
		clampedVector.y = Mathf.Clamp(vector.y, minimum.y, maximum.y);
		clampedVector.z = Mathf.Clamp(vector.z, minimum.z, maximum.z);
		return clampedVector;
	}

	/// <summary>
	/// Reads drag speed from the lag between current and desired yaw. Rotation stops when the lag
	/// exceeds the stop threshold against its direction, or starts in the drag direction above the
	/// start threshold; either disarms the gesture. rotating is set directly, so next frame's
	/// change check calls SetRotating, which notifies the control service and resets speed.
	/// </summary>
	protected virtual void DoRotationGesture()
	{
		if (rotationGesture)
		{
			if (rotationGestureStarted)
			{
				if (Mathf.Abs(currentX - desiredX) > rotationGestureStopSpeed && rotating)
				{
					if (rotationDirection == RotationDirection.Clockwise && (currentX - desiredX < 0))
					{
						rotating = false;
						rotationGestureStarted = false;
					}
					else if (rotationDirection == RotationDirection.AntiClockwise && (currentX - desiredX > 0))
					{
						rotating = false;
						rotationGestureStarted = false;
					}
				}
				else if (Mathf.Abs(currentX - desiredX) > rotationGestureStartSpeed && !rotating)
				{
					rotating = true;
					rotationGestureStarted = false;
					if (currentX - desiredX < 0) rotationDirection = RotationDirection.AntiClockwise; else rotationDirection = RotationDirection.Clockwise;
				}
			}
		}
	}

	/// <summary>
	/// Places the pan destination at the target with the camera's rotation and hands it to the
	/// temporary-object service under this object's name.
	/// </summary>
	protected virtual void CreateTemporaryTarget()
	{
		if (target)
		{
			// Temporary target (needed to implement Camera Orbit's pan):
			temporaryTarget = new GameObject(kConstants.TEMPORARY_TARGET_OBJECT);
			temporaryTarget.transform.position = target.position;
			temporaryTarget.transform.rotation = this.transform.rotation;
			kService.temporary.Attach(temporaryTarget, gameObject.name);
		}
	}

	protected virtual void LookAtTarget()
	{
		if (target) this.transform.LookAt(target);
	}

	protected virtual void SetupOrbitMinMaxVariables()
	{
		SetupOrbitMinMaxVariables(false);
	}

	/// <summary>
	/// Adds the original camera's euler angles to the offsets: yaw 30 with X limits -45 and 45
	/// gives -15..75. Storing the last values ends LateUpdate's change detection.
	/// </summary>
	protected virtual void SetupOrbitMinMaxVariables(Boolean clampVariables)
	{
		if (clampVariables)
		{
			orbitMinimumX = Mathf.Clamp(orbitMinimumX, -360.0f, 0);
			orbitMaximumX = Mathf.Clamp(orbitMaximumX, 0, 360.0f);
			orbitMinimumY = Mathf.Clamp(orbitMinimumY, -360.0f, 0);
			orbitMaximumY = Mathf.Clamp(orbitMaximumY, 0, 360.0f);
		}

		freeOrbitOnX = (orbitMinimumX == 0 && orbitMaximumX == 0);
		freeOrbitOnY = (orbitMinimumY == 0 && orbitMaximumY == 0);
		
		Vector3 cameraEulerAngles = originals.cameraTransform.eulerAngles;
		
		absOrbitMinimumX = cameraEulerAngles.y + orbitMinimumX;
		absOrbitMaximumX = cameraEulerAngles.y + orbitMaximumX;
		absOrbitMinimumY = cameraEulerAngles.x + orbitMinimumY;
		absOrbitMaximumY = cameraEulerAngles.x + orbitMaximumY;

		lastOrbitMinimumX = orbitMinimumX;
		lastOrbitMaximumX = orbitMaximumX;
		lastOrbitMinimumY = orbitMinimumY;
		lastOrbitMaximumY = orbitMaximumY;
	}

	/// <summary>
	/// Stops auto-rotation only while this component is enabled.
	/// </summary>
	public virtual void OnHintShow(object[] @params)
	{
		if (this.enabled) if (rotating) SetRotating(false, true);
	}

	/// <summary>
	/// params[1] holds the axis input as a boxed float; it goes through DoZoom like mouse input.
	/// </summary>
	public virtual void OnSetCameraZoomByAxes(object[] @params)
	{
		if (zoom)
		{
			float axisInput = RuntimeServices.UnboxSingle(@params[1]);
			switch(zoomMethod)
			{
				case ZoomMethod.Position:
					DoZoom(axisInput, 0.025f);
				break;
			
				case ZoomMethod.FieldOfView:
					DoZoom(axisInput, 0.015f);
				break;
	
				case ZoomMethod.Orthographic:
					DoZoom(axisInput, 0.015f);
				break;
			}
			zoomEvent = true;
		}
	}

	/// <summary>
	/// Track length is the skin's zoom bar height minus the menu button, margins and thumb; the
	/// bottom margin is left out while the menu button and popup menu show. Without a skin the
	/// previous value stays.
	/// </summary>
	public override void OnGUI()
	{
		if (k.skinManager.GetCurrentGUISkin())
		{
			GUIStyle zoomBarStyle = kService.skinManager.GetCurrentGUISkin().GetStyle("Zoom Bar");
			GUIStyle menuButtonStyle = kService.skinManager.GetCurrentGUISkin().GetStyle("Menu Button");
			float menuButtonHeight = menuButtonStyle.fixedHeight + menuButtonStyle.margin.top + menuButtonStyle.margin.bottom;
			float zoomBarRenderHeight = kScreen.rect.height * k.zoom.rectRelativeHeight - menuButtonHeight - zoomBarStyle.margin.top - ((kGlobals.menuButtonVisible && kService.popupMenu.popupMenuEnabled) ? 0 : zoomBarStyle.margin.bottom);
			float thumbRenderHeight = zoomBarRenderHeight * k.zoomBar.thumbRelativeHeight;
			zoomBarTrackSize = zoomBarRenderHeight - thumbRenderHeight;
		}
	}

	/// <summary>
	/// On gyro devices, switches the reference field of view between the VR constant and the
	/// permanent original, raising the maximum so the new value stays in range, and applies it.
	/// </summary>
	public override void OnSetAnaglyph(object[] @params)
	{
		base.OnSetAnaglyph(@params);
		Boolean anaglyph = RuntimeServices.UnboxBoolean(@params[0]);
		
		if (SystemInfo.supportsGyroscope)
		{
			originals.fieldOfView = (!anaglyph) ? permanentOriginals.fieldOfView : kConstants.CAMERA_VR_FOV;
			zoomFieldOfViewMaximum = Mathf.Max(originals.fieldOfView, zoomFieldOfViewMaximum);
			
			GetComponent<Camera>().fieldOfView = originals.fieldOfView;
		}
	}

	/// <summary>
	/// params[1] is the camera being switched to; only a switch to this one matters.
	/// </summary>
	public virtual void OnBeforeCameraChange(object[] @params)
	{
		kCameraControl to = @params[1] as kCameraControl;

		if (to == this)
		{
			if (SystemInfo.supportsGyroscope && k.anaglyph.activated) originals.fieldOfView = kConstants.CAMERA_VR_FOV;
		}
	}

	public override void Main()
	{

	}
}
