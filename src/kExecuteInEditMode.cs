/*
 * Copies the screen size into static fields on each Update; the ExecuteInEditMode attribute makes
 * Unity run Update in the editor as well as in Play mode.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/ExecuteInEditMode"),]
public class kExecuteInEditMode : kAsset {
    [NonSerialized]
    public static int screenWidth;
    [NonSerialized]
    public static int screenHeight;
    public kExecuteInEditMode() {
    }
    static kExecuteInEditMode() {
    }

    public virtual void  Update() {
        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    public override void  Main() {
    }
}
