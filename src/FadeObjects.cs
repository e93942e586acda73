/*
 * Switches between named views of a scene by fading groups of objects out and in, setting a
 * camera's culling mask and optionally playing a transition animation. The integer state picks the
 * view. FadeView sets it by name, and play-mode Update compares it with lastState to detect a
 * switch. On a switch, Update builds per-view show and hide lists and runs a timed fade-out of
 * outgoing items followed by a fade-in of the current view's items. Outside play mode, Start snaps
 * renderers to the current view without animating, and Update only refreshes readable labels for
 * the fade objects.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class FadeObjects : MonoBehaviour
{
    /// <summary>
    /// Camera whose cullingMask is set to the active view's cameraLayerMask.
    /// </summary>
    public Camera sceneCamera;
    /// <summary>
    /// Index into views of the requested view; play-mode Update clamps it into range and treats any
    /// difference from lastState as a switch.
    /// </summary>
    public int state;

    // fade settings
    public float fadeTime;
    /// <summary>
    /// Fraction of fadeTime spent fading out the previous view's items before the new view fades
    /// in; Start clamps it to 0..1, and 0 makes outgoing items vanish at once.
    /// </summary>
    public float fadeOffTimeScale;
    public FadeViewData[] views;

    // hide/show signals
    private float fadeStartTime;
    /// <summary>
    /// Both are zero while no fade runs; a switch sets them and the final fade branch zeroes them
    /// again.
    /// </summary>
    private float fadeEndTime;

    // re-init parameters
    private int lastState;
    /// <summary>
    /// False from a switch until the one-time camera, hide and animation step of the fade-in phase
    /// has run.
    /// </summary>
    private bool viewSwitched;

    // hide/show animation
    private Animation currentChangeAnim;
    /// <summary>
    /// Animation and speed last played on a switch, reused backwards by views that have none of
    /// their own.
    /// </summary>
    private float currentChangeAnimSpeed;

    public FadeObjects()
    {
        fadeTime = 0.5f;
        fadeOffTimeScale = 0.25f;
        views = new FadeViewData[0];
        // -1 matches no clamped state, so the first play-mode Update always sets up the current
        // view.
        lastState = -1;
    }

    /// <summary>
    /// Expects at least two entries, the second being the camera changed to; only a match to
    /// sceneCamera reapplies the current view's mask.
    /// </summary>
    public void OnCameraChanged(object[] @params)
    {
        // Cameras are compared by name, so any camera with the same name as sceneCamera also
        // triggers the mask change.
        if (object.Equals(((Component)@params[1]).name, sceneCamera.name))
            sceneCamera.cullingMask = views[state].cameraLayerMask;
    }

    public void Start()
    {
        fadeOffTimeScale = Mathf.Clamp(fadeOffTimeScale, 0f, 1f);

        // In play mode, Update handles renderers, so the rest of Start is only an edit-mode
        // preview.
        if (Application.isPlaying)
            return;

        // the current view is applied last, after every other view was hidden
        for (int step = 0; step < views.Length + 1; step++)
        {
            if (step == state)
                continue;

            // With three views and state 1, the steps run 0, 2 and then 3, which maps back to view
            // 1; an item listed in several views is therefore shown whenever the current view
            // wants it.
            int viewIndex = step < views.Length ? step : state;
            FadeViewData view = views[viewIndex];

            for (int objectIndex = 0; objectIndex < view.objects.Length; objectIndex++)
            {
                var fadeObject = view.objects[objectIndex];
                for (int itemIndex = 0; itemIndex < fadeObject.items.Length; itemIndex++)
                {
                    Renderer itemRenderer = fadeObject.items[itemIndex].GetComponent<Renderer>();
                    // Only current-view items with a positive target alpha are shown; everything
                    // else, including zero-alpha entries of the current view, is disabled.
                    if (state == viewIndex && fadeObject.color.a > 0)
                    {
                        itemRenderer.enabled = true;
                        // Editing sharedMaterials changes the material asset itself, so every
                        // renderer sharing that material shows the new colour.
                        Material[] materials = itemRenderer.sharedMaterials;
                        for (int materialIndex = 0; materialIndex < materials.Length; materialIndex++)
                        {
                            // setRGB applies the whole target colour; otherwise only alpha changes
                            // and the material's RGB is kept.
                            if (fadeObject.setRGB)
                            {
                                materials[materialIndex].color = fadeObject.color;
                            }
                            else
                            {
                                Color color = materials[materialIndex].color;
                                color.a = fadeObject.color.a;
                                materials[materialIndex].color = color;
                            }
                        }
                    }
                    else
                    {
                        itemRenderer.enabled = false;
                    }
                }
            }
        }
    }

    public bool GameObjectInArray(GameObject go, GameObject[] array)
    {
        // Linear scan with Unity's object equality, used to keep duplicates out of the hide list.
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == go)
                return true;
        }
        return false;
    }

    public void Update()
    {
        // Edit mode only refreshes labels; no fading or camera changes happen there.
        if (!Application.isPlaying)
        {
            UpdateEditorNames();
            return;
        }

        if (state < 0)
            state = 0;
        if (state >= views.Length)
            state = views.Length - 1;

        FadeViewData view = views[state];

        // Setup runs once per switch, because lastState is brought level with state at its end.
        if (lastState != state)
        {
            // Lists are rebuilt from scratch on each switch, so revisiting a view gives fresh
            // lists.
            view.itemsToShow = new GameObject[0];
            view.itemsToHide = new GameObject[0];
            view.itemsAlpha = new float[0];

            if (view.itemsToShow.Length == 0)
            {
                for (int objectIndex = 0; objectIndex < view.objects.Length; objectIndex++)
                {
                    var fadeObject = view.objects[objectIndex];
                    for (int itemIndex = 0; itemIndex < fadeObject.items.Length; itemIndex++)
                    {
                        GameObject item = fadeObject.items[itemIndex];
                        // Entries whose target alpha is zero join the hide list, with their
                        // current alpha saved as the fade-out start value.
                        if (fadeObject.color.a > 0)
                        {
                            view.itemsToShow = Append(view.itemsToShow, item);
                        }
                        else
                        {
                            view.itemsToHide = Append(view.itemsToHide, item);
                            view.itemsAlpha = Append(view.itemsAlpha, item.GetComponent<Renderer>().material.color.a);
                        }
                    }
                }
            }

            // remember the starting colors and hide everything that belongs only to other views
            for (int viewIndex = 0; viewIndex < views.Length; viewIndex++)
            {
                FadeViewData otherView = views[viewIndex];
                for (int objectIndex = 0; objectIndex < otherView.objects.Length; objectIndex++)
                {
                    var fadeObject = otherView.objects[objectIndex];
                    // Colours are recorded for every fade object of every view, because the
                    // fade-in lerps from these towards the target colour.
                    fadeObject.originalColors = new Color[fadeObject.items.Length];
                    for (int itemIndex = 0; itemIndex < fadeObject.items.Length; itemIndex++)
                    {
                        GameObject item = fadeObject.items[itemIndex];
                        fadeObject.originalColors[itemIndex] = item.GetComponent<Renderer>().material.color;
                        // An item from another view is queued for fade-out unless the current view
                        // already shows or hides it. For example, an item in views 0 and 1 with
                        // positive alpha in view 1 stays visible when switching to 1.
                        if (viewIndex != state && !GameObjectInArray(item, view.itemsToHide) && !GameObjectInArray(item, view.itemsToShow))
                        {
                            view.itemsToHide = Append(view.itemsToHide, item);
                            view.itemsAlpha = Append(view.itemsAlpha, item.GetComponent<Renderer>().material.color.a);
                        }
                    }
                }
            }

            // hidden items of the new view start fully transparent
            for (int objectIndex = 0; objectIndex < view.objects.Length; objectIndex++)
            {
                var fadeObject = view.objects[objectIndex];
                for (int itemIndex = 0; itemIndex < fadeObject.items.Length; itemIndex++)
                {
                    Renderer itemRenderer = fadeObject.items[itemIndex].GetComponent<Renderer>();
                    // Disabled items of the new view are enabled at alpha zero, and that zero is
                    // stored as their start colour, so they fade in from invisible rather than
                    // popping in.
                    if (!itemRenderer.enabled)
                    {
                        Color color = itemRenderer.material.color;
                        color.a = 0;
                        itemRenderer.material.color = color;
                        fadeObject.originalColors[itemIndex] = color;
                        itemRenderer.enabled = true;
                    }
                }
            }

            viewSwitched = false;
            print(view.name);
            // The tiny offset keeps fadeStartTime non-zero even when Time.time is 0, because zero
            // means no fade is running.
            fadeStartTime = Time.time + 1e-05f;
            fadeEndTime = Time.time + fadeTime;

            // With no fade-out phase, outgoing renderers are disabled right at the switch.
            if (fadeOffTimeScale == 0)
            {
                for (int hideIndex = 0; hideIndex < view.itemsToHide.Length; hideIndex++)
                    view.itemsToHide[hideIndex].GetComponent<Renderer>().enabled = false;
            }

            lastState = state;
        }

        // Timeline for fadeTime 0.5 and fadeOffTimeScale 0.25: fade-out covers the first 0.125 s,
        // fade-in the next 0.375 s, and the first frame after fadeEndTime runs the final branch.
        if (Time.time >= fadeStartTime && fadeStartTime != 0 && fadeEndTime != 0)
        {
            float progress;
            // fadeEndTime minus fadeTime*(1 - fadeOffTimeScale) equals the switch time plus
            // fadeTime*fadeOffTimeScale, which is the end of the fade-out phase.
            if (Time.time < fadeEndTime - fadeTime * (1f - fadeOffTimeScale))
            {
                // fading out the items of the previous view
                progress = (Time.time - fadeStartTime) / (fadeTime * fadeOffTimeScale);
                for (int hideIndex = 0; hideIndex < view.itemsToHide.Length; hideIndex++)
                {
                    Material[] materials = view.itemsToHide[hideIndex].GetComponent<Renderer>().materials;
                    for (int materialIndex = 0; materialIndex < materials.Length; materialIndex++)
                    {
                        Color color = materials[materialIndex].color;
                        // Lerp clamps its factor; doubling progress brings alpha to zero halfway
                        // through the phase, at 0.0625 s in the timeline example.
                        color.a = Mathf.Lerp(view.itemsAlpha[hideIndex], 0f, progress * 2f);
                        materials[materialIndex].color = color;
                    }
                }
            }
            else if (Time.time < fadeEndTime || !viewSwitched)
            {
                // Runs once per switch, at the start of the fade-in phase (or on the first frame
                // past its end, when a zero fadeTime or a long frame skipped that phase).
                if (!viewSwitched)
                {
                    // The culling mask changes only here, after the fade-out phase, so the layer
                    // switch lands between the two halves of the transition.
                    sceneCamera.cullingMask = view.cameraLayerMask;

                    // Outgoing renderers are disabled whatever alpha the fade-out left them at.
                    for (int hideIndex = 0; hideIndex < view.itemsToHide.Length; hideIndex++)
                    {
                        Renderer hideRenderer = view.itemsToHide[hideIndex].GetComponent<Renderer>();
                        for (int materialIndex = 0; materialIndex < hideRenderer.materials.Length; materialIndex++)
                            hideRenderer.enabled = false;
                    }

                    // Making the view's clip the Animation's default clip lets Play() and the
                    // clip.name lookups below use it.
                    if (view.changeAnim.animation && view.changeAnim.clip)
                        view.changeAnim.animation.clip = view.changeAnim.clip;

                    // a view without its own animation plays the previous one backwards; the
                    // borrowed one is cleared after playing, so the next visit borrows afresh
                    bool borrowedChangeAnim = !view.changeAnim.animation && currentChangeAnim;
                    // A borrowed animation plays the previous one in reverse: a previous speed of
                    // 1.5 becomes -1.5.
                    if (borrowedChangeAnim)
                    {
                        view.changeAnim.animation = currentChangeAnim;
                        view.changeAnim.speed = -1 * Mathf.Abs(currentChangeAnimSpeed);
                        view.changeAnim.animation[view.changeAnim.animation.clip.name].speed = 2f;
                    }

                    if (view.changeAnim.animation)
                    {
                        // Stored so the next view without its own animation can reverse this one.
                        currentChangeAnim = view.changeAnim.animation;
                        currentChangeAnimSpeed = view.changeAnim.speed;

                        AnimationState clipState = view.changeAnim.animation[view.changeAnim.animation.clip.name];
                        clipState.speed = 1f;
                        // ClampForever holds the last frame when the clip ends, keeping the pose
                        // until the next switch.
                        view.changeAnim.animation.wrapMode = WrapMode.ClampForever;

                        // Time is clamped to the clip range for the direction of play, so forward
                        // play starts no earlier than 0 and reverse play no later than the clip's
                        // length.
                        if (view.changeAnim.speed >= 0)
                        {
                            if (clipState.time < 0)
                                clipState.time = 0;
                        }
                        else if (clipState.time > clipState.length)
                        {
                            clipState.time = clipState.length;
                        }

                        clipState.speed = view.changeAnim.speed;
                        view.changeAnim.animation.Play();
                    }

                    if (borrowedChangeAnim)
                        view.changeAnim.animation = null;

                    viewSwitched = true;
                }

                // fading in the items of the current view
                progress = (Time.time - fadeStartTime - fadeTime * fadeOffTimeScale) / (fadeTime * (1f - fadeOffTimeScale));
                // progress runs from 0 at the start of the phase to 1 at fadeEndTime; in the
                // example, 0.25 s after the switch gives (0.25 - 0.125) / 0.375 = 1/3. Lerp clamps
                // it, so an overrunning frame lands exactly on the target colour.
                for (int objectIndex = 0; objectIndex < view.objects.Length; objectIndex++)
                {
                    var fadeObject = view.objects[objectIndex];
                    for (int itemIndex = 0; itemIndex < fadeObject.items.Length; itemIndex++)
                    {
                        Material[] materials = fadeObject.items[itemIndex].GetComponent<Renderer>().materials;
                        for (int materialIndex = 0; materialIndex < materials.Length; materialIndex++)
                        {
                            if (fadeObject.setRGB)
                            {
                                materials[materialIndex].color = Color.Lerp(fadeObject.originalColors[itemIndex], fadeObject.color, progress);
                            }
                            else
                            {
                                Color color = materials[materialIndex].color;
                                color.a = Mathf.Lerp(fadeObject.originalColors[itemIndex].a, fadeObject.color.a, progress);
                                materials[materialIndex].color = color;
                            }
                        }
                    }
                }
            }
            else
            {
                // Final frame: outgoing renderers stay disabled, and zeroing both times leaves
                // this block idle until the next switch.
                for (int hideIndex = 0; hideIndex < view.itemsToHide.Length; hideIndex++)
                    view.itemsToHide[hideIndex].GetComponent<Renderer>().enabled = false;
                fadeStartTime = 0;
                fadeEndTime = 0;
            }
        }

        // Runs every play-mode frame, fade or not, passing the kGlobals.texts flag on to the text
        // manager.
        if (kGlobals.texts)
            ActivateTexts();
        else
            DeactivateTexts();
    }

    private void UpdateEditorNames()
    {
        for (int viewIndex = 0; viewIndex < views.Length; viewIndex++)
        {
            FadeViewData view = views[viewIndex];

            // Edit-mode default: the first time an animation is assigned to a view whose speed is
            // 0, speed becomes 1, and lastAnimation is stored so this happens only once.
            if (view.changeAnim.lastAnimation != view.changeAnim.animation && view.changeAnim.speed == 0 && view.changeAnim.lastAnimation == null)
            {
                view.changeAnim.speed = 1f;
                view.changeAnim.lastAnimation = view.changeAnim.animation;
            }

            for (int objectIndex = 0; objectIndex < view.objects.Length; objectIndex++)
            {
                var fadeObject = view.objects[objectIndex];
                // Label example: setRGB with colour (1, 0.504, 0, 1) and items A and B gives "(1,
                // 0.5, 0, 1) - A, B"; alpha-only with alpha 0.25 gives "(-, -, -,0.25) - A, B".
                fadeObject.name = string.Empty;

                if (fadeObject.setRGB)
                    fadeObject.name += "(" + RoundToHundredths(fadeObject.color.r) + ", " + RoundToHundredths(fadeObject.color.g) + ", " + RoundToHundredths(fadeObject.color.b) + ", " + RoundToHundredths(fadeObject.color.a) + ") - ";
                else
                    fadeObject.name += "(-, -, -," + RoundToHundredths(fadeObject.color.a) + ") - ";

                for (int itemIndex = 0; itemIndex < fadeObject.items.Length; itemIndex++)
                {
                    fadeObject.name += fadeObject.items[itemIndex].name;
                    if (itemIndex < fadeObject.items.Length - 1)
                        fadeObject.name += ", ";
                }
            }
        }
    }

    private static float RoundToHundredths(float value)
    {
        // 0.456 becomes 45.6, rounds to 46 and is returned as 0.46.
        return Mathf.Round(value * 100) / 100;
    }

    private static T[] Append<T>(T[] array, T item)
    {
        // Returns a new array one element longer and leaves the input as it was, so callers must
        // keep the returned array.
        T[] result = new T[array.Length + 1];
        System.Array.Copy(array, result, array.Length);
        result[array.Length] = item;
        return result;
    }

    public void ActivateTexts()
    {
        k.textManager.ActivateText2Ds();
        k.textManager.ActivateLines();
        k.textManager.ActivateText3Ds();
        k.textManager.ActivateObjects();
    }

    public void DeactivateTexts()
    {
        k.textManager.DeactivateText2Ds();
        k.textManager.DeactivateLines();
        k.textManager.DeactivateText3Ds();
        k.textManager.DeactivateObjects();
    }

    public void FadeView(object[] @params)
    {
        // Message-style entry point: the first parameter is read as the view name, and a
        // non-string gives null.
        FadeView(@params[0] as string);
    }

    public void FadeView(string _name)
    {
        // The first view with a matching name wins, and no match leaves state unchanged; the
        // switch itself happens on the next play-mode Update.
        for (int i = 0; i < views.Length; i++)
        {
            if (views[i].name == _name)
            {
                state = i;
                break;
            }
        }
    }
}
