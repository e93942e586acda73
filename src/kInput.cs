using UnityEngine;
using System;

/// <summary>
/// Answers whether the mouse or a touch is free for the scene: not over a bar, page, watermark or
/// window of the service GUI, not dragging a GUI window, and, for each FreeExclude kind asked for,
/// not over such an element (a GUITexture/GUIText, a 2D text, a 3D text). It raises
/// OnClickedAnywhere for a Fire1 press outside the GUI, and OnDoubleClicked when Fire1 is pressed
/// twice within doubleClickTime on free space.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/System/Input")]
public class kInput : MonoBehaviour {

	public float doubleClickTime = 0.3f;
	/// <summary>
	/// Pixels the second press may lie from the first.
	/// </summary>
	public float doubleClickDistance = 10f;

	private bool guiDragging;
	private float lastClickTime = -1;
	private Vector2 lastClickPosition;

	public virtual void Update() {
		// A press outside the GUI is reported with its GUI position (pages and hints close on it).
		if (Input.GetButtonDown("Fire1") && IsMouseOnScreen() && !IsMouseOverGUI()) {
			if (k.events) k.events.DoClickedAnywhere(new ClickPosition(kUtils.ReverseY(Input.mousePosition)));
		}
		if (Input.GetButtonDown("Fire1") && IsMouseFree()) {
			Vector2 position = Input.mousePosition;
			if (lastClickTime >= 0 && Time.time - lastClickTime <= doubleClickTime && Vector2.Distance(position, lastClickPosition) <= doubleClickDistance) {
				lastClickTime = -1;
				if (k.events) k.events.DoDoubleClicked();
			} else {
				lastClickTime = Time.time;
				lastClickPosition = position;
			}
		}
	}

	public virtual void SetGUIDragging(bool dragging) {
		guiDragging = dragging;
	}

	public virtual bool IsMouseOnScreen() {
		Vector3 position = Input.mousePosition;
		return position.x >= 0 && position.y >= 0 && position.x <= Screen.width && position.y <= Screen.height;
	}

	/// <summary>
	/// Whether the mouse is over the service GUI or a GUI window is being dragged.
	/// </summary>
	public virtual bool IsMouseOverGUI() {
		if (guiDragging || GUIUtility.hotControl != 0) return true;
		if (k.toolBar && k.toolBar.IsMouseOverBar()) return true;
		if (k.controlBar && (k.controlBar.IsMouseOverBar() || k.controlBar.IsMouseOverIcons())) return true;
		if (k.watermark && k.watermark.IsMouseOverWatermark()) return true;
		foreach (UnityEngine.Object page in FindObjectsOfType(typeof(kPage))) {
			if (((kPage)page).IsMouseOverPage()) return true;
		}
		foreach (UnityEngine.Object window in FindObjectsOfType(typeof(kCustomWindow))) {
			if (((kCustomWindow)window).GetVisible() && ((kCustomWindow)window).IsMouseOverWindow()) return true;
		}
		return false;
	}

	/// <summary>
	/// Whether the last touch is over the service GUI.
	/// </summary>
	public virtual bool IsTouchOverGUI() {
		if (guiDragging) return true;
		if (k.toolBar && k.toolBar.IsTouchOverBar()) return true;
		if (k.controlBar && (k.controlBar.IsTouchOverBar() || k.controlBar.IsTouchOverIcons())) return true;
		if (k.watermark && k.watermark.IsTouchOverWatermark()) return true;
		foreach (UnityEngine.Object page in FindObjectsOfType(typeof(kPage))) {
			if (((kPage)page).IsTouchOverPage()) return true;
		}
		return false;
	}

	public virtual bool IsMouseFree(params FreeExclude[] excludes) {
		if (!IsMouseOnScreen() || IsMouseOverGUI()) return false;
		return IsPositionFree(Input.mousePosition, excludes);
	}

	/// <summary>
	/// True when there is no touch, or the last touch is free.
	/// </summary>
	public virtual bool IsTouchFree(params FreeExclude[] excludes) {
		if (Input.touchCount == 0) return true;
		if (IsTouchOverGUI()) return false;
		return IsPositionFree(Input.GetTouch(Input.touchCount - 1).position, excludes);
	}

	/// <summary>
	/// Checks a screen position (origin bottom left) against the element kinds asked for.
	/// </summary>
	protected virtual bool IsPositionFree(Vector2 position, FreeExclude[] excludes) {
		if (excludes.Length == 0 || !k.cameraManager || !k.cameraManager.GetCurrentCamera()) return true;
		Camera camera = k.cameraManager.GetCurrentCamera().GetComponent<Camera>();

		GUILayer layer = camera.GetComponent<GUILayer>();
		GUIElement element = layer ? layer.HitTest(position) : null;
		if (element) {
			FreeExclude kind = element.GetComponent(typeof(kText2D)) ? FreeExclude.Text2D : FreeExclude.GUIElement;
			if (Array.IndexOf(excludes, kind) > -1) return false;
		}

		if (Array.IndexOf(excludes, FreeExclude.Text3D) > -1) {
			RaycastHit hit;
			if (Physics.Raycast(camera.ScreenPointToRay(position), out hit, Mathf.Infinity, camera.cullingMask)) {
				if (hit.collider.GetComponent(typeof(Text3D))) return false;
			}
		}
		return true;
	}
}
