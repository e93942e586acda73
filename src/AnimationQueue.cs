/*
 * Plays a configured sequence of clips on this object's Animation component, queuing each entry's
 * clip as many times as its multiplier. Awake clears the component's own clip and, when the
 * component plays automatically, calls ResetAnimation, which is Stop followed by Play. The
 * nowPlaying flag turns Play into a no-op until Stop clears it.
 */
using UnityEngine;

[System.Serializable]
public class AnimationQueueClass {
	public AnimationClip animationClip;
	public int multiplier = 1;
	public bool moveElementUp;
	public bool moveElementDown;
}

[ExecuteInEditMode]
[System.Serializable]
[AddComponentMenu("Accessories/Misc/AnimationQueue")]
public class AnimationQueue : MonoBehaviour {
	private bool nowPlaying;
	public bool debugPlay;
	public bool debugStop;
	public bool debugReset;
	public AnimationQueueClass[] animationQueue = new AnimationQueueClass[0];
	
	public virtual void Awake() {
		if ( tag == "EditorOnly" ) return;
		if ( GetComponent<Animation>() ) {
			GetComponent<Animation>().clip = null;
			if ( GetComponent<Animation>().playAutomatically ) ResetAnimation();
		}
	}
	
	public virtual void Play() {
		if ( GetComponent<Animation>() && !nowPlaying ) {
			nowPlaying = true;
			GetComponent<Animation>().Stop();
			for ( int i = 0; i < animationQueue.Length; i++ ) {
				// Example: entries A with multiplier 2 and B with multiplier 1 queue A, A, B; a
				// multiplier of 0 or less queues nothing for that entry.
				for ( int j = 0; j < animationQueue[i].multiplier; j++ ) GetComponent<Animation>().PlayQueued( animationQueue[i].animationClip.name );
			}
		}
	}
	
	public virtual void Stop() {
		if ( GetComponent<Animation>() ) {
			nowPlaying = false;
			GetComponent<Animation>().Stop();
		}
	}
	
	public virtual void ResetAnimation() {
		Stop();
		Play();
	}
	
	public virtual void Main() { }
}
