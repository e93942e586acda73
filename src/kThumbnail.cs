/*
 * Places a control button's thumbnail just above the control bar and draws it while the component
 * is enabled. Show computes the rectangle once. Hide disables drawing. Disabling also clears the
 * thumbnail, so GetThumbnail returns null afterwards.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows the thumbnail of a control button above the control bar, centred on the button and kept
/// on screen.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/GUI/Thumbnail")]
public class kThumbnail : kAsset {
	public float maxHeight = 120f;
	private ThumbnailStruct thumbnail;
	private Rect thumbnailRect = kConstants.NULLRECT;

	public virtual void Awake() {
		enabled = false;
	}

	public virtual void Show(ThumbnailStruct _thumbnail) {
		if (_thumbnail == null || !_thumbnail.image) return;
		thumbnail = _thumbnail;
		float height = maxHeight * kGlobals.skinSize;
		// This keeps the image's aspect ratio. For example, a 200×100 image with maxHeight 120 and
		// skin size 1 gives 240×120. The Max(1) guards against a zero height.
		float width = height * thumbnail.image.width / Mathf.Max(1f, thumbnail.image.height);
		Rect barRect = k.controlBar.GetRect();
		// The thumbnail is centred on the button, then clamped between 0 and the screen width
		// minus its own width.
		float x = Mathf.Clamp(thumbnail.parentRect.x + thumbnail.parentRect.width / 2f - width / 2f, 0f, Mathf.Max(0f, Screen.width - width));
		thumbnailRect = new Rect(x, barRect.y - height, width, height);
		enabled = true;
		k.events.DoThumbnailShow(thumbnail);
	}

	public virtual void Hide() {
		enabled = false;
	}

	public virtual ThumbnailStruct GetThumbnail() {
		return thumbnail;
	}

	public virtual void OnGUI() {
		if (thumbnail == null || !thumbnail.image) return;
		GUI.skin = k.skinManager.GetCurrentGUISkin();
		GUI.depth = kConstants.GUI_DEPTH_CONTROLBAR;
		GUI.Box(thumbnailRect, string.Empty, "Thumbnail");
		GUI.DrawTexture(thumbnailRect, thumbnail.image, ScaleMode.ScaleToFit);
	}

	public virtual void OnDisable() {
		thumbnail = null;
		thumbnailRect = kConstants.NULLRECT;
	}
}
