using UnityEngine;

/// <summary>
/// Tells a click from a drag for the Fire1 button. Call Update once a frame before reading and
/// Reset after: click is set on the frame the button is released without having moved more than
/// dragDistance pixels; drag is set on every frame the button is held (the callers tell a moving
/// cursor by IsCursorInMovement).
/// </summary>
public class CommonClickHandler {

	/// <summary>
	/// State of one button.
	/// </summary>
	public class ButtonState {
		public bool buttonDown;
		public bool click;
		public bool drag;
		public Vector2 pressPosition;
		public bool dragStarted;
	}

	public ButtonState leftButton = new ButtonState();
	/// <summary>
	/// Pixels the cursor may move while pressed and still make a click.
	/// </summary>
	public int dragDistance;
	/// <summary>
	/// Seconds after its last move during which the cursor counts as moving.
	/// </summary>
	public float movementTime;

	private Vector2 lastPosition;
	private float lastMoveTime = -1;

	public CommonClickHandler (int dragDistance, float movementTime) {
		this.dragDistance = dragDistance;
		this.movementTime = movementTime;
		this.lastPosition = Input.mousePosition;
	}

	public virtual void Update() {
		Vector2 position = Input.mousePosition;
		if (position != lastPosition) lastMoveTime = Time.time;
		lastPosition = position;

		bool down = Input.GetButton("Fire1");
		if (Input.GetButtonDown("Fire1")) {
			leftButton.pressPosition = position;
			leftButton.dragStarted = false;
		}
		if (down && Vector2.Distance(position, leftButton.pressPosition) > dragDistance) leftButton.dragStarted = true;
		if (!down && leftButton.buttonDown && !leftButton.dragStarted) leftButton.click = true;
		leftButton.drag = down;
		leftButton.buttonDown = down;
	}

	/// <summary>
	/// Whether the cursor moved within the last movementTime seconds.
	/// </summary>
	public virtual bool IsCursorInMovement() {
		return lastMoveTime >= 0 && Time.time - lastMoveTime <= movementTime;
	}

	/// <summary>
	/// Clears the one-frame click and drag flags.
	/// </summary>
	public virtual void Reset() {
		leftButton.click = false;
		leftButton.drag = false;
	}
}
