using System;
using UnityEngine;

/// <summary>
/// A drag-and-drop item: sits on the clickable object, whose parent (the pivot) is what moves. It
/// keeps the item's original places (where it counts as placed), the place it is dragged to (the
/// pivot follows it), its selection, its position state, and the plane it is dragged on. Its looks
/// are those of meshObject (or its own renderer without one), which follows the pivot: colour,
/// visibility, a highlight that fades back, and an X-ray object shown while it is not in place.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Drag And Drop/Click")]
public class DragAndDropClick : MonoBehaviour {
	public GameObject meshObject;
	public GameObject xRayObject;
	public Color highlightColor = Color.green;
	public float highlightTime = 1f;
	public float moveSpeed = 15f;

	protected Vector3[] originalPositions = new Vector3[0];
	protected Quaternion originalRotation = Quaternion.identity;
	protected Vector3 desiredPosition = Vector3.zero;
	protected Vector3 clickPoint = Vector3.zero;
	protected Quaternion hitPlaneRotation = Quaternion.identity;
	protected DragAndDropClickPositionState positionState = DragAndDropClickPositionState.Wrong;
	protected bool occlusion;
	protected bool selected;
	protected float selectionTime = -1000f;
	protected Color meshColor = Color.white;
	protected Color currentHighlightColor;
	protected float highlightStart;
	protected bool highlighting;
	protected Vector3 meshOffsetPosition;
	protected Quaternion meshOffsetRotation = Quaternion.identity;

	public virtual void Awake() {
		Transform pivot = GetPivot();
		originalPositions = new Vector3[] { pivot.position };
		originalRotation = pivot.rotation;
		SetMeshObject(meshObject);
		Renderer meshRenderer = GetMeshRenderer();
		if (meshRenderer && meshRenderer.material) meshColor = meshRenderer.material.color;
	}

	/// <summary>
	/// The mesh keeps its offset to the pivot from now on.
	/// </summary>
	public virtual void SetMeshObject(GameObject mesh) {
		meshObject = mesh;
		if (!meshObject) return;
		Transform pivot = GetPivot();
		meshOffsetPosition = pivot.InverseTransformPoint(meshObject.transform.position);
		meshOffsetRotation = Quaternion.Inverse(pivot.rotation) * meshObject.transform.rotation;
	}

	public virtual Transform GetPivot() {
		return transform.parent ? transform.parent : transform;
	}

	public virtual void Update() {
		Transform pivot = GetPivot();
		if (desiredPosition != Vector3.zero) pivot.position = Vector3.Lerp(pivot.position, desiredPosition, Mathf.Clamp01(Time.deltaTime * moveSpeed));
		if (highlighting) {
			float t = (Time.time - highlightStart) / highlightTime;
			ApplyMeshColor(Color.Lerp(currentHighlightColor, meshColor, t));
			if (t >= 1f) highlighting = false;
		}
	}

	public virtual void LateUpdate() {
		if (meshObject) {
			Transform pivot = GetPivot();
			meshObject.transform.position = pivot.TransformPoint(meshOffsetPosition);
			meshObject.transform.rotation = pivot.rotation * meshOffsetRotation;
		}
	}

	// Places

	public virtual void SetOriginalPosition(Vector3 position) {
		originalPositions = new Vector3[] { position };
	}

	/// <summary>
	/// One more place where the item counts as placed (an item that has twins).
	/// </summary>
	public virtual void AddOriginalPosition(Vector3 position) {
		originalPositions = originalPositions.AddArrays(new Vector3[] { position });
	}

	/// <summary>
	/// The original place nearest to the pivot.
	/// </summary>
	public virtual Vector3 GetOriginalPosition() {
		Vector3 position = GetPivot().position;
		Vector3 result = originalPositions.Length > 0 ? originalPositions[0] : position;
		for (int i = 1; i < originalPositions.Length; i++) {
			if (Vector3.Distance(originalPositions[i], position) < Vector3.Distance(result, position)) result = originalPositions[i];
		}
		return result;
	}

	/// <summary>
	/// The logic's projection of the original place onto the hit plane; nothing reads it back.
	/// </summary>
	public virtual void SetProjectedOriginalPosition(Vector3 position) {
	}

	/// <summary>
	/// The pivot moves to position over the next frames.
	/// </summary>
	public virtual void Move(Vector3 position) {
		desiredPosition = position;
	}

	public virtual Vector3 GetDesiredPosition() {
		return desiredPosition;
	}

	public virtual void ResetPosition() {
		desiredPosition = GetOriginalPosition();
		GetPivot().position = desiredPosition;
	}

	public virtual void ResetRotation() {
		GetPivot().rotation = originalRotation;
	}

	public virtual void SetClickPoint(Vector3 point) {
		clickPoint = point;
	}

	public virtual Vector3 GetClickPoint() {
		return clickPoint;
	}

	// Hit plane

	public virtual Quaternion GetHitPlaneRotation() {
		return hitPlaneRotation;
	}

	public virtual void ResetHitPlaneRotation() {
		hitPlaneRotation = Quaternion.identity;
	}

	/// <summary>
	/// The plane stays horizontal and turns with the current camera about the vertical axis.
	/// </summary>
	public virtual void UpdateHitPlaneRotation() {
		kCameraControl activeCamera = k.cameraManager ? k.cameraManager.GetCurrentCamera() : null;
		if (activeCamera) hitPlaneRotation = Quaternion.Euler(0, activeCamera.transform.eulerAngles.y, 0);
	}

	// State

	public virtual void SetPositionState(DragAndDropClickPositionState state) {
		positionState = state;
	}

	public virtual DragAndDropClickPositionState GetPositionState() {
		return positionState;
	}

	/// <summary>
	/// Only an occluding item (one of the round's) can be picked.
	/// </summary>
	public virtual void SetOcclusion(bool _occlusion) {
		occlusion = _occlusion;
	}

	public virtual bool GetOcclusion() {
		return occlusion;
	}

	public virtual void SetSelection(bool _selected) {
		if (_selected && !selected) selectionTime = Time.time;
		selected = _selected;
	}

	public virtual float GetSelectionTime() {
		return selectionTime;
	}

	/// <summary>
	/// Back to the original place, unselected, not placed, looking as at the start.
	/// </summary>
	public virtual void Reset() {
		positionState = DragAndDropClickPositionState.Wrong;
		selected = false;
		clickPoint = Vector3.zero;
		HideXRayObject();
		ResetPosition();
		ResetRotation();
		highlighting = false;
		SetMeshVisible(true);
		SetMeshColor(meshColor);
	}

	// Looks

	public virtual Renderer GetMeshRenderer() {
		return meshObject ? meshObject.renderer : renderer;
	}

	public virtual void ShowXRayObject() {
		if (xRayObject) xRayObject.SetActive(true);
	}

	public virtual void HideXRayObject() {
		if (xRayObject) xRayObject.SetActive(false);
	}

	public virtual void Highlight() {
		Highlight(highlightColor);
	}

	/// <summary>
	/// The mesh shows color, fading back to its own colour in highlightTime.
	/// </summary>
	public virtual void Highlight(Color color) {
		currentHighlightColor = color;
		highlightStart = Time.time;
		highlighting = true;
		ApplyMeshColor(color);
	}

	public virtual void SetMeshColor(Color color) {
		meshColor = color;
		ApplyMeshColor(color);
	}

	protected virtual void ApplyMeshColor(Color color) {
		Renderer meshRenderer = GetMeshRenderer();
		if (meshRenderer && meshRenderer.material) meshRenderer.material.color = color;
	}

	public virtual void SetMeshVisible(bool visible) {
		Renderer meshRenderer = GetMeshRenderer();
		if (meshRenderer) meshRenderer.enabled = visible;
	}
}
