using UnityEngine;
using System;

/// <summary>
/// Animation list of the old assets, kept on the deprecated child of the service; the animations
/// are played by kAnimationPlayer.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Deprecated/Animations")]
public class kAnimations : MonoBehaviour {
}
