/*
 * Drives a free-look camera that turns about its own pivot from drag input, with optional
 * auto-rotation and a gyroscope head-pose mode. Each LateUpdate, a held Fire1 adds scaled axis
 * input to desired yaw and pitch offsets, auto-rotation adds a ramped speed to the yaw, and
 * damping eases the current offsets toward the desired ones. The result is written as local angles
 * on the holder, or on the camera itself, on top of the permanent original angles. A drag gesture
 * can start or stop auto-rotation, and any change to rotating is passed on through SetRotating on
 * the next frame. UpdateLocalEulerAngles works the other way, reading the offsets back from the
 * transform so a reset causes no jump.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Cameras/CameraFreeview")]
public class kCameraFreeview : kCameraControl
{
    /// <summary>
    /// Lerp rate for easing current offsets toward desired ones; zero or below snaps instantly. At
    /// 6 and a 0.02 s frame, t = 0.02 * 6 * 1.25 = 0.15 of the gap per frame.
    /// </summary>
    public float damping = 6.0f;
    public Transform holder = null;
    /// <summary>
    /// Awake clamps minimums into [-360, 0] and maximums into [0, 360]; an axis is clamped only
    /// when neither of its limits sits at the full circle.
    /// </summary>
    public float lookMinimumX = -360;
    public float lookMaximumX = 360;
    public float lookMinimumY = -60;
    public float lookMaximumY = 60;
    public bool reverseDirectionX = false;
    public bool reverseDirectionY = false;
    /// <summary>
    /// Multiplied by 0.05, so the default 5 turns one unit of axis input into 0.25 degrees.
    /// </summary>
    public float sensitivityX = 5;
    public float sensitivityY = 5;
    public bool animatedParent = false;
    public bool rotating = false;
    public float rotationSpeed = 5;
    public RotationDirection rotationDirection = RotationDirection.Clockwise;
    public bool rotationGesture = true;
    /// <summary>
    /// Not a speed: this and the stop value are degree gaps between current and desired yaw that
    /// DoRotationGesture compares against.
    /// </summary>
    public float rotationGestureStartSpeed = 65;
    public float rotationGestureStopSpeed = 30;
    /// <summary>
    /// Current offsets trail the desired ones through damping; both are degrees added to the
    /// permanent original local angles.
    /// </summary>
    private float currentRotationX = 0.0f;
    private float currentRotationY = 0.0f;
    private float desiredRotationX = 0.0f;
    private float desiredRotationY = 0.0f;
    private float appliedRotationSpeed = 0;
    /// <summary>
    /// Mirrors rotating so LateUpdate can spot changes made directly to the field and route them
    /// through SetRotating.
    /// </summary>
    private bool lastRotating = false;
    /// <summary>
    /// Armed on a Fire1 press and cleared once a gesture starts or stops rotation, so one press
    /// triggers at most one change.
    /// </summary>
    private bool rotationGestureStarted = false;
    protected float gyroX = 0;
    protected float gyroY = 0;
    protected float lastGyroX = 0;
    protected float lastGyroY = 0;

    public override void Awake()
    {
        // Synced first so the opening LateUpdate does not see a change and notify control.
        lastRotating = rotating;
        LookAtTarget();

        base.Awake();

        lookMinimumX = Mathf.Clamp(lookMinimumX, -360, 0);
        lookMaximumX = Mathf.Clamp(lookMaximumX, 0, 360);
        lookMinimumY = Mathf.Clamp(lookMinimumY, -360, 0);
        lookMaximumY = Mathf.Clamp(lookMaximumY, 0, 360);

        // Seeded from the desired offsets, which are still at their initial values here.
        lastGyroX = desiredRotationX;
        lastGyroY = desiredRotationY;

        if (animatedParent)
        {
            AddFlag(CameraFlag.Animated);
            AddFlag(CameraFlag.ContinuousUpdate);
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public override void LateUpdate()
    {
        if(kGlobals.sceneStarted)
        {
            // StoreOldAxes and StoreNewAxes bracket all of this frame's changes.
            StoreOldAxes();

            if(!isFlying && !freezed)
            {
                // DoRotationGesture sets rotating directly; this passes such a change on to
                // control and resets the ramped speed.
                if(lastRotating != rotating)
                    SetRotating(rotating, true);

                if(Input.GetButtonDown("Fire1"))
                {
                    if(kGlobals.rotatingVisible)
                        rotationGestureStarted = true;
                }

                if (Input.GetButton("Fire1"))
                {
                    if (kService.input.IsMouseFree(new FreeExclude[] { FreeExclude.GUIElement, FreeExclude.Text2D, FreeExclude.Text3D }))
                    {
                        desiredRotationX += GetInputAxisX() * sensitivityX * 0.05f * (!reverseDirectionX ? 1 : -1);
                        desiredRotationY += GetInputAxisY() * sensitivityY * 0.05f * (!reverseDirectionY ? 1 : -1);

                        // With limits -360 and 360 this is skipped and yaw may grow past a full
                        // turn, which the wrap below handles.
                        if(lookMinimumX != -360 && lookMaximumX != 360)
                            desiredRotationX = Mathf.Clamp(desiredRotationX, lookMinimumX, lookMaximumX);

                        if(lookMinimumY != -360 && lookMaximumY != 360)
                            desiredRotationY = Mathf.Clamp(desiredRotationY, lookMinimumY, lookMaximumY);

                        DoRotationGesture();
                    }
                }

                if(kGlobals.rotatingVisible)
                {
                    // Both values shift together so their gap, and thus the damping, is unchanged;
                    // shifting only one would spin the view back a full turn.
                    if (desiredRotationX > 360 && currentRotationX > 360)
                    {
                        desiredRotationX -= 360;
                        currentRotationX -= 360;
                    }

                    if (desiredRotationX < -360 && currentRotationX < -360)
                    {
                        desiredRotationX += 360;
                        currentRotationX += 360;
                    }

                    // Clamping makes yaw land exactly on a limit, so auto-rotation bounces: at the
                    // maximum it turns back and the speed ramps again from zero.
                    if(lookMinimumX != -360 && lookMaximumX != 360 &&  desiredRotationX == lookMaximumX)
                    {
                        rotationDirection = RotationDirection.AntiClockwise;
                        appliedRotationSpeed = 0;
                    }

                    if(lookMinimumX != -360 && lookMaximumX != 360 &&  desiredRotationX == lookMinimumX)
                    {
                        rotationDirection = RotationDirection.Clockwise;
                        appliedRotationSpeed = 0;
                    }

                    // Keeps the speed at zero or above; a negative value becomes 0.
                    rotationSpeed = Mathf.Clamp(rotationSpeed, 0, rotationSpeed);

                    float targetSpeed = rotationSpeed * (rotationDirection == RotationDirection.Clockwise ? 1 : -1);
                    // Lerp with t = deltaTime eases the speed in: at 0.02 s per frame it closes 2%
                    // of the gap to the target each frame.
                    appliedRotationSpeed = Mathf.Lerp(appliedRotationSpeed, targetSpeed, Time.deltaTime);

                    if(rotating)
                    {
                        desiredRotationX = desiredRotationX + appliedRotationSpeed * Time.deltaTime;

                        if(lookMinimumX != -360 && lookMaximumX != 360)
                            desiredRotationX = Mathf.Clamp(desiredRotationX, lookMinimumX, lookMaximumX);

                        currentRotationX = damping <= 0 ? desiredRotationX : Mathf.Lerp(currentRotationX, desiredRotationX, Time.deltaTime * damping * 1.25f);
                    }
                }

                currentRotationX = damping <= 0 ? desiredRotationX : Mathf.Lerp(currentRotationX, desiredRotationX, Time.deltaTime * damping * 1.25f);
                currentRotationY = damping <= 0 ? desiredRotationY : Mathf.Lerp(currentRotationY, desiredRotationY, Time.deltaTime * damping * 1.25f);

                // The holder, when set, takes the rotation in place of the camera's own transform.
                Transform parent = !holder ? transform : holder;

                // Streaming gyro (VR).
                if(SystemInfo.supportsGyroscope && k.anaglyph.activated)
                {
                    // Gyroscope mode replaces the drag offsets with the head pose, turned by the
                    // original camera yaw only.
                    Cardboard.SDK.UpdateState();

                    if(Screen.orientation != ScreenOrientation.LandscapeRight)
                    {
                        if(holder != null)
                        {
                            holder.rotation = Quaternion.Euler(0, permanentOriginals.cameraTransform.rotation.eulerAngles.y, 0f) * Cardboard.SDK.HeadPose.Orientation;
                        }
                        else
                        {
                            transform.rotation = Quaternion.Euler(0, permanentOriginals.cameraTransform.rotation.eulerAngles.y, 0f) * Cardboard.SDK.HeadPose.Orientation;
                        }
                    }
                    else
                    {
                        if(holder != null)
                        {
                            // In LandscapeRight the pose is also rolled 180 degrees about z.
                            holder.rotation = Quaternion.Euler(0, permanentOriginals.cameraTransform.rotation.eulerAngles.y, 0f) * Cardboard.SDK.HeadPose.Orientation * Quaternion.Euler(0f, 0f, 180f);
                        }
                        else
                        {
                            transform.rotation = Quaternion.Euler(0, permanentOriginals.cameraTransform.rotation.eulerAngles.y, 0f) * Cardboard.SDK.HeadPose.Orientation * Quaternion.Euler(0f, 0f, 180f);
                        }
                    }
                }
                else
                {
                    // The original local angles plus the offsets are written as local angles, as
                    // UpdateLocalEulerAngles does, so a turned parent turns the view with it.
                    parent.localEulerAngles = permanentOriginals.cameraTransform.localEulerAngles + new Vector3(-currentRotationY, currentRotationX, 0);
                }

                // Places the target straight ahead of the parent at the original camera-to-target
                // distance, since subtracting rotation times back equals adding forward.
                if(target && !holder)
                    target.position = parent.position - parent.rotation * Vector3.back * Vector3.Distance(originals.targetTransform.position, originals.cameraTransform.position);
            }

            StoreNewAxes();
        }
    }

    /// <summary>
    /// Resetting appliedRotationSpeed makes every start or stop ramp up from zero.
    /// </summary>
    public virtual void SetRotating(bool _rotating, bool notifyControl)
    {
        if(notifyControl)
            kService.control.SetRotating(_rotating, SenderType.Value);

        rotating = _rotating;
        lastRotating = _rotating;
        appliedRotationSpeed = 0;
    }

    public virtual void SetRotating(bool _rotating)
    {
        SetRotating(_rotating, true);
    }

    /// <summary>
    /// Only called while Fire1 is held over a free pointer. A drag opposite to the spin that opens
    /// a gap above the stop value halts rotation; a gap above the start value while idle starts it
    /// toward the drag.
    /// </summary>
    private void DoRotationGesture()
    {
        if(rotationGesture && rotationGestureStarted)
        {
            if(Mathf.Abs(currentRotationX - desiredRotationX) > rotationGestureStopSpeed && rotating)
            {
                if(rotationDirection == RotationDirection.AntiClockwise && currentRotationX - desiredRotationX < 0)
                {
                    rotating = false;
                    rotationGestureStarted = false;
                }
                else if(rotationDirection == RotationDirection.Clockwise && currentRotationX - desiredRotationX > 0)
                {
                    rotating = false;
                    rotationGestureStarted = false;
                }
            }
            else if(Mathf.Abs(currentRotationX - desiredRotationX) > rotationGestureStartSpeed && !rotating)
            {
                rotating = true;
                rotationGestureStarted = false;

                // Desired ahead of current means a positive drag, which matches Clockwise's
                // positive speed sign.
                if(currentRotationX - desiredRotationX < 0)
                    rotationDirection = RotationDirection.Clockwise;
                else
                    rotationDirection = RotationDirection.AntiClockwise;
            }
        }
    }

    public override void ResetCamera()
    {
        base.ResetCamera();

        rotationGestureStarted = false;
        // Reads the offsets back from the transform so the next frame continues from the reset
        // pose.
        UpdateLocalEulerAngles();
    }

    public virtual void UpdateLocalEulerAngles()
    {
        // C# % keeps the sign, so the yaw offset stays within (-360, 360).
        currentRotationX = (transform.localEulerAngles.y - permanentOriginals.cameraTransform.localEulerAngles.y) % 360;
        float angleVariation = (transform.localEulerAngles.x - permanentOriginals.cameraTransform.localEulerAngles.x) % 360;

        // Local x angles lie in [0, 360); the branches turn the pitch difference into a signed
        // offset. Example: original 10, current 350 gives (360 - 350 + 10) % 360 = 20; original
        // 10, current 30 gives -(360 + 20) % 360 = -20.
        if(permanentOriginals.cameraTransform.localEulerAngles.x < 180)
        {
            if(transform.localEulerAngles.x >= 180 || angleVariation <= 0)
                currentRotationY = (360 - transform.localEulerAngles.x + permanentOriginals.cameraTransform.localEulerAngles.x) % 360;
            else
                currentRotationY = -(360 - (permanentOriginals.cameraTransform.localEulerAngles.x - transform.localEulerAngles.x)) % 360;
        }
        else
        {
            if(transform.localEulerAngles.x >= 180 && angleVariation <= 0)
                currentRotationY = (360 - transform.localEulerAngles.x + permanentOriginals.cameraTransform.localEulerAngles.x) % 360;
            else
                currentRotationY = -(360 - (permanentOriginals.cameraTransform.localEulerAngles.x - transform.localEulerAngles.x)) % 360;
        }

        Transform parent = !holder ? transform : holder;
        // Writing the offsets back yields the same pose: 10 - 20 = -10, the same as 350.
        parent.localEulerAngles = permanentOriginals.cameraTransform.localEulerAngles + new Vector3(-currentRotationY, currentRotationX, 0);

        // Matching desired to current leaves damping nothing to ease.
        desiredRotationX = currentRotationX;
        desiredRotationY = currentRotationY;
    }

    public virtual Vector2 GetTouchDeltaPosition(Touch touch, bool weightPosition)
    {
        float weight = 1.0f;

        if(weightPosition)
        {
            // Scales the touch movement to this frame's length: a 0.02 s frame over a 0.01 s touch
            // gives weight 2. A zero, NaN or infinite ratio, as from a zero touch time, falls back
            // to 1.
            weight = Time.deltaTime / touch.deltaTime;

            if(weight == 0 || float.IsNaN(weight) || float.IsInfinity(weight))
                weight = 1.0f;
        }

        return touch.deltaPosition * weight;
    }

    public override Vector3 GetUpdatedOriginalPosition()
    {
        // The updated original pose is simply the current updated pose.
        return GetUpdatedPosition();
    }

    public override Quaternion GetUpdatedOriginalRotation()
    {
        return GetUpdatedRotation();
    }

    private void LookAtTarget()
    {
        if(target != null)
            transform.LookAt(target);
    }

    public override void OnSetAnaglyph(object[] _params)
    {
        base.OnSetAnaglyph(_params);

        // The first parameter says whether anaglyph mode is being turned on.
        bool anaglyph = System.Convert.ToBoolean(_params[0]);

        if(SystemInfo.supportsGyroscope)
        {
            // Only gyroscope devices switch to the VR field of view; the value is also applied to
            // the Camera at once.
            originals.fieldOfView = !anaglyph ? permanentOriginals.fieldOfView : kConstants.CAMERA_VR_FOV;
            GetComponent<Camera>().fieldOfView = originals.fieldOfView;
        }
    }

    public virtual void OnBeforeCameraChange(object[] _params)
    {
        kCameraControl oldCamera = _params[0] as kCameraControl;
        kCameraControl newCamera = _params[1] as kCameraControl;

        // Sets only the stored field of view for the incoming camera; the Camera component itself
        // is left as it is.
        if(newCamera == this && SystemInfo.supportsGyroscope && k.anaglyph.activated)
            originals.fieldOfView = kConstants.CAMERA_VR_FOV;
        else
            originals.fieldOfView = permanentOriginals.fieldOfView;
    }

    public override void Main() {
    }
}

[System.Serializable]
public class OrbitZoomStruct
{
    /// <summary>
    /// Per-axis flags, both off by default.
    /// </summary>
    public bool x = false;
    public bool y = false;
}

[System.Serializable]
public class PanAxesStruct
{
    /// <summary>
    /// Per-axis flags, all on by default.
    /// </summary>
    public bool x = true;
    public bool y = true;
    public bool z = true;
}

[System.Serializable]
public class AnimatedAxesStruct
{
    public bool x;
    public bool y;
    public bool z;
    /// <summary>
    /// Per-axis flags together with a vector value that starts at zero.
    /// </summary>
    public Vector3 value = Vector3.zero;
}
