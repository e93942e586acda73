using UnityEngine;
using System;

[Serializable]
public class ControllerOriginalsStruct
{
    public Vector3 position = Vector3.zero;
    public Quaternion rotation = Quaternion.identity;
}

[Serializable]
public class WalkingStruct
{
    public Vector3 fromPosition = Vector3.zero;
    public Quaternion fromRotation = Quaternion.identity;
    public Vector3 toPosition = Vector3.zero;

    public virtual void Reset()
    {
        fromPosition = Vector3.zero;
        fromRotation = Quaternion.identity;
        toPosition = Vector3.zero;
    }
}

[Serializable]
public class FpsClickSettings
{
    public bool enabled = true;
    /// <summary>
    /// Minimum number of seconds between two accepted clicks.
    /// </summary>
    public float clickDelay = 0.3f; // Seconds that should go by between clicks
    public float clickDistance = 10.0f;
            
    // LayerMask that determines which objects are floors
    public LayerMask floorLayer;
    /// <summary>
    /// Negative by default, so the check distance has to be set before floor checks are meaningful.
    /// </summary>
    public float floorDistance = -1.0f; // How far downward we should check for a floor
            
    // LayerMask that determines which objects are walls
    public LayerMask wallLayer;
    public float wallDistance = -1.0f; // How far forward we should check for a wall
            
    // Trigger distance for proximity checks with animation triggers
    public float triggerDistance = 5.0f;
    /// <summary>
    /// When set, the vertical distance also counts in trigger proximity checks.
    /// </summary>
    public bool triggerCheckY = true;
            
    // Velocity Logger Variables
    public bool velocityLog = false; //Whether we're logging data
    public float velocityTimeout = 3.0f;
    /// <summary>
    /// A velocity counts as constant when its change on each axis stays below this threshold.
    /// </summary>
    public Vector3 velocityThreshold = new Vector3(0.5f, 0.5f, 0.5f); // Threshold for checking if velocity is constant
            
    // Other bookkeeping variables
    public bool running = false;
    public float turnSpeed = 5.0f;
    public float walkSpeed = 5.0f; // The walking speed
}
