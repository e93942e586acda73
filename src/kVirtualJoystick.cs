using UnityEngine;
using System;

/// <summary>
/// On-screen joystick for the first-person camera. While attached and active it is drawn at the
/// bottom of the screen (left, centre or right); a Fire1 drag that starts on it raises
/// OnJoystickMoveTurn with [move, turn] from -1 to 1 (up moves forward, sideways turns), and
/// [0, 0] on release.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Objects/VirtualJoystick")]
public class kVirtualJoystick : MonoBehaviour {

	public JoystickHorizontalAlign horizontalAlign = JoystickHorizontalAlign.Left;
	/// <summary>
	/// Size of the joystick area and its distance from the screen edges, in pixels.
	/// </summary>
	public float size = 120f;
	public float margin = 20f;

	private kCameraFirstPerson attachedCamera;
	private bool active = true;
	private bool created;
	private bool dragging;
	private float move;
	private float turn;

	public virtual void Create() {
		created = true;
	}

	public virtual void Update() {
		if (!IsAttached() || !active) {
			dragging = false;
			return;
		}
		Rect area = GetRect();
		Vector2 position = kUtils.ReverseY(Input.mousePosition);
		if (Input.GetButtonDown("Fire1") && area.Contains(position)) dragging = true;

		float newMove = 0;
		float newTurn = 0;
		if (dragging && Input.GetButton("Fire1")) {
			newTurn = Mathf.Clamp((position.x - area.center.x) / (area.width * 0.5f), -1, 1);
			newMove = Mathf.Clamp((area.center.y - position.y) / (area.height * 0.5f), -1, 1);
		} else {
			dragging = false;
		}
		if (newMove != move || newTurn != turn) {
			move = newMove;
			turn = newTurn;
			if (k.events) k.events.DoJoystickMoveTurn(move, turn);
		}
	}

	public virtual void OnGUI() {
		if (IsAttached() && active) {
			Rect area = GetRect();
			GUI.Box(area, string.Empty);
			Rect thumb = new Rect(area.center.x + turn * area.width * 0.5f - area.width * 0.15f, area.center.y - move * area.height * 0.5f - area.height * 0.15f, area.width * 0.3f, area.height * 0.3f);
			GUI.Box(thumb, string.Empty);
		}
	}

	public virtual Rect GetRect() {
		float left = kScreen.rect.left + margin;
		if (horizontalAlign == JoystickHorizontalAlign.Center) left = kScreen.rect.left + (kScreen.rect.width - size) * 0.5f;
		else if (horizontalAlign == JoystickHorizontalAlign.Right) left = kScreen.rect.right - margin - size;
		return new Rect(left, kScreen.rect.bottom - margin - size, size, size);
	}

	public virtual void AttachToCamera(kCameraFirstPerson camera) {
		if (created) attachedCamera = camera;
	}

	public virtual void DetachFromCamera() {
		attachedCamera = null;
		if (move != 0 || turn != 0) {
			move = 0;
			turn = 0;
			if (k.events) k.events.DoJoystickMoveTurn(move, turn);
		}
	}

	public virtual bool IsAttached() {
		return attachedCamera != null;
	}

	public virtual void SetActive(bool _active) {
		active = _active;
	}

	public virtual void SetHorizontalAlign(JoystickHorizontalAlign align) {
		horizontalAlign = align;
	}

	public virtual string HorizontalAlignEnumToString(JoystickHorizontalAlign align) {
		return align.ToString().ToLower();
	}

	public virtual JoystickHorizontalAlign HorizontalAlignStringToEnum(string align) {
		switch (align.ToLower()) {
		case "center":
			return JoystickHorizontalAlign.Center;
		case "right":
			return JoystickHorizontalAlign.Right;
		default:
			return JoystickHorizontalAlign.Left;
		}
	}
}
