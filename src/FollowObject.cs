/*
 * Copies position, scale, rotation, renderer state and animation time from chosen source objects
 * onto this object, or onto its parent, each LateUpdate in that order. Any settings group whose
 * source object is unassigned is skipped. Outside play mode it runs only when
 * updateSettingsInEditor is ticked, and clears that flag after one pass. Dampening above zero
 * eases towards the target with Lerp by deltaTime times dampening instead of snapping.
 */
using UnityEngine;

/// <summary>
/// Position source; axes whose flag is off keep the moved transform's current value.
/// </summary>
[System.Serializable]
public class FollowObjectPositionClass
{
	public GameObject @object;
	public Vector3 offset;
	public bool moveX;
	public bool moveY;
	public bool moveZ;
	public bool local;
	public float dampening;
	public bool followAsChild;

    public FollowObjectPositionClass()
    {
        moveX = true;
        moveY = true;
        moveZ = true;
    }
}

[System.Serializable]
public class FollowObjectRendererClass
{
	public MeshRenderer @object;
	public bool followEnabled;
	public bool followMaterialColorAlpha;
}

/// <summary>
/// Rotation source; axes whose flag is off are set to the offset itself rather than kept.
/// </summary>
[System.Serializable]
public class FollowObjectRotationClass
{
	public GameObject @object;
	public Vector3 offset;
	public bool rotateX;
	public bool rotateY;
	public bool rotateZ;
	public bool inverseX;
	public bool inverseY;
	public bool inverseZ;
	public bool local;
	public float dampening;

    public FollowObjectRotationClass()
    {
        rotateX = true;
        rotateY = true;
        rotateZ = true;
    }
}

/// <summary>
/// Scale source: each enabled axis becomes the source's localScale times its multiplier plus the
/// offset.
/// </summary>
[System.Serializable]
public class FollowObjectScaleClass
{
	public GameObject @object;
	public Vector3 offset;
	public bool scaleX;
	public bool scaleY;
	public bool scaleZ;
	public float multiplierX;
	public float multiplierY;
	public float multiplierZ;

    public FollowObjectScaleClass()
    {
        scaleX = true;
        scaleY = true;
        scaleZ = true;
        multiplierX = 1;
        multiplierY = 1;
        multiplierZ = 1;
    }
}

/// <summary>
/// Animation source whose playback time, shifted by offset, is copied onto this object's Animation.
/// </summary>
[System.Serializable]
public class FollowObjectAnimation
{
	public Animation @object;
	public AnimationClip clip;
	public float offset;
}

[System.Serializable]
[ExecuteInEditMode]
public class FollowObject : MonoBehaviour
{
	public bool updateSettingsInEditor;
	public bool moveParent;
	
	public FollowObjectPositionClass setPosition;
	public FollowObjectRotationClass setRotation;
	public FollowObjectScaleClass setScale;
	public FollowObjectRendererClass setRenderer;
	public FollowObjectAnimation setAnimation;

    public FollowObject()
    {
        setPosition = new FollowObjectPositionClass();
        setRotation = new FollowObjectRotationClass();
        setScale = new FollowObjectScaleClass();
        setRenderer = new FollowObjectRendererClass();
        setAnimation = new FollowObjectAnimation();
    }

    public void LateUpdate()
    {
        if (!Application.isPlaying && !updateSettingsInEditor)
            return;

        FollowPosition();
        FollowScale();
        FollowRotation();
        FollowRenderer();
        FollowAnimation();

        // Cleared so that an edit-mode refresh is one-shot.
        updateSettingsInEditor = false;
    }

    private void FollowPosition()
    {
        if (!setPosition.@object)
            return;

        // followAsChild reparents once, with offset as the local position, then clears itself, so
        // later frames run the normal follow code below.
        if (setPosition.followAsChild)
        {
            if (transform.parent != setPosition.@object.transform)
            {
                transform.parent = setPosition.@object.transform;
                transform.localPosition = setPosition.offset;
                setPosition.followAsChild = false;
            }
            return;
        }

        Vector3 targetPosition = setPosition.@object.transform.position + setPosition.offset;
        // moveParent moves the parent instead, so it needs this object to have a parent.
        Transform moved = moveParent ? transform.parent : transform;

        // Axis masking example: target (1, 5, 2) with moveY off and current (0, 3, 0) gives (1, 3,
        // 2).
        Vector3 position = setPosition.local ? moved.localPosition : moved.position;
        if (setPosition.moveX) position.x = targetPosition.x;
        if (setPosition.moveY) position.y = targetPosition.y;
        if (setPosition.moveZ) position.z = targetPosition.z;

        if (setPosition.local)
        {
            // Lerp clamps its factor: dampening 5 at 60 fps closes about 8% of the gap per frame,
            // and a factor of 1 or more snaps.
            if (setPosition.dampening > 0)
                moved.localPosition = Vector3.Lerp(moved.localPosition, position, Time.deltaTime * setPosition.dampening);
            else
                moved.localPosition = position;
        }
        else
        {
            if (setPosition.dampening > 0)
                moved.position = Vector3.Lerp(moved.position, position, Time.deltaTime * setPosition.dampening);
            else
                moved.position = position;
        }
    }

    private void FollowScale()
    {
        if (!setScale.@object)
            return;

        Vector3 sourceScale = setScale.@object.transform.localScale;

        if (setScale.scaleX)
        {
            Vector3 scale = transform.localScale;
            // Source scale 2 with multiplier 0.5 and offset 1 gives 2.
            scale.x = sourceScale.x * setScale.multiplierX + setScale.offset.x;
            transform.localScale = scale;
        }
        if (setScale.scaleY)
        {
            Vector3 scale = transform.localScale;
            scale.y = sourceScale.y * setScale.multiplierY + setScale.offset.y;
            transform.localScale = scale;
        }
        if (setScale.scaleZ)
        {
            Vector3 scale = transform.localScale;
            scale.z = sourceScale.z * setScale.multiplierZ + setScale.offset.z;
            transform.localScale = scale;
        }
    }

    private void FollowRotation()
    {
        if (!setRotation.@object)
            return;

        Vector3 sourceAngles = setRotation.@object.transform.eulerAngles;
        Vector3 angles = Vector3.zero;

        if (setRotation.rotateX)
            angles.x = (sourceAngles.x + setRotation.offset.x) * (setRotation.inverseX ? -1 : 1);
        else
            angles.x = setRotation.offset.x;

        if (setRotation.rotateY)
            angles.y = (sourceAngles.y + setRotation.offset.y) * (setRotation.inverseY ? -1 : 1);
        else
            angles.y = setRotation.offset.y;

        if (setRotation.rotateZ)
            angles.z = (sourceAngles.z + setRotation.offset.z) * (setRotation.inverseZ ? -1 : 1);
        else
            angles.z = setRotation.offset.z;

        Quaternion rotation = Quaternion.Euler(angles);
        Transform rotated = moveParent ? transform.parent : transform;

        if (setRotation.local)
        {
            if (setRotation.dampening > 0)
                rotated.localRotation = Quaternion.Lerp(rotated.localRotation, rotation, Time.deltaTime * setRotation.dampening);
            else
                rotated.localRotation = rotation;
        }
        else
        {
            if (setRotation.dampening > 0)
                rotated.rotation = Quaternion.Lerp(rotated.rotation, rotation, Time.deltaTime * setRotation.dampening);
            else
                rotated.rotation = rotation;
        }
    }

    private void FollowRenderer()
    {
        Renderer ownRenderer = gameObject.GetComponent<Renderer>();
        if (!ownRenderer || !setRenderer.@object)
            return;

        if (setRenderer.followEnabled)
            ownRenderer.enabled = setRenderer.@object.enabled;

        if (setRenderer.followMaterialColorAlpha)
        {
            // Outside play mode sharedMaterial is read, because reading material would create a
            // per-renderer material copy.
            float alpha = Application.isPlaying
                ? setRenderer.@object.material.color.a
                : setRenderer.@object.sharedMaterial.color.a;

            Color color = ownRenderer.material.color;
            color.a = alpha;
            ownRenderer.material.color = color;
        }
    }

    private void FollowAnimation()
    {
        Animation ownAnimation = GetComponent<Animation>();
        if (!setAnimation.@object || !ownAnimation)
            return;

        // An explicit clip overrides the source's default clip; the time is then wrapped once by
        // the clip's length.
        AnimationClip clip = setAnimation.clip != null ? setAnimation.clip : setAnimation.@object.clip;
        AnimationState sourceState = setAnimation.@object[clip.name];

        float time = sourceState.time + setAnimation.offset;
        // With length 2, time 0.2 and offset -1, -0.8 becomes 1.2; with time 1.5 and offset 1, 2.5
        // becomes 0.5.
        if (time < 0)
            time += sourceState.length;
        if (time > sourceState.length)
            time -= sourceState.length;

        // Time is synced only when the chosen clip is the source's default clip, and own playback
        // starts if the source is playing.
        if (clip == setAnimation.@object.clip)
        {
            if (setAnimation.@object.isPlaying && !ownAnimation.isPlaying)
                ownAnimation.Play();
            ownAnimation[ownAnimation.clip.name].time = time;
        }
    }
}
