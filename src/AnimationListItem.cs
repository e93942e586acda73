/*
 * Groups Animation components and AudioSources that play together as one serializable item, with
 * shared settings such as start time and speed. ResetItem is the entry point: it rewinds and
 * freezes each animation that has a clip at time zero and stops each sound, then moves both to
 * startTime. The reset steps must run before the start-time steps, or startTime would be
 * overwritten with zero. The lookup methods scan the arrays and skip null entries and entries
 * without a clip.
 */
using UnityEngine;

[System.Serializable]
public class AnimationListItem
{
	// Define serialized variables

	public string id;

	public bool autoplay;
	public bool autorewind;
	public bool loop;

	public float startTime;
	public float endTime;
	public float speed;

	public bool adjustSpeedToLongestSound;
	
	public Animation[] animations;
	public AudioSource[] sounds;

	// Define regular variables

	[HideInInspector] public Animation longestAnimation;

	/// <summary>
	/// Empty arrays let the loops run zero times instead of failing on a null array.
	/// </summary>
	public AnimationListItem()
	{
		id = string.Empty;
		autoplay = true;
		autorewind = true;
		speed = 1.0f;
		animations = new Animation[] {};
		sounds = new AudioSource[] {};
	} // Constructor

	public virtual void ResetAnimation(Animation anim)
	{
		if (anim && anim.clip)
		{
			// AlwaysAnimate keeps the state advancing even while its renderers are offscreen.
			anim.cullingType = AnimationCullingType.AlwaysAnimate;

			AnimationState state = anim[anim.clip.name];

			state.time = 0;
			// Speed 0 followed by Play leaves the clip playing but frozen on its first frame until
			// a speed is set.
			state.speed = 0;

			// Once and Default would stop and rewind at the clip end; ClampForever holds the last
			// frame instead.
			if (state.wrapMode == WrapMode.Once || state.wrapMode == WrapMode.Default) state.wrapMode = WrapMode.ClampForever;
			anim.Play();
		}
	} // ResetAnimation

	public virtual void ResetAnimations()
	{
		for (int i=0; i<animations.GetLength(0); i++) ResetAnimation(animations[i]);
	} // ResetAnimations

	public virtual void ResetSound(AudioSource sound)
	{
		if (sound && sound.clip)
		{
			sound.time = 0;
			sound.Stop();
		}
	} // ResetSound

	public virtual void ResetSounds()
	{
		for (int i=0; i<sounds.GetLength(0); i++) ResetSound(sounds[i]);
	} // ResetSounds

	public virtual void ResetItem()
	{
		ResetAnimations();
		ResetSounds ();

		SetAnimationsStartTime();
		SetSoundsStartTime();
				
		// A speed of 0 is treated as unset and becomes 1.0.
		if (speed == 0) speed = 1.0f;
	} // ResetItem

	public virtual void SetAnimationsStartTime()
	{
		for (int i=0; i<animations.GetLength(0); i++)
		{
			Animation anim = animations[i];			
			if (anim && anim.clip) anim[anim.clip.name].time = startTime;
		}
	} // SetAnimationsStartTime

	public virtual void SetSoundsStartTime()
	{
		for (int i=0; i<sounds.GetLength(0); i++)
		{
			AudioSource sound = sounds[i];
			if (sound && sound.clip) sound.time = startTime;
		}
	} // SetSoundsStartTime

	public virtual Animation GetLongestAnimation()
	{
		Animation longest = null;
		
		for (int index=0; index<animations.GetLength(0); index++)
		{
			Animation anim = animations[index];
			
			if (anim && anim.clip)
			{
				if (longest)
				{
					// The comparison is strict, so on equal lengths the earlier array entry is
					// kept.
					if (longest[longest.clip.name].length < anim[anim.clip.name].length) longest = anim;
				}
				else longest = anim;
			}
		}
		
		return longest;
	} // GetLongestAnimation

	public virtual AudioSource GetLongestSound()
	{
		AudioSource longest = null;
		
		for (int index=0; index<sounds.GetLength(0); index++)
		{
			AudioSource sound = sounds[index];

			// Clips with the dummy clip name are never counted as the longest sound.
			if (sound && sound.clip && sound.clip.name != kConstants.DUMMY_AUDIO_CLIP_NAME)
			{
				// For clip lengths 4, 6 and 6 the second sound wins, because only a strictly
				// longer clip replaces the current one.
				if (!longest || (longest && longest.clip && sound.clip.length > longest.clip.length)) longest = sound;
			}
		}
		
		return longest;
	} // GetLongestSound

	public virtual bool HasAnimationAttached()
	{
		bool hasAnimationAttached = false;

		for (int index=0; index<animations.GetLength(0); index++)
		{
			if (animations[index] && animations[index].clip)
			{
				hasAnimationAttached = true;
				break;
			}	
		}

		return hasAnimationAttached;
	} // HasAnimationAttached
} // AnimationListItem
