using UnityEngine;
using System;

/// <summary>
/// Player bar for the scene's animations. It holds a list of items (animations and sounds played
/// together, see AnimationListItem); the current item is chosen by the control button with the
/// same id. The bar shows a play/pause button, a slider to seek and the time as m:ss; the player
/// time runs from 0 at the item's startTime to its length (endTime, or the longest animation).
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Players/AnimationPlayer")]
public class kAnimationPlayer : kPlayer {

	public AnimationListItem[] items = new AnimationListItem[0];
	public int currentItem;

	private AnimationListItem current;

	public override void Start() {
		base.Start();
		if (k.events) k.events.AddToReceivers(gameObject, MessageSendingMethod.Send, false);
		SelectItem(currentItem);
	}

	public override void OnEnable() {
		base.OnEnable();
		if (current != null) SelectItem(currentItem);
	}

	/// <summary>
	/// Makes the item current: it is reset to its start, the bar is shown, and it plays when it is
	/// set to autoplay.
	/// </summary>
	public virtual void SelectItem(int index) {
		if (current != null) current.ResetSounds();
		current = (index >= 0 && index < items.Length) ? items[index] : null;
		if (current == null) return;
		currentItem = index;
		current.ResetItem();
		current.longestAnimation = current.GetLongestAnimation();
		if (current.adjustSpeedToLongestSound) {
			AudioSource sound = current.GetLongestSound();
			// The animation is stretched so that it ends together with its longest sound.
			if (sound && current.longestAnimation) current.speed = GetClipLength(current.longestAnimation) / sound.clip.length;
		}
		SetLength(GetItemLength(current));
		SetTime(0);
		SetState(PlayerState.Paused);
		Show();
		if (current.autoplay) Play();
	}

	public override void Update() {
		// A drag of the slider seeks (only the slider changes time without lastTime).
		if (current != null && time != lastTime) SetTime(time);

		base.Update();

		if (current != null && IsPlaying()) {
			Animation longest = current.longestAnimation;
			time = longest ? longest[longest.clip.name].time - current.startTime : time + Time.deltaTime * current.speed;
			lastTime = time;
			if (time >= length) {
				if (current.loop) {
					SetTime(0);
					Play();
				} else {
					time = length;
					lastTime = time;
					Pause();
					if (current.autorewind) Rewind();
				}
			}
		}
	}

	public override void Play() {
		if (current == null) return;
		if (time >= length) SetTime(0);
		base.Play();
		UnmuteSound();
		SetSpeed(current.speed);
		for (int i = 0; i < current.sounds.Length; i++) {
			AudioSource sound = current.sounds[i];
			if (sound && sound.clip) {
				sound.time = current.startTime + time;
				sound.Play();
			}
		}
	}

	public override void Pause() {
		base.Pause();
		if (current == null) return;
		SetSpeed(0);
		for (int i = 0; i < current.sounds.Length; i++) {
			if (current.sounds[i]) current.sounds[i].Pause();
		}
	}

	public override void Rewind() {
		SetTime(0);
	}

	/// <summary>
	/// Moves the animations and sounds of the current item to the time.
	/// </summary>
	public override void SetTime(float _time) {
		base.SetTime(_time);
		if (current == null) return;
		for (int i = 0; i < current.animations.Length; i++) {
			Animation anim = current.animations[i];
			if (anim && anim.clip) {
				anim[anim.clip.name].time = current.startTime + _time;
				anim.Sample();
			}
		}
		for (int i = 0; i < current.sounds.Length; i++) {
			AudioSource sound = current.sounds[i];
			if (sound && sound.clip) sound.time = Mathf.Min(current.startTime + _time, sound.clip.length);
		}
	}

	protected override void Content(bool isRTL, Event e) {
		if (showButton && GUILayout.Button(string.Empty, GetCurrentButtonStyle(isRTL))) DoButtonClick();
		time = GUILayout.HorizontalSlider(time, 0, length, "Player Slider", "Player Slider Thumb");
		if (showLabel) GUILayout.Label(FormatTime(time) + " / " + FormatTime(length), "Player Label");
	}

	protected override void DoButtonClick() {
		if (IsPlaying()) Pause();
		else if (IsPaused()) Play();
	}

	/// <summary>
	/// A control button click selects the item with the button's id.
	/// </summary>
	public virtual void OnControlButtonClick(object[] @params) {
		ControlButtonStruct button = @params[0] as ControlButtonStruct;
		if (button == null) return;
		for (int i = 0; i < items.Length; i++) {
			if (items[i] != null && items[i].id == button.id) {
				SelectItem(i);
				return;
			}
		}
	}

	/// <summary>
	/// The narrations (an ExternalAudio beside a sound of the current item) are loaded by the player once the
	/// service is ready and again on a language change, taking their clip in the current language at once.
	/// </summary>
	public virtual void OnReady() {
		if (current == null) return;
		for (int i = 0; i < current.sounds.Length; i++) {
			ExternalAudio narration = current.sounds[i] ? current.sounds[i].GetComponent<ExternalAudio>() : null;
			if (narration) narration.Load(true);
		}
	}

	public virtual void OnLanguageChanged(object[] @params) {
		OnReady();
	}

	private void SetSpeed(float speed) {
		for (int i = 0; i < current.animations.Length; i++) {
			Animation anim = current.animations[i];
			if (anim && anim.clip) {
				anim[anim.clip.name].speed = speed;
				if (!anim.isPlaying) anim.Play();
			}
		}
	}

	private float GetClipLength(Animation anim) {
		return anim[anim.clip.name].length;
	}

	/// <summary>
	/// From startTime to endTime, or to the end of the longest animation when endTime is not after
	/// startTime.
	/// </summary>
	private float GetItemLength(AnimationListItem item) {
		if (item.endTime > item.startTime) return item.endTime - item.startTime;
		return item.longestAnimation ? GetClipLength(item.longestAnimation) - item.startTime : 0;
	}
}
