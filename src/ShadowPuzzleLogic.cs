using System;
using UnityEngine;

/// <summary>
/// Logic of the shadow puzzle: hands itself to the pieces, picks a piece of the game layer with a
/// press through its camera (while that is the current one) and moves it (SetDesiredPoistion) on the
/// horizontal plane at its height while the button is held; the pieces snap onto the surfaces of the current layout themselves. CheckInPlace marks
/// the pieces standing at their layout place (a same-named piece of the layout) and tells whether
/// the layout is solved (logged). Rigidbody states are copied from the reference bodies.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Shadow Puzzle/Logic")]
public class ShadowPuzzleLogic : MonoBehaviour {
	public kCameraControl gameCamera;
	public int gameLayer = 8;
	public int piecesLayer = 9;
	public int shadowLayer = 10;
	public bool changeMaterial;
	public Material shadowMaterial;

	public float puzzleElementSpeed = 10f;
	public float puzzleElementForce;
	public float puzzleElementForceMin = 1f;
	public Vector3 puzzleElementEvadeDirection = Vector3.right;
	public float puzzleElementCollisionFactorMin = 0.1f;
	public float puzzleElementCollisionFactorMax = 2f;
	public float puzzleElementCollisionFactorAcc = 1.1f;
	public float puzzleElementCollisionFactorDecreaseSpeed = 2f;
	public float puzzleElementCollisionFactorDecreaseTime = 0.5f;

	public Rigidbody referenceDynamicRigidBody;
	public Rigidbody referenceFreeRigidBody;
	public Rigidbody referenceKinematicRigidBody;

	public ShadowPuzzleClickHandler clickHandler = new ShadowPuzzleClickHandler();
	public ShadowPuzzleEditorSettings editor = new ShadowPuzzleEditorSettings();
	public ShadowPuzzleField field;
	public ShadowPuzzlePieces pieces;
	public ShadowPuzzleSelectionSettings selectionSettings = new ShadowPuzzleSelectionSettings();

	[HideInInspector]
	public bool solved;

	protected float dragPlaneHeight;
	protected Vector2 pressPosition;

	public virtual void Start() {
		Component[] elements = (Component[])FindObjectsOfType(typeof(PuzzleElement));
		for (int i = 0; i < elements.Length; i++) ((PuzzleElement)elements[i]).SetLogic(this);
	}

	public virtual void Update() {
		if (!gameCamera || k.cameraManager.GetCurrentCamera() != gameCamera) return;
		Vector2 mouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		Ray ray = gameCamera.camera.ScreenPointToRay(Input.mousePosition);

		if (Input.GetMouseButtonDown(0)) {
			clickHandler.buttonDown = true;
			clickHandler.dragSelected = false;
			pressPosition = mouse;
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << gameLayer)) {
				PuzzleElement element = (PuzzleElement)hit.collider.gameObject.GetComponent(typeof(PuzzleElement));
				if (element) {
					clickHandler.selectedElement = element.gameObject;
					dragPlaneHeight = element.transform.position.y;
				}
			}
		}

		if (clickHandler.buttonDown && Input.GetMouseButton(0) && clickHandler.selectedElement) {
			if (Vector2.Distance(mouse, pressPosition) > clickHandler.dragDistance) clickHandler.dragSelected = true;
			if (clickHandler.dragSelected) {
				Plane plane = new Plane(Vector3.up, new Vector3(0, dragPlaneHeight, 0));
				float enter;
				if (plane.Raycast(ray, out enter)) ((PuzzleElement)clickHandler.selectedElement.GetComponent(typeof(PuzzleElement))).SetDesiredPoistion(ray.GetPoint(enter));
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			clickHandler.buttonDown = false;
			clickHandler.dragSelected = false;
		}
	}

	/// <summary>
	/// Copies the reference body's state (kinematic, gravity, mass, drags, constraints) to body.
	/// </summary>
	public virtual void SetupRigidbody(Rigidbody body, Rigidbody reference) {
		if (!body || !reference) return;
		body.isKinematic = reference.isKinematic;
		body.useGravity = reference.useGravity;
		body.mass = reference.mass;
		body.drag = reference.drag;
		body.angularDrag = reference.angularDrag;
		body.constraints = reference.constraints;
	}

	public virtual PuzzleLayoutData GetCurrentLayout() {
		if (pieces && pieces.currentLayoutIndex > -1 && pieces.currentLayoutIndex < pieces.layoutParents.Length) return pieces.layoutParents[pieces.currentLayoutIndex];
		return null;
	}

	/// <summary>
	/// A game piece is in place when it stands within the stick distance of the same-named piece of
	/// the current layout; the layout is solved when each of its pieces has one.
	/// </summary>
	public virtual void CheckInPlace() {
		solved = false;
		PuzzleLayoutData layout = GetCurrentLayout();
		if (!layout) return;
		Component[] elements = (Component[])FindObjectsOfType(typeof(PuzzleElement));
		int inPlaceCount = 0, targetCount = 0;
		for (int i = 0; i < layout.puzzleElements.Length; i++) {
			PuzzleElement target = layout.puzzleElements[i];
			if (!target || target.gameObject.layer == gameLayer) continue;
			targetCount++;
			for (int j = 0; j < elements.Length; j++) {
				PuzzleElement element = (PuzzleElement)elements[j];
				if (element.gameObject.layer != gameLayer || element.name != target.name) continue;
				if (Vector3.Distance(element.transform.position, target.transform.position) < editor.puzzleElementStickDistance) {
					element.inPlace = true;
					inPlaceCount++;
					break;
				}
			}
		}
		solved = targetCount > 0 && inPlaceCount == targetCount;
		if (solved) Debug.Log(name + ": solved");
	}
}

/// <summary>
/// The pointer state of the shadow puzzle: the button held, a drag begun (moved over dragDistance
/// pixels), the selected piece.
/// </summary>
[Serializable]
public class ShadowPuzzleClickHandler {
	public bool buttonDown;
	public bool dragSelected;
	public GameObject selectedElement;
	public float dragDistance = 5f;
}

/// <summary>
/// Editor settings of the shadow puzzle: the snap distance and delay, the grid unit of the surface
/// points, gizmo drawing with GL, and whether rotation values may be edited.
/// </summary>
[Serializable]
public class ShadowPuzzleEditorSettings {
	public float puzzleElementStickDistance = 0.5f;
	public float puzzleElementStickTimeInterval = 0.2f;
	public float puzzleElementSurfaceOffsetUnit = 0.25f;
	public bool gizmoGL;
	public bool editableRotationValues = true;
}

/// <summary>
/// Selection colours of the pieces (original, selected, standing stable) and the sound played
/// when a piece settles.
/// </summary>
[Serializable]
public class ShadowPuzzleSelectionSettings {
	public bool changeColor = true;
	public Color originalColor = Color.white;
	public Color selectedColor = Color.yellow;
	public Color stableColor = Color.green;
	public AudioSource stableSound;
}
