using System;
using UnityEngine;

/// <summary>
/// Blinks the GUIText of its object: Blink switches it off and on blinkCount times, every
/// blinkInterval seconds, and leaves it on.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/GUI/GUIText Blink")]
public class GUITextBlink : MonoBehaviour {
	public int blinkCount = 3;
	public float blinkInterval = 0.15f;

	protected bool blinking;
	protected float blinkStart;

	public virtual void Blink() {
		blinking = true;
		blinkStart = Time.time;
		Apply(false);
	}

	public virtual void Update() {
		if (!blinking) return;
		int step = (int)((Time.time - blinkStart) / blinkInterval);
		if (step >= blinkCount * 2) {
			blinking = false;
			Apply(true);
		} else Apply(step % 2 == 1);
	}

	protected virtual void Apply(bool on) {
		GUIText text = (GUIText)GetComponent(typeof(GUIText));
		if (text) text.enabled = on;
	}
}
