using UnityEngine;
using System;

/// <summary>
/// Sound player of the old assets; replaced by kAnimationPlayer. kService warns when a scene still has one.
/// </summary>
[Serializable]
public class SoundPlayer : MonoBehaviour {
}
