/*
 * Moves a CharacterController and turns the attached camera in first person, either from axis,
 * joystick or drag input or by walking on its own toward a clicked floor or wall point. After the
 * scene starts, each LateUpdate first shows or fades the auto-walk icon on gyroscope devices. It
 * then runs either the click-to-walk steering while isWalking is set, or manual movement with
 * damped yaw and pitch toward the desired angles. WalkTo records the start and target of a walk.
 * StopWalking clears them and calls UpdateLocalEulerAngles, which rebuilds the current and desired
 * angles from the transform so manual looking resumes without a jump. ResetCamera puts the
 * controller back at the pose captured by StoreControllerOriginals.
 */
using System;
using UnityEngine;

/**
 * Represents a first-person camera.
 */
[AddComponentMenu("Teltatix Assets NG/Cameras/CameraFirstPerson")]
[System.Serializable]
public class kCameraFirstPerson : kCameraControl {

	/**
	 * @property controller
	 * The Character Controller element.
	 */
	public CharacterController controller;
	
	/**
	 * @property damping
	 * The damping of the rotation.
	 */
	public float damping = 7f;

	/**
	 * @property gravity
	 * The gravity.
	 */
	public float gravity = 20f;
	
	/**
	 * @property jumpSpeed
	 * The speed of the jump.
	 */
	public float jumpSpeed;
	
	/**
	 * @property lookMinimumX
	 * The minimum amount on the X axis that the camera can rotate.
	 */
	public float lookMinimumX = -360f;

	/**
	  * @property lookMaximumX
	 * The maximum amount on the X axis that the camera can rotate.
	 */
	public float lookMaximumX = 360f;
	
	/**
	 * @property lookMinimumY
	 * The minimum amount on the Y axis that the camera can rotate.
	 */
	public float lookMinimumY = -60f;

	/**
	 * @property lookMaximumY
	 * The maximum amount on the Y axis that the camera can rotate.
	 */
	public float lookMaximumY = 60f;

	/**
	 * @property turnSpeed
	 * The speed of the turn.
	 */
	public float turnSpeed = 5f;
	
	/**
	 * @property walkSpeed
	 * The speed of the walking.
	 */
	public float walkSpeed = 5f;
	/**
	 * @property clickSettings
	 * The settings for the clicking movement.
	 */
	public FpsClickSettings clickSettings = new FpsClickSettings();

	
	/// <summary>
	/// Controller position and rotation, captured in Awake and UpdateCameraOriginals and written
	/// back by ResetCamera.
	/// </summary>
	private ControllerOriginalsStruct controllerOriginals = new ControllerOriginalsStruct();

	/// <summary>
	/// Target yaw (X) and pitch (Y) in degrees, relative to permanentOriginals; pitch is applied
	/// negated on the Euler x axis, so positive Y looks up.
	/// </summary>
	private float desiredRotationX;
	private float desiredRotationY;
	
	/// <summary>
	/// The angles actually applied to the transform; each frame they move toward the desired angles
	/// by a damped Lerp.
	/// </summary>
	private float currentRotationX;
	private float currentRotationY;
	
	/// <summary>
	/// Updated from CollisionFlags.Below after every Move. Horizontal motion is recomputed only
	/// while grounded, so in the air the last horizontal velocity carries on while gravity builds
	/// up in moveDirection.y.
	/// </summary>
	private bool grounded;
	private Vector3 moveDirection = Vector3.zero;
	
	/// <summary>
	/// Set by OnJoystickMoveTurn; while either value is nonzero they replace the keyboard axes for
	/// moving and turning.
	/// </summary>
	private bool externalControlled;
	private float externalMove;
	private float externalTurn;
	
	/// <summary>
	/// Start position, target position and start rotation of the current click walk.
	/// </summary>
	private WalkingStruct walkingStruct = new WalkingStruct();
	
	private bool isWalking;

	/// <summary>
	/// Freeze state seen in the previous frame; the joystick and arrow are toggled only when
	/// freezed changes.
	/// </summary>
	private bool lastFreezed;
	
	/// <summary>
	/// smoothTime drives the SmoothStep turn toward the walk heading; timeoutTime is the last
	/// moment the controller moved faster than the velocity threshold.
	/// </summary>
	private float smoothTime;
	private float timeoutTime;
	
	/// <summary>
	/// Press position and time of a pending click; the click fires once clickDelay has passed while
	/// the pointer stays within clickDistance of the press.
	/// </summary>
	private bool clicked;
	private float clickTime;
	private Vector2 clickPosition = Vector3.zero;

	/// <summary>
	/// toggleMove flips each time the pitch rises past toggleMoveAngle degrees (looking down); the
	/// icon fades in over the toggleMoveFadeAngle degrees below that; lastXAngle is last frame's
	/// pitch, used to detect the crossing.
	/// </summary>
	private bool toggleMove = false;
	private float toggleMoveAngle = 70f;
	private float toggleMoveFadeAngle = 20f;
	private float lastXAngle;

	/// <summary>
	/// Distance from the camera to the floor below it, or the controller height if no floor is hit.
	/// </summary>
	private float controllerHeight;

	private bool autoWalkIconVisible = false;
	private bool autoWalkIconFading = false;

	private GameObject autoWalkIconObject;
	private Material autoWalkIconEnabledMaterial;
	private Material autoWalkIconDisabledMaterial;

	/**
	 * @internal
	 */
	public override void Awake() {
		// The icon exists only on gyroscope devices; elsewhere autoWalkIconObject stays null and
		// the null checks later skip all icon work.
		if (SystemInfo.supportsGyroscope) {
			// Create Auto Walk Icon.
			autoWalkIconEnabledMaterial = (Material)Instantiate(Resources.Load("Materials/Auto Walk Icon Enabled", typeof(Material)));
			autoWalkIconDisabledMaterial = (Material)Instantiate(Resources.Load("Materials/Auto Walk Icon Disabled", typeof(Material)));
			autoWalkIconObject = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Auto Walk Icon/Auto Walk Icon", typeof(GameObject)));
			if (autoWalkIconObject != null) {
				// The icon starts visible only if this camera is already the current one.
				autoWalkIconVisible = k.cameraManager.GetCurrentCamera() == this;
				autoWalkIconObject.SetActive(autoWalkIconVisible);
				autoWalkIconObject.name = "Auto Walk Icon";
				if (controller != null) {
					autoWalkIconObject.transform.parent = controller.transform;
					controllerHeight = controller.height;
					float orbSize = controller.height * 0.1f;
					Ray controllerRay = new Ray(transform.position, Vector3.down);
					RaycastHit controllerHit = new RaycastHit();
					// Drop the icon onto the floor below the camera and size it from the ground
					// run seen at toggleMoveAngle: sqrt(slant² − d²) equals d/tan(70°). For d =
					// 1.7 the run is about 0.62, giving orbSize ≈ 0.124.
					if (Physics.Raycast(controllerRay, out controllerHit, Mathf.Infinity, clickSettings.floorLayer)) {
						controllerHeight = controllerHit.distance;
						float slantDistance = controllerHit.distance / Mathf.Sin(toggleMoveAngle*Mathf.PI/180);
						orbSize = 0.2f * Mathf.Sqrt(Mathf.Pow(slantDistance, 2) - Mathf.Pow(controllerHit.distance, 2));
						autoWalkIconObject.transform.position = new Vector3(transform.position.x, transform.position.y-controllerHit.distance, transform.position.z);
					} else {
						// With no floor hit, the icon sits at the bottom of the capsule in
						// controller space and keeps the size of 10% of the height.
						autoWalkIconObject.transform.localPosition = new Vector3(0, controller.center.y - controller.height/2f, 0);
					}
					// The icon is parented to the controller, so its local scale is divided by the
					// controller's scale to give a world size of orbSize.
					autoWalkIconObject.transform.localScale = new Vector3(orbSize / controller.transform.localScale.x, orbSize / controller.transform.localScale.y, orbSize / controller.transform.localScale.z);
					int firstCullingLayer = GetFirstCullingLayer();
					// A negative result from GetFirstCullingLayer falls back to the camera's own
					// layer.
					autoWalkIconObject.layer = firstCullingLayer <= -1 ? this.gameObject.layer : firstCullingLayer;
				}
			}
		}

		base.Awake();

		// Seeds the change check so the first LateUpdate does not toggle the joystick and arrow.
		lastFreezed = freezed;

		// Without a controller, Awake returns before the look limits are clamped and before the
		// joystick flag is added.
		if (!controller) {
			Debug.LogError(kLogMessages.ERR_CAM_FPS_NOCONTROLLER, this);
			return;
		}
		
		if (controller)
			StoreControllerOriginals();

		// Keeps each minimum within [-360, 0] and each maximum within [0, 360]. If either limit of
		// an axis stays at ±360, that axis is not clamped in LateUpdate.
		lookMinimumX = Mathf.Clamp(lookMinimumX, -360, 0);
		lookMaximumX = Mathf.Clamp(lookMaximumX, 0, 360);
		lookMinimumY = Mathf.Clamp(lookMinimumY, -360, 0);
		lookMaximumY = Mathf.Clamp(lookMaximumY, 0, 360);

		this.AddFlag(CameraFlag.JoystickNavigated);
	}
	
	/**
	 * @internal
	 */
	public override void Start() {
		base.Start();
	}
	
	/**
	 * @internal
	 */
	public override void LateUpdate() {
		
		// Nothing runs until the scene has started.
		if (kGlobals.sceneStarted) {
			
			// Outside flights and fades, icon visibility follows anaglyph mode.
			if (SystemInfo.supportsGyroscope && !k.cameraManager.IsFlying() && !k.cameraManager.IsFading()) {

				if (k.anaglyph.activated && !autoWalkIconVisible) {
					autoWalkIconObject.SetActive(true);
					autoWalkIconVisible = true;
				} else if (!k.anaglyph.activated && autoWalkIconVisible) {
					autoWalkIconObject.SetActive(false);
					autoWalkIconVisible = false;
				}
			}
			
			if (autoWalkIconObject != null && autoWalkIconVisible) {
				// The alpha fades in only while looking down (pitch below 180). With 70/20, the
				// pitch is clamped to [50, 70], then 50 is subtracted and the result divided by
				// 20: a pitch of 60 gives 0.5, 50 or less gives 0, and 70 or more gives 1.
				if (transform.rotation.eulerAngles.x < 180) {
					float fadingFactor = (Mathf.Clamp(transform.rotation.eulerAngles.x, toggleMoveAngle - toggleMoveFadeAngle, toggleMoveAngle) - (toggleMoveAngle - toggleMoveFadeAngle)) / toggleMoveFadeAngle;
					Color orbColor = autoWalkIconObject.renderer.material.color;
					orbColor.a = fadingFactor;
					autoWalkIconObject.renderer.material.color = orbColor;
				}
			}
			
			StoreOldAxes();

			// The joystick and click arrow are attached only on unfrozen frames outside a flight
			// or fade.
			if (lastFreezed != freezed) {
				if (!isFlying && !isFading && !freezed) {
					SetVirtualJoystickEnabled(true);
					SetFpsClickArrowEnabled(true);
				} else {
					SetVirtualJoystickEnabled(false);
					SetFpsClickArrowEnabled(false);
				}

				lastFreezed = freezed;
			}

			// Movement runs only when nothing else drives the camera and the controller is active.
			if (!isFlying && !isFading && !freezed && controller && controller.gameObject.activeInHierarchy) {
				CollisionFlags flags = 0;

				if (clickSettings.enabled) {

					/* - CLICK -------------------------------------------- */

					bool click = false;

					// MOUSE BUTTON DOWN
					if (Input.GetButtonDown("Fire1") && !clicked && kService.input.IsMouseFree()) {
						clicked = true;
						clickPosition = Input.mousePosition;
						clickTime = Time.time;
					}

					// CLICKING
					if (clicked) {
						// How far the pointer has moved from the press point; moving clickDistance
						// or more cancels the click.
						float distance = Vector2.Distance(Input.mousePosition, clickPosition);

						if (distance >= clickSettings.clickDistance) {
							clicked = false;
						} else if (distance < clickSettings.clickDistance && Time.time - clickTime > clickSettings.clickDelay) {
							clicked = false;
							// Clears the axes and buttons for the rest of the frame, so the same
							// press does not also count as a drag in the interrupt check below.
							Input.ResetInputAxes();
							click = true;
						}
					}

					// INTERRUPT
					if ((isWalking && (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0 || Input.GetButton("Turn") || Input.GetButton("Jump"))) ||
						(Input.GetButton("Fire1") && kService.input.IsMouseOnScreen() && (GetInputAxisX() != 0 || GetInputAxisY() != 0))) {
						// Any manual move, turn, jump or mouse drag ends the walk and drops the
						// click that was about to fire.
						click = false;
						StopWalking(true);
					}

					if (click) {
						// The ray goes through the press position, not the current pointer
						// position.
						Ray ray = GetComponent<Camera>().ScreenPointToRay(clickPosition);
						RaycastHit clickHit = new RaycastHit();
						
						Vector3 clickPoint = Vector3.zero;
						Vector3 intermediatePoint = Vector3.zero;

						int floorLayer = clickSettings.floorLayer;
						int wallLayer = clickSettings.wallLayer;

						LayerMask mask = floorLayer | wallLayer;

						if (Physics.Raycast(ray, out clickHit, Mathf.Infinity, mask)) {
							// Bit test on the layer masks: a hit on layer 8 with floorLayer = 256
							// gives 256 >> 8 = 1, so it counts as floor.
							if ((floorLayer >> clickHit.collider.gameObject.layer & 1) == 1) {
								// Moves the floor hit floorDistance away from a point lifted by
								// CAMERA_FPS_Y_MODIFIER above it, along the vertical through the
								// hit.
								clickPoint = OffsetVector(clickHit.point, new Vector3(clickHit.point.x, clickHit.point.y + kConstants.CAMERA_FPS_Y_MODIFIER, clickHit.point.z), clickSettings.floorDistance);

								kService.fpsClickArrow.MoveTo(clickPoint);
								WalkTo(clickPoint);

							} else if ((wallLayer >> clickHit.collider.gameObject.layer & 1) == 1) {
								RaycastHit floorClickHit = new RaycastHit();

								// Moves the wall hit wallDistance along the line from the camera
								// through the hit, away from the camera; a downward ray from that
								// point then looks for the floor.
								intermediatePoint = OffsetVector(clickHit.point, transform.position, clickSettings.wallDistance);

								if (Physics.Raycast(intermediatePoint, Vector3.down, out floorClickHit, Mathf.Infinity, mask)) {
									float offset = 0;

									
									// The vertical offset depends on whether the downward ray
									// landed on a wall-layer or a floor-layer collider.
									if ((wallLayer >> floorClickHit.collider.gameObject.layer & 1) == 1)
										offset = clickSettings.wallDistance;
									else
										offset = clickSettings.floorDistance;

									clickPoint = OffsetVector(floorClickHit.point, intermediatePoint, offset);

									kService.fpsClickArrow.MoveTo(clickPoint);
									WalkTo(clickPoint);
								}
							}
						}
					}
				}

				bool move = false;
				
				/* - WALKING ------------------------------------------ */
				
				/***************************
				 * CLICKING
				 ***************************/
				if (isWalking) {
					// The joystick is detached for the whole walk and reattached by the manual
					// branch.
					SetVirtualJoystickEnabled(false);

					// The turn progresses at clickSettings.turnSpeed/5 per second; with turnSpeed
					// 5 it finishes in one second, and SmoothStep clamps any value past 1.
					smoothTime += Time.deltaTime * clickSettings.turnSpeed / 5f;

					if (grounded) {
						float dist = Vector3.Distance(walkingStruct.toPosition, controller.transform.position);
						
						// Guards the division below when the controller sits exactly on the
						// target.
						if (dist <= 0)
							dist = 0.0001f;
						
						moveDirection = controller.transform.TransformDirection(walkingStruct.toPosition - controller.transform.position);

						moveDirection.y = 0;

						// Dividing by the full 3D distance after the vertical is dropped scales
						// speed by the horizontal share. For a target 4 ahead and 3 below, dist is
						// 5 and speed is 0.8 × walkSpeed, doubled when running.
						moveDirection *= clickSettings.walkSpeed * (!clickSettings.running ? 1 : 2) / dist;
					}

					// While grounded, y restarts at 0 each frame, so this small downward push
					// keeps the Below flag set.
					moveDirection.y -= gravity * Time.deltaTime;

					flags = controller.Move(moveDirection * Time.deltaTime);

					grounded = (flags & CollisionFlags.Below) != 0;

					// Keeps only the yaw of the start-to-target heading, then eases from the start
					// rotation toward it and removes any roll.
					Quaternion newRotation = Quaternion.LookRotation(walkingStruct.toPosition - walkingStruct.fromPosition);
					newRotation.z = 0;
					newRotation.x = 0;

					Quaternion rotation = Quaternion.Lerp(walkingStruct.fromRotation, newRotation, Mathf.SmoothStep(0, 1, smoothTime));

					Vector3 rotationAngles = rotation.eulerAngles;
					rotationAngles.z = 0;
					rotation.eulerAngles = rotationAngles;

					transform.localEulerAngles = rotation.eulerAngles;

					if (target) {
						// Keeps the target straight ahead of the camera at its current distance.
						target.position = transform.position - transform.rotation * Vector3.back * Vector3.Distance(target.position, transform.position);
					}

					bool stopWalking = false;

					if (clickSettings.velocityLog)
						Debug.Log("x: " + Mathf.Abs(controller.velocity.x) + " - y: " + Mathf.Abs(controller.velocity.y) + " - z: " + Mathf.Abs(controller.velocity.z));

					// Stall check: any axis at or above its threshold resets the timer. Once all
					// axes stay below it for velocityTimeout seconds, the walk stops.
					if (Mathf.Abs(controller.velocity.x) >= clickSettings.velocityThreshold.x ||
						Mathf.Abs(controller.velocity.y) >= clickSettings.velocityThreshold.y ||
						Mathf.Abs(controller.velocity.z) >= clickSettings.velocityThreshold.z) {
							timeoutTime = Time.time;
					} else {
						if (Time.time - timeoutTime >= clickSettings.velocityTimeout)
							stopWalking = true;
					}
					
					if (!stopWalking) {
						Vector3 controllerPos = controller.transform.position;
						Vector3 walkingFinalPos = walkingStruct.toPosition;

						// When triggerCheckY is off, arrival is measured horizontally. A
						// controller at (0, 1.8, 0) with a target at (0.3, 0, 0.3) is 0.42 away
						// and arrives under triggerDistance 0.5.
						if (!clickSettings.triggerCheckY) {
							controllerPos.y = 0;
							walkingFinalPos.y = 0;
						}

						if (Vector3.Distance(controllerPos, walkingFinalPos) <= clickSettings.triggerDistance)
							stopWalking = true;
					}

					if (stopWalking)
						StopWalking(true);
				}
				
				/***************************
				 * NOT CLICKING
				 ***************************/
				if (!isWalking) {
					// This branch also runs in the same frame a walk ends, so manual control takes
					// over at once.
					SetVirtualJoystickEnabled(true);
					
					if (grounded) {
						if (externalControlled)
							moveDirection = new Vector3(0 , 0, externalMove);
						else
							moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));

						// Input is made camera-relative and flattened; Accelerate doubles the
						// speed, and Jump sets an upward speed only while grounded.
						moveDirection = transform.TransformDirection(moveDirection);

						moveDirection.y = 0;

						moveDirection *= walkSpeed * (!Input.GetButton("Accelerate") ? 1 : 2);

						if (Input.GetButton ("Jump"))
							moveDirection.y = jumpSpeed;
					}

					moveDirection.y -= gravity * Time.deltaTime;

					flags = controller.Move(moveDirection * Time.deltaTime);
					
					grounded = (flags & CollisionFlags.Below) != 0;

					/* - HORIZONTAL --------------------------------------- */
					if (externalControlled) {
						// Turning rate is turnSpeed × 15 degrees per second at full input;
						// turnSpeed 5 gives 75°/s.
						if (externalTurn != 0)
							desiredRotationX += externalTurn * turnSpeed * Time.deltaTime * 15;
					} else if (Input.GetButton("Fire1") && kService.input.IsMouseFree(FreeExclude.GUIElement, FreeExclude.Text2D, FreeExclude.Text3D)) {
						// Drag input is scaled so that a value equal to Screen.height turns 180
						// degrees.
						desiredRotationX += GetInputAxisX() / Screen.height * 180;
						desiredRotationY += GetInputAxisY() / Screen.height * 180;
					} else if (Input.GetButton("Turn"))
						desiredRotationX += Input.GetAxis("Turn") * turnSpeed * Time.deltaTime * 15;

					if (lookMinimumX != -360 && lookMaximumX != 360)
						desiredRotationX = Mathf.Clamp(desiredRotationX, lookMinimumX, lookMaximumX);

					if (lookMinimumY != -360 && lookMaximumY != 360)
						desiredRotationY = Mathf.Clamp(desiredRotationY, lookMinimumY, lookMaximumY);

					// Each frame closes dt × damping × 1.25 of the gap: about 0.146 at 60 fps with
					// damping 7. Damping of 0 or less snaps straight to the desired angle.
					currentRotationX = damping <= 0 ? desiredRotationX : Mathf.Lerp(currentRotationX, desiredRotationX, Time.deltaTime * damping * 1.25f);
					currentRotationY = damping <= 0 ? desiredRotationY : Mathf.Lerp(currentRotationY, desiredRotationY, Time.deltaTime * damping * 1.25f);

					transform.localEulerAngles = permanentOriginals.cameraTransform.localEulerAngles + new Vector3(-currentRotationY, currentRotationX, 0);

					if (autoWalkIconObject != null) {
						// Flips only when the pitch enters (toggleMoveAngle, 180) from outside.
						// Going from 65 to 72 flips it, staying at 72 does not, and the pitch must
						// leave that range before the next flip.
						if (transform.rotation.eulerAngles.x > toggleMoveAngle && transform.rotation.eulerAngles.x < 180) { // ON
							if (lastXAngle <= toggleMoveAngle || lastXAngle >= 180) { // PREVIOUS OFF
								toggleMove = !toggleMove;

								// The enabled look is shown only when toggled on while a gyroscope
								// is present and anaglyph is active.
								autoWalkIconObject.renderer.material = (toggleMove && SystemInfo.supportsGyroscope && k.anaglyph.activated) ? autoWalkIconEnabledMaterial : autoWalkIconDisabledMaterial;
							}
						}
					}

					lastXAngle = transform.rotation.eulerAngles.x;

					if (autoWalkIconObject != null) {
						// The icon faces opposite the camera yaw, kept within 0–360: a yaw of 30
						// gives 210, and 250 gives 70.
						float autoWalkIconObjectRotationY = transform.localEulerAngles.y < 180f ? transform.localEulerAngles.y + 180 : transform.localEulerAngles.y - 180;
						Vector3 autoWalkIconAngles = autoWalkIconObject.transform.localEulerAngles;
						autoWalkIconAngles.y = autoWalkIconObjectRotationY;
						autoWalkIconObject.transform.localEulerAngles = autoWalkIconAngles;
					}

					if (target) {
						// Uses the stored target-to-camera distance from originals, while the
						// walking branch uses the current distance.
						target.position = transform.position - transform.rotation * Vector3.back * Vector3.Distance(originals.targetTransform.position, originals.cameraTransform.position);
					}
				}	
			}
			
			// Checked even when movement was skipped, so a flight or fade that starts mid-walk
			// ends the walk.
			if (isWalking && (isFlying || isFading))
				StopWalking(true);

			StoreNewAxes();
		}
	}

	/// <summary>
	/// Converts a touch delta in pixels to degrees, with a swipe of one screen height equal to
	/// 180°. The weight scales by frame time over touch time: 1/60 against 1/30 gives 0.5. A zero,
	/// NaN or infinite weight, as when touch.deltaTime is 0, falls back to 1.
	/// </summary>
	public virtual Vector2 GetTouchRotation(Touch touch, bool weightPosition) {
		var touchDurationWeight = 1f;

		if (weightPosition) {
			touchDurationWeight = Time.deltaTime / touch.deltaTime;

			if (touchDurationWeight == 0 || Single.IsNaN(touchDurationWeight) || Single.IsInfinity(touchDurationWeight))
				touchDurationWeight = 1f;
		}

		return new Vector2(touch.deltaPosition.x / Screen.height * 180 * touchDurationWeight, touch.deltaPosition.y / Screen.height * 180 * touchDurationWeight);
	}
	
	/**
	 * @internal
	 */
	public override void ResetCamera() {
		// Clears external input, the walk, the click and motion, and restores the controller pose
		// before the base reset. It then rebuilds the angles from the transform the base reset
		// left behind.
		externalControlled = false;
		externalMove = 0;
		externalTurn = 0;
		
		if (isWalking)
			StopWalking();

		clicked = false;
		clickTime = 0;
		clickPosition = Vector3.zero;

		moveDirection = Vector3.zero;

		grounded = false;

		if (controller)
			RestoreControllerOriginals();

		base.ResetCamera();

		UpdateLocalEulerAngles();
	}
	
	/**
	 * @internal
	 */
	public override void SetEnabled(bool _enabled) {
		// The joystick and arrow are attached only when enabling while no flight, fade or freeze
		// is active.
		if (_enabled && !isFlying && !isFading && !freezed) {
			SetVirtualJoystickEnabled(true);
			SetFpsClickArrowEnabled(true);
		} else {
			SetVirtualJoystickEnabled(false);
			SetFpsClickArrowEnabled(false);
		}
		
		base.SetEnabled(_enabled);
	}
	
	/**
	 * @internal
	 */
	public virtual void SetVirtualJoystickEnabled(bool _enabled) {
		// Never attaches in split mode; repeated calls act only when the attached state needs to
		// change.
		if (_enabled && !kService.virtualJoystick.IsAttached() && !kGlobals.split)
			kService.virtualJoystick.AttachToCamera(this);
		else if (!_enabled && kService.virtualJoystick.IsAttached())
			kService.virtualJoystick.DetachFromCamera();
	}
	
	/**
	 * @internal
	 */
	public virtual void SetFpsClickArrowEnabled(bool _enabled) {
		if (_enabled && !kService.fpsClickArrow.IsAttached())
			kService.fpsClickArrow.AttachToCamera(this);
		else if (!_enabled && kService.fpsClickArrow.IsAttached())
			kService.fpsClickArrow.DetachFromCamera();
	}

	/**
	 * @internal
	 */
	public virtual void WalkTo(Vector3 position) {
		// Ignored while flying, fading, frozen or without an active controller.
		if (!isFlying && !isFading && !freezed && controller && controller.gameObject.activeInHierarchy) {
			walkingStruct.Reset();
			
			walkingStruct.fromPosition = controller.transform.position;
			walkingStruct.toPosition = position;
			
			walkingStruct.fromRotation = transform.rotation;
			
			// Gives the stall check a full velocityTimeout of grace from the start of the walk.
			timeoutTime = Time.time;
			smoothTime = 0;
			
			isWalking = true;
		}
	}
	
	/**
	 * @internal
	 */
	public virtual void StopWalking(bool hideArrowWithFading) {
		// Does nothing if no walk is active. Rebuilding the angles lets manual looking continue
		// from the heading the walk ended on.
		if (isWalking) {
			isWalking = false;
			
			walkingStruct.Reset();
			
			timeoutTime = 0;
			smoothTime = 0;
			
			kService.fpsClickArrow.Hide(hideArrowWithFading);

			UpdateLocalEulerAngles();
		}
	}
	
	/**
	 * @internal
	 */
	public virtual void StopWalking() {
		StopWalking(false);
	}
	
	public virtual bool IsWalking() {
		return isWalking;
	}

	/**
	 * @internal
	 */
	public virtual void UpdateLocalEulerAngles() {
		// Reverses how the transform is set from the angles. With an original pitch of 0, an x of
		// 350 gives Y = 10, reapplied as 350; an x of 20 gives −(380 % 360) = −20, reapplied as
		// 20.
		currentRotationX = (transform.localEulerAngles.y - permanentOriginals.cameraTransform.localEulerAngles.y)%360;
		float deltaX = (transform.localEulerAngles.x - permanentOriginals.cameraTransform.localEulerAngles.x)%360;

		if (permanentOriginals.cameraTransform.localEulerAngles.x < 180) {
			if (transform.localEulerAngles.x >= 180 || deltaX <= 0)
				currentRotationY = (360 - transform.localEulerAngles.x + permanentOriginals.cameraTransform.localEulerAngles.x)%360;
			else
				currentRotationY = -(360 - (permanentOriginals.cameraTransform.localEulerAngles.x - transform.localEulerAngles.x))%360;
		} else {
			if (transform.localEulerAngles.x >= 180 && deltaX <= 0)
				currentRotationY = (360 - transform.localEulerAngles.x + permanentOriginals.cameraTransform.localEulerAngles.x)%360;
			else
				currentRotationY = -(360 - (permanentOriginals.cameraTransform.localEulerAngles.x - transform.localEulerAngles.x))%360;				
		}

		transform.localEulerAngles = permanentOriginals.cameraTransform.localEulerAngles + new Vector3(-currentRotationY, currentRotationX, 0);
		// Syncing the desired angles with the current ones stops damping from swinging the view
		// back.
		desiredRotationX = currentRotationX;
		desiredRotationY = currentRotationY;
	}

	/**
	 * @internal
	 */
	public override void UpdateCameraOriginals() {
		StoreControllerOriginals();
		base.UpdateCameraOriginals();
	}
	
	private void StoreControllerOriginals() {
		if (controller) {
			controllerOriginals.position = controller.transform.position;
			controllerOriginals.rotation = controller.transform.rotation;
		}
	}

	private void RestoreControllerOriginals() {
		if (controller) {
			controller.transform.position = controllerOriginals.position;
			controller.transform.rotation = controllerOriginals.rotation;
		}
	}

	/**
	 * Moves the first location away from the second one by the offset.
	 * <p>Example</p>
	 * <code>var offsetted = OffsetVector(v1, v2, 5.0f)</code>
	 * @param v1 the first location.
	 * @param v2 the second location.
	 * @param offset the offset value.
	 * @returns the offsetted location.
	 * @type Vector3
	 */
	private Vector3 OffsetVector(Vector3 v1, Vector3 v2, float offset) {
		// Moves v1 by offset away from v2; a zero offset returns v1 as it is. For v1 = (0,0,0), v2
		// = (0,2,0) and offset 0.5 the result is (0,−0.5,0).
		return offset != 0 ? v1 + (v2-v1).normalized * -offset : v1;
	}

	/**
	 * @internal
	 */
	public virtual void OnJoystickMoveTurn(object[] @params) {
		// Expects the move value first and the turn value second; both must be convertible to
		// float.
		externalMove = Convert.ToSingle(@params[0]);
		externalTurn = Convert.ToSingle(@params[1]);
		
		externalControlled = externalMove != 0 || externalTurn != 0;
	}
	
	/**
	 * @internal
	 */
	public virtual void OnCameraChanged(object[] @params) {
		kCameraControl from = @params[0] as kCameraControl;
		kCameraControl to = @params[1] as kCameraControl;
		
		// In split mode clicking is turned off while this camera is active; OnBeforeCameraChange
		// turns it back on when the camera is left.
		if (to == this) {
			if (kGlobals.split)
				clickSettings.enabled = false;

			if (SystemInfo.supportsGyroscope && k.anaglyph.activated) {
				autoWalkIconObject.SetActive(true);
				autoWalkIconVisible = true;
			}
		}
	}
	
	/**
	 * @internal
	 */
	public virtual void OnBeforeCameraChange(object[] @params) {
		kCameraControl from = @params[0] as kCameraControl;
		kCameraControl to = @params[1] as kCameraControl;
		
		if (from == this) {
			if (kGlobals.split)
				clickSettings.enabled = true;

			// Hides the icon for the camera being left, matching the icon shown in
			// OnCameraChanged.
			if (SystemInfo.supportsGyroscope && k.anaglyph.activated) {
				autoWalkIconObject.SetActive(false);
				autoWalkIconVisible = false;
			}
		}
	}
	
	/**
	 * @internal
	 */
	public override void OnSetAnaglyph(object[] @params) {
		base.OnSetAnaglyph(@params);

		bool anaglyph = Convert.ToBoolean(@params[0]);

		if (SystemInfo.supportsGyroscope) {
			// On gyroscope devices anaglyph mode switches to the VR field of view, and clicking is
			// turned off when anaglyph runs in split mode.
			originals.fieldOfView = !anaglyph ? permanentOriginals.fieldOfView : kConstants.CAMERA_VR_FOV; 
			this.GetComponent<Camera>().fieldOfView = originals.fieldOfView;
			clickSettings.enabled = !(k.anaglyph.activated && kGlobals.split);
		}
	}

	/**
	 * @hideinherited
	 */
	public override void Main() { }

}
