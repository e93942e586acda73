using System;
using UnityEngine;

/// <summary>
/// The animation a view plays when it is switched to: the Animation, its clip and speed (a
/// negative speed plays it backwards); lastAnimation serves the inspector.
/// </summary>
[Serializable]
public class FadeViewChangeAnimData {
	public Animation animation;
	public AnimationClip clip;
	public float speed = 1f;

	[HideInInspector]
	public Animation lastAnimation;
}
