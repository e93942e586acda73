/*
 * Camera that never sets its own position and, while looksAtTargetInPlayMode is set and a target
 * exists, turns its transform toward the target. It does this once in Awake, after adding the
 * Animated and SwitchOnly flags, and again every LateUpdate. Its updated and original pose are the
 * same: the current position plus a rotation facing the target.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Cameras/CameraAnimated")]
public class kCameraAnimated : kCameraControl
{
    public bool    looksAtTargetInPlayMode = true;

    public override void Awake()
    { 
        base.Awake();
        AddFlag(CameraFlag.Animated);
        AddFlag(CameraFlag.SwitchOnly);
        LookAtTarget();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void ResetCamera()
    {
        base.ResetCamera();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the aim uses this frame's final positions of camera
    /// and target.
    /// </summary>
    public override void LateUpdate()
    {
        LookAtTarget();
    } 

    public override Vector3 GetUpdatedPosition()
    {
        return transform.position;
    }

    public override Quaternion GetUpdatedRotation()
    {
        return Quaternion.LookRotation(target.position - transform.position);
    }

    public override Vector3 GetUpdatedOriginalPosition()
    {
        return GetUpdatedPosition();
    }

    public override Quaternion GetUpdatedOriginalRotation()
    {
        return GetUpdatedRotation();
    }
    
    private void LookAtTarget()
    {
        if (target && looksAtTargetInPlayMode)
            transform.LookAt(target, directionUp);
    }

    public override void Main()
    {
        
    }
}
