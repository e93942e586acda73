using UnityEngine;
using System;

/// <summary>
/// Animation list player of the old assets; replaced by kAnimationPlayer. kService warns when a scene still has one.
/// </summary>
[Serializable]
public class AnimationPlayerList : MonoBehaviour {
}
