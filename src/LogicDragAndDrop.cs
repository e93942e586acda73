/*
 * Runs a drag-and-drop quiz. On entering the logic it picks a random subset of the scene's
 * DragAndDropClick items, shares them out among the configured bounds in proportion to each
 * bound's volume, and can reveal them one at a time. While active, each Update casts a ray from
 * the current camera through the mouse. It keeps the nearest hit on the hit plane's layer apart
 * from the nearest other hit, and uses the click handler's button state to select, deselect or
 * drag the item under the cursor. A drag moves the item by how far the hit-plane point has shifted
 * since the press, freezes the camera, and can pan it near screen edges. A selected item that
 * comes to rest within itemCorrectDistance of its projected original position is marked correct
 * and scored through DoRight, and the quiz window shows question text and item names read from XML
 * nodes.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

[System.Serializable]

public class LogicDragAndDrop : Logic
{
	public LogicDragAndDropSettings settings = new LogicDragAndDropSettings ();

	public WindowQuiz windowQuiz = null;

	/// <summary>
	/// Gesture phase, changed only through SetSelectionState. It is set back to None whenever the
	/// button is neither clicking nor dragging, and a drag can only begin from None.
	/// </summary>
	protected LogicDragAndDropSelectionState selectionState = LogicDragAndDropSelectionState.None;
	
	/// <summary>
	/// At most one item is selected at a time, because SelectItem clears the selection flag on
	/// every other item.
	/// </summary>
	protected DragAndDropClick selectedItem;
	/// <summary>
	/// All DragAndDropClick objects found in the scene when CreateReferences runs; randomItems is
	/// the subset used in the current round.
	/// </summary>
	protected DragAndDropClick [] items = new DragAndDropClick[0];
	protected DragAndDropClick [] randomItems = new DragAndDropClick[0];

	/// <summary>
	/// Supplies clickObjectPostfix, which DoShowQuestion appends to XML item ids so they can be
	/// matched against object names.
	/// </summary>
	protected DragAndDropHierarchy dragAndDropHierarchy = null;

	protected CommonClickHandler commonClickHandler;

	/// <summary>
	/// These three points are captured on the press frame only when the hit plane was also under
	/// the cursor: the plane point, the point on the item, and the item parent's position.
	/// MoveDraggedItem offsets from them, and ResetClickPoints sets them back to zero.
	/// </summary>
	protected Vector3 hitPlaneClickPoint;
	protected Vector3 draggedItemClickPoint;
	protected Vector3 draggedItemBasePoint;
	
	/// <summary>
	/// Fetched again every Update and set to null when it is not mainCamera, which turns
	/// interaction off for that frame.
	/// </summary>
	protected kCameraControl activeCamera;
	/// <summary>
	/// Hits from this frame's RaycastAll; minIndex and hitPlaneIndex index into it, and -1 means no
	/// hit of that kind.
	/// </summary>
	protected RaycastHit [] hits;
	
	protected DragAndDropClick pointedItem;
	protected DragAndDropClick draggedItem;
	
	protected float minDistance;

	protected float hitPlaneMinDistance;
	
	protected int minIndex;

	protected int hitPlaneIndex;
	/// <summary>
	/// Mouse position from the previous frame, which MouseMovingTowardEdges compares against.
	/// </summary>
	protected Vector2 lastMousePosition;
	
	protected GameObject temporaryTarget;
	/// <summary>
	/// Last camera position seen, so that item hit-plane rotations are refreshed only on frames
	/// where the camera has moved.
	/// </summary>
	protected Vector3 activeCameraPosition;
	
	public override void DoEnterLogic (bool needReset)
	{
		base.DoEnterLogic (needReset);
		DoStartDragAndDrop ();
	}
	
	/// <summary>
	/// Restores the camera and resets every item on exit; the quiz buttons are cleared only when
	/// needReset is true.
	/// </summary>
	public override void DoExitLogic (bool needReset)
	{
		base.DoExitLogic (needReset);
		
		if (needReset && windowQuiz)
			windowQuiz.SetButtonState (QuizButtonState.None);
		
		ResetCamera ();
		ResetClicks ();
	}
	
	public override void DoContinueLogic ()
	{
		base.DoContinueLogic ();
		DoContinueDragAndDrop ();
	}
	
	public override void Awake ()
	{
		base.Awake ();
		
		// The hierarchy is looked up only if none was assigned beforehand.
		if (!dragAndDropHierarchy)
			dragAndDropHierarchy = (DragAndDropHierarchy) FindObjectOfType (typeof(DragAndDropHierarchy));

		commonClickHandler = new CommonClickHandler (10, 0.025f);
		
		// Items are collected once here; items that appear later are not included unless
		// CreateReferences is called again.
		CreateReferences ();
	}
	
	public override void Start ()
	{
		base.Start ();
		
		// Seeds the previous mouse position so that the first edge-movement comparison has
		// something to compare against.
		lastMousePosition = Input.mousePosition;
	}
	
	/// <summary>
	/// Undoes FreezeCamera and moves the temporary target onto the camera's current target, when
	/// both exist.
	/// </summary>
	public virtual void ResetCamera ()
	{
		if (activeCamera) {
			activeCamera.freezed = false;
			activeCamera.UpdateDesiredVariables ();

			if (temporaryTarget && activeCamera.target) {
				temporaryTarget.transform.position = activeCamera.target.transform.position;
			}
		}
	}
	
	/// <summary>
	/// Called when a drag starts, so the camera stays still while the item moves; ResetCamera
	/// reverses it on release.
	/// </summary>
	public virtual void FreezeCamera ()
	{
		if (activeCamera) {
			activeCamera.freezed = true;
		}
	}
	
	public override void Update ()
	{
		base.Update ();
		
		if (isActive) {
			activeCamera = k.cameraManager.GetCurrentCamera ();
			
			// This check runs before the mainCamera filter below, so rotations are refreshed for
			// whichever camera is current.
			if (activeCamera.transform.position != activeCameraPosition) {
				UpdateHitPlaneRotation ();
				activeCameraPosition = activeCamera.transform.position;
			}
			
			if (mainCamera && activeCamera != mainCamera)
				activeCamera = null;
			
			if (activeCamera) {
				// The temporary target is looked up again when it is missing or sits under a
				// parent named after a different camera.
				if (!temporaryTarget || (temporaryTarget.transform.parent.name != activeCamera.name))
					GetTemporaryTarget ();
			
				commonClickHandler.Update ();

				// RaycastAll returns hits in no set order, so the loop below finds the nearest
				// hits itself.
				hits = Physics.RaycastAll (activeCamera.camera.ScreenPointToRay (Input.mousePosition), Mathf.Infinity, activeCamera.camera.cullingMask);
				
				minDistance = Mathf.Infinity;
				hitPlaneMinDistance = Mathf.Infinity;

				minIndex = -1;
				hitPlaneIndex = -1;
				
				// Plane-layer hits compete only with each other. For example, a plane hit at 5, an
				// item hit at 3 and a plane hit at 7 give hitPlaneIndex for the distance-5 hit and
				// minIndex for the distance-3 hit.
				for (int i = 0; i < hits.Length; i++) {
					if (hits[i].collider) {
						if (settings.hitPlane && hits[i].collider.gameObject.layer == settings.hitPlane.layer) {
							if (hits[i].distance < hitPlaneMinDistance) {
								hitPlaneMinDistance = hits[i].distance;
								hitPlaneIndex = i;
							}
						} else if (hits[i].distance < minDistance) {
							minDistance = hits[i].distance; 
							minIndex = i; 
						}
					}
				}
				
				Color color = Color.white;
				if (hitPlaneIndex > -1) DebugDrawCross (hits[hitPlaneIndex].point, hits[hitPlaneIndex].normal, settings.debug.cursorScale, color);
				
				if (minIndex > -1 || hitPlaneIndex > -1) {
					color = Color.white;
					
					// Debug cursor colours: yellow while the button is held, green while dragging,
					// red on a click.
					if (commonClickHandler.leftButton.buttonDown) {
						color = Color.yellow;
						if (commonClickHandler.leftButton.drag) color = Color.green;
						if (commonClickHandler.leftButton.click) color = Color.red;
					}
					
					if (minIndex > -1) {
						DebugDrawCross (hits[minIndex].point, hits[minIndex].normal, settings.debug.cursorScale, color);
						
						// pointedItem is null when the nearest collider has no DragAndDropClick.
						pointedItem = (DragAndDropClick) hits[minIndex].collider.gameObject.GetComponent (typeof(DragAndDropClick));
						
						// The drag candidate is latched on a press only while the cursor is still,
						// and it stays until the release branch clears it.
						if (commonClickHandler.leftButton.buttonDown && !draggedItem && !commonClickHandler.IsCursorInMovement ()) {
							draggedItem = (DragAndDropClick) hits[minIndex].collider.gameObject.GetComponent (typeof(DragAndDropClick));

							// The click point is recorded once per gesture, with zero meaning not
							// yet set, and only for occluded items, which are the active items of
							// this round. The base points remain zero if the plane was missed.
							if (draggedItem && draggedItem.GetOcclusion () && draggedItem.GetClickPoint () == Vector3.zero) {
								draggedItem.SetClickPoint (hits[minIndex].point);

								if (hitPlaneIndex > -1) {
									hitPlaneClickPoint = hits[hitPlaneIndex].point;
									draggedItemClickPoint = hits[minIndex].point;
									draggedItemBasePoint = draggedItem.transform.parent.position;
								}
							}
						}
					}
					
					// A click toggles the selection: it selects a different item, or deselects the
					// item that is already selected.
					if (commonClickHandler.leftButton.click) {
						if (draggedItem && draggedItem.GetOcclusion ()) {
							UpdateHitplane (draggedItem);
			
							if (draggedItem != selectedItem) {
								SelectItem (draggedItem, false);
								SetSelectionState (LogicDragAndDropSelectionState.Select);
							} else {
								DeselectItem (draggedItem, false);
								SetSelectionState (LogicDragAndDropSelectionState.Deselect);
							}
						}
					} else if (commonClickHandler.leftButton.drag) {
						// After the first drag frame the state is no longer None, so later moving
						// frames fall through to ButtonDown. MoveDraggedItem still moves the item
						// because it checks only draggedItem against selectedItem.
						if (draggedItem && draggedItem.GetOcclusion () && selectionState == LogicDragAndDropSelectionState.None && commonClickHandler.IsCursorInMovement ()) {
							UpdateHitplane (draggedItem);
							
							FreezeCamera ();
			
							SetSelectionState (LogicDragAndDropSelectionState.Drag);
							SelectItem (draggedItem, false);
						} else if (commonClickHandler.IsCursorInMovement ()) {
							SetSelectionState (LogicDragAndDropSelectionState.ButtonDown);
						}

						MoveDraggedItem ();
					} else {
						// On release, the camera is restored only if the dragged item was the
						// selected one or nothing is selected.
						if (activeCamera && draggedItem) {
							if (draggedItem == selectedItem || !selectedItem) {
								ResetCamera ();
							}
						}

						SetSelectionState (LogicDragAndDropSelectionState.None);
						
						// Clearing the drag and all click points lets the next press capture fresh
						// ones.
						if (draggedItem) {
							draggedItem = null;
							ResetClickPoints ();
						}

						// The hit plane follows the hovered item, so it is already in place when a
						// press happens.
						if (pointedItem) {
							UpdateHitplane (pointedItem);							
						}
					}
				}
				
				// Correctness is checked every frame, whether or not anything was hit.
				UpdateSelectedItem ();
				
				// Edge panning happens only while the selected item is being held.
				if (settings.moveCamera && commonClickHandler.leftButton.buttonDown && draggedItem && draggedItem == selectedItem) {
					UpdateCameraTarget ();
				}
				
				if (settings.itemCorrectPixelDistance > 0) {
					UpdateItemCorrectDistance ();
				}
				
				commonClickHandler.Reset();
				lastMousePosition = Input.mousePosition;
			}
		}
	}
	
	/// <summary>
	/// Each item recomputes its own hit-plane rotation.
	/// </summary>
	public virtual void UpdateHitPlaneRotation ()
	{
		for (int i = 0; i < items.Length; i++) {
			items[i].UpdateHitPlaneRotation ();
		}
	}
	
	/// <summary>
	/// The path is built from the camera name; temporaryTarget becomes null if no object exists at
	/// that path.
	/// </summary>
	protected virtual void GetTemporaryTarget ()
	{
		temporaryTarget = GameObject.Find ("Main Service/Temporary/" + activeCamera.name + "/Temporary Target");
	}
	
	protected virtual void UpdateHitplane ()
	{
		UpdateHitplane (selectedItem);
	}
	
	/// <summary>
	/// Puts the plane at the item's desired position, or at its parent's position when the desired
	/// position is zero (taken as unset), and applies the item's own rotation. Nothing happens
	/// unless a non-plane collider is under the cursor this frame.
	/// </summary>
	protected virtual void UpdateHitplane (DragAndDropClick referenceItem)
	{
		if (settings.hitPlane && minIndex > -1 && referenceItem && activeCamera && IsMouseOnScreen ()) {
			Vector3 position = referenceItem.GetDesiredPosition ();
			if (position == Vector3.zero) position = referenceItem.transform.parent.position;
			
			settings.hitPlane.transform.position = position;
			settings.hitPlane.transform.rotation = referenceItem.GetHitPlaneRotation ();
		}
	}
	
	/// <summary>
	/// Example: the plane is pressed at (0,0,0) and is now hit at (1,0,2), so delta is (1,0,2), and
	/// a base of (5,1,0) gives a desired position of (6,1,2). If the cursor leaves the plane, the
	/// item stays where it is.
	/// </summary>
	protected virtual void MoveDraggedItem ()
	{
		if (draggedItem && draggedItem == selectedItem && IsMouseOnScreen () && hitPlaneIndex > -1) {
			Vector3 delta = hits[hitPlaneIndex].point - hitPlaneClickPoint;
			
			Vector3 desiredClickPoint = draggedItemClickPoint + delta;
			Vector3 desiredPosition = draggedItemBasePoint + delta;
			
			draggedItem.Move (desiredPosition);

// debugging code
			if (minIndex > -1) Debug.DrawLine (hitPlaneClickPoint, draggedItemClickPoint, Color.red);
			Debug.DrawLine (hitPlaneClickPoint, hits[hitPlaneIndex].point, Color.white);

			Debug.DrawLine (draggedItem.GetClickPoint (), desiredClickPoint, Color.yellow);
		}
	}
	
	/// <summary>
	/// Projects the original position onto the hit plane along the camera ray, testing only the
	/// plane's layer; on a miss the unprojected position is used. The parent offset and the desired
	/// offset are both measured from that point.
	/// </summary>
	protected virtual void UpdateSelectedItem ()
	{
		if (selectedItem) {
			Vector3 originalPosition = selectedItem.GetOriginalPosition ();
			
			RaycastHit hit = new RaycastHit ();
			bool isHit = Physics.Raycast (activeCamera.camera.transform.position, originalPosition - activeCamera.camera.transform.position, out hit, Mathf.Infinity, (1 << settings.hitPlane.layer));
			
			if (isHit) originalPosition = hit.point;
			selectedItem.SetProjectedOriginalPosition (originalPosition);

// debugging
			Debug.DrawLine (originalPosition, selectedItem.GetOriginalPosition (), Color.red);
			
			Vector3 delta = selectedItem.transform.parent.position - originalPosition;
			Vector3 desiredDelta = selectedItem.GetDesiredPosition () - originalPosition;
			
			bool isDeltaOk = delta.magnitude < settings.itemCorrectDistance;
			bool isDesiredDeltaOk = desiredDelta.magnitude < settings.itemCorrectDistance;
			
			// With itemCheckOnRelease set, the correctness check waits until the button is up.
			bool isCheckAllowed = !settings.itemCheckOnRelease;
			if (!isCheckAllowed) isCheckAllowed = !commonClickHandler.leftButton.buttonDown;
			
			if (isCheckAllowed) {
				if (isDeltaOk) {
					// Only a Wrong item whose actual and desired positions are both close enough
					// is accepted. Removing occlusion stops it from being dragged or clicked
					// again, and clearing selectedItem ends the check for this item.
					if (isDesiredDeltaOk && selectedItem.GetPositionState () == DragAndDropClickPositionState.Wrong) {
						selectedItem.HideXRayObject ();
						selectedItem.SetPositionState (DragAndDropClickPositionState.Correct);
						selectedItem.SetSelection (false);
						selectedItem.SetOcclusion (false);
						
						selectedItem.Highlight();
						
						selectedItem.ResetPosition ();
						selectedItem.ResetRotation ();
						selectedItem = null;

						DoRight ();
					}
				}
			}
			
			// Reached only when the offset is greater than the distance, which rules out the
			// accepted case above. An offset exactly equal to the distance is neither accepted nor
			// reverted; a Correct item moved away turns Wrong again.
			if (!(delta.magnitude <= settings.itemCorrectDistance)) {
				if (selectedItem.GetPositionState () == DragAndDropClickPositionState.Correct) {
					selectedItem.ShowXRayObject ();
					selectedItem.SetPositionState (DragAndDropClickPositionState.Wrong);
				}
			}
		}
	}
	
	/// <summary>
	/// Each later edge test overwrites factor, so at a corner the horizontal edge decides it.
	/// Example: border 50 and mouse x 10 give dx of -1 and factor (50-10)/50 = 0.8. Outside every
	/// edge zone, dx, dy and factor are all zero and nothing moves.
	/// </summary>
	protected virtual void UpdateCameraTarget ()
	{
		if (IsMouseOnScreen() && activeCamera && activeCamera.target && k.screen) {
			float factor = 0, dx = 0, dy = 0;
			Vector3 delta = Vector3.zero;
			
			if (Input.mousePosition.y < settings.moveCameraBorderSize + kScreen.rect.top) {
				dy = -1;
				factor = (settings.moveCameraBorderSize + kScreen.rect.top - Input.mousePosition.y) / (settings.moveCameraBorderSize + kScreen.rect.top);
			}
			
			if (Input.mousePosition.y > Screen.height - settings.moveCameraBorderSize - (Screen.height - kScreen.rect.height - kScreen.rect.top)) {
				dy = 1;
				factor = (Input.mousePosition.y - (Screen.height - settings.moveCameraBorderSize - (Screen.height - kScreen.rect.height - kScreen.rect.top))) / settings.moveCameraBorderSize;
			}
			
			if (Input.mousePosition.x < settings.moveCameraBorderSize) {
				dx = -1;
				factor = (settings.moveCameraBorderSize - Input.mousePosition.x) / settings.moveCameraBorderSize;
			}
			
			if (Input.mousePosition.x > Screen.width - settings.moveCameraBorderSize) {
				dx = 1;
				factor = (Input.mousePosition.x - (Screen.width - settings.moveCameraBorderSize)) / settings.moveCameraBorderSize;
			}
			
			delta += activeCamera.transform.right * dx;
			delta += activeCamera.transform.up * dy;
			
			Color color = new Color ();
			
			if (MouseMovingTowardEdges ()) {
				color = Color.red;
				
				Vector3 desiredDistance = new Vector3 ();
				desiredDistance += activeCamera.transform.right * dx * settings.moveCameraSpeed;
				desiredDistance += activeCamera.transform.up * dy * settings.moveCameraSpeed;
				
				// Target and camera move by the same lerp, which keeps their offset, and only when
				// an orbit component is present.
				kCameraOrbit cameraOrbit = (kCameraOrbit) activeCamera.GetComponent (typeof(kCameraOrbit));
				if (cameraOrbit) {
					activeCamera.target.transform.position = Vector3.Lerp (activeCamera.target.transform.position, activeCamera.target.transform.position + desiredDistance, Time.deltaTime * settings.moveCameraDamping * factor);
					activeCamera.transform.position = Vector3.Lerp (activeCamera.transform.position, activeCamera.transform.position + desiredDistance, Time.deltaTime * settings.moveCameraDamping * factor);
				}
			} else {
				color = Color.white;
			}

			Debug.DrawLine (activeCamera.target.transform.position, activeCamera.target.transform.position + delta, color);
		}
	}
	
	/// <summary>
	/// A distance equal to last frame's, including a mouse that has not moved, counts as moving
	/// outward. When k.screen is set, the vertical centre comes from the kScreen rect.
	/// </summary>
	protected virtual bool MouseMovingTowardEdges ()
	{
		Vector2 center = new Vector2 (Screen.width  * 0.5f, Screen.height * 0.5f);
		if (k.screen) center.y = kScreen.rect.top + kScreen.rect.height * 0.5f;

		float currentDistance = Vector2.Distance (center, Input.mousePosition);
		float lastDistance = Vector2.Distance (center, lastMousePosition);

		return currentDistance >= lastDistance;
	}

	/// <summary>
	/// Converts itemCorrectPixelDistance into world units at the depth of the camera target. It
	/// compares two screen-centre points that many pixels apart, scales the result by
	/// kGlobals.skinSize, and overwrites itemCorrectDistance every frame this runs.
	/// </summary>
	public virtual void UpdateItemCorrectDistance()
	{
		if (activeCamera && activeCamera.target) {
			float distance = Vector3.Distance (activeCamera.transform.position, activeCamera.target.transform.position);
			
			Vector3 p1 = activeCamera.camera.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, distance));
			Vector3 p2 = activeCamera.camera.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f + settings.itemCorrectPixelDistance, distance));
			
			settings.itemCorrectDistance = Vector3.Distance (p1, p2) * kGlobals.skinSize;
		}
	}
	
	/// <summary>
	/// The comparisons are strict, so a cursor exactly on a screen edge counts as off-screen.
	/// </summary>
	protected virtual bool IsMouseOnScreen ()
	{
		return (Input.mousePosition.x > 0 &&
			Input.mousePosition.y > 0 &&
			Input.mousePosition.x < Screen.width &&
			Input.mousePosition.y < Screen.height);
	}
	
	/// <summary>
	/// Logs only real changes of state.
	/// </summary>
	protected virtual void SetSelectionState (LogicDragAndDropSelectionState state)
	{
		if (selectionState != state) {
			if (settings.debug.log) Debug.Log (" -> " + state);
			selectionState = state;
		}
	}
	
	public virtual void CreateReferences ()
	{
		items = (DragAndDropClick[]) FindObjectsOfType (typeof(DragAndDropClick));
	}
	
	public virtual void ResetClickPoints ()
	{
		for (int i = 0; i < items.Length; i++) {
			items[i].SetClickPoint (Vector3.zero);				
		}
		
		hitPlaneClickPoint = Vector3.zero;
		draggedItemClickPoint = Vector3.zero;
		draggedItemBasePoint = Vector3.zero;
	}

	/// <summary>
	/// With checkSelectionTime set, the call is ignored when the item's selection time is within
	/// selectionTimeGap seconds of now; each caller in this class passes false. Selecting also ends
	/// any active feedback, triggers an immediate auto-continue when one is inbound, and refreshes
	/// the question.
	/// </summary>
	public virtual void SelectItem (DragAndDropClick item, bool checkSelectionTime)
	{
		if (!checkSelectionTime || !(item.GetSelectionTime () >= Time.time - settings.selectionTimeGap)) {
			if (settings.debug.log) Debug.Log ("select - " + item.name);
			
			for (int i = 0; i < items.Length; i++) {
				if (items[i] == item) {
					items[i].SetSelection (true);
					selectedItem = items[i];
				} else items[i].SetSelection (false);
			}
			
			if (feedback && feedback.IsActive ()) feedback.EndFeedback ();
			
			if (logicControl.IsAutoContinueInbound ())
				logicControl.ImmediateAutoContinue ();

			DoShowQuestion ();
		}
	}
	
	/// <summary>
	/// selectedItem is cleared whichever item is passed in.
	/// </summary>
	public virtual void DeselectItem (DragAndDropClick item, bool checkSelectionTime)
	{
		if (!checkSelectionTime || !(item.GetSelectionTime () >= Time.time - settings.selectionTimeGap)) {
			if (settings.debug.log) Debug.Log ("deselect - " + item.name);
			
			item.SetSelection (false);
			selectedItem = null;
			
			DoShowQuestion ();
		}
	}
	
	/// <summary>
	/// Draws four arms in the plane perpendicular to the normal.
	/// </summary>
	public virtual void DebugDrawCross (Vector3 point, Vector3 normal, float size, Color color)
	{
		Quaternion quaternion = Quaternion.LookRotation (normal);
		
		Debug.DrawLine (point, point + quaternion * Vector3.up * size, color);
		Debug.DrawLine (point, point + quaternion * Vector3.right * size, color);
		
		Debug.DrawLine (point, point - quaternion * Vector3.up * size, color);
		Debug.DrawLine (point, point - quaternion * Vector3.right * size, color);
	}

	/// <summary>
	/// Resets every item before a new random set is drawn.
	/// </summary>
	public virtual void DoStartDragAndDrop()
	{
		if (windowQuiz)
			(windowQuiz as WindowDragAndDrop).ResetHelp ();

		ResetClicks ();
		InitRandomItems ();
	}

	public virtual void DoContinueDragAndDrop()
	{
	}

	public virtual void InitRandomItems ()
	{
		randomItems = new DragAndDropClick[0];
		
		int attempts = 0;
		// The number of items follows the score's maxQuestion whenever a logic control is present.
		if (logicControl)
			settings.itemCount = logicControl.scores.maxQuestion;

		for (int i = 0; i < items.Length; i++)
				items[i].SetOcclusion (false);

		// Rejection sampling with a cap of 100 attempts. If itemCount is larger than items.Length,
		// the loop stops at the cap with each item picked at most once.
		while (randomItems.Length < settings.itemCount && attempts < 100) {
			int randomIndex = Random.Range (0, items.Length);
			if (!IsClickInArray (items[randomIndex], randomItems))
				randomItems = randomItems.Concat (new DragAndDropClick[] {items[randomIndex]}).ToArray ();
			
			attempts ++;
		}
		
		// A bound's volume is the product of its local scale. Example: volumes 2 and 6 with 8
		// items give quotas of 2 and 6.
		float [] boundsVolume = new float[0];
		float sumVolume = 0;
		
		for (int i = 0; i < settings.bounds.Length; i++) {
			float volume = settings.bounds[i].transform.localScale.x * settings.bounds[i].transform.localScale.y * settings.bounds[i].transform.localScale.z;
			boundsVolume = boundsVolume.Concat (new float[] {volume}).ToArray ();
			sumVolume += volume;
		}

		int [] itemsPerBounds = new int[0];
		for (int i = 0; i < settings.bounds.Length; i++) {
			// Quotas are rounded. For example, three equal bounds and 4 items give quotas of 1, 1
			// and 1, so the first two bounds take one item each and the last bound takes the
			// remaining 2.
			int count = (int) (Mathf.Round (boundsVolume [i] / sumVolume * randomItems.Length));
			
			itemsPerBounds = itemsPerBounds.Concat (new int[] {count}).ToArray ();
		}
		
		int boundIndex = 0;
		DragAndDropClick [] boundItems = new DragAndDropClick[0];
		int boundItemCount = 0;
		// Items are gathered in order and handed to the current bound once its quota is reached,
		// then the next bound starts collecting; the last bound takes whatever is left, and the
		// last item goes to the bound that is collecting, as rounded quotas need not add up.
		for (int i = 0; i < randomItems.Length; i++) {
			boundItems = boundItems.Concat (new DragAndDropClick[] {randomItems[i]}).ToArray ();
			boundItemCount++;

			// A bound whose quota rounds to zero still receives the first item it sees, because
			// boundItemCount is at least 1 here.
			if (i == randomItems.Length - 1 || (boundIndex < settings.bounds.Length - 1 && boundItemCount >= itemsPerBounds[boundIndex]))
			{
				settings.bounds[boundIndex].AddItems (boundItems);
				boundItems = new DragAndDropClick[0];
				
				boundIndex++;
				boundItemCount = 0;
			}
		}

		// Occlusion marks this round's items as the ones that can be interacted with.
		for (int i = 0; i < randomItems.Length; i++) {
			randomItems[i].SetOcclusion (true);

			randomItems[i].ShowXRayObject ();
			randomItems[i].ResetHitPlaneRotation ();
		}

		for (int i = 0; i < settings.bounds.Length; i++) {
			settings.bounds[i].RotateItems ();
			settings.bounds[i].ArrangeItems ();
		}
		
		// Meshes are hidden here so that the coroutine can reveal them one at a time.
		if (settings.itemsPopupOnStartInterval > 0) {
			for (int i = 0; i < randomItems.Length; i++)
			{
				randomItems[i].SetMeshColor (Color.white);
				randomItems[i].SetMeshVisible (false);
			}
			
			StartCoroutine (ItemsPopupOnStart (settings.itemsPopupOnStartInterval));
		}
	}
	
	/// <summary>
	/// Shows one item every delay seconds, in randomItems order.
	/// </summary>
	public virtual IEnumerator ItemsPopupOnStart (float delay)
	{
		for (int i = 0; i < randomItems.Length; i++) {

				randomItems [i].Highlight (Color.white);
				randomItems [i].SetMeshVisible (true);

			yield return new WaitForSeconds(delay);
		}
	}
	
	/// <summary>
	/// Compares by reference, scanning the array in order.
	/// </summary>
	public virtual bool IsClickInArray (DragAndDropClick click, DragAndDropClick[] array)
	{
		for (int i = 0; i < array.Length; i++) {
			if (array[i] == click)
				return true;
		}
		
		return false;
	}
	
	public virtual void ResetClicks ()
	{
		for (int i = 0; i < items.Length; i++)
			items[i].Reset ();
	}

	public override void ResetLogic ()
	{
		base.ResetLogic ();
	}
	
	public override void ResetData ()
	{
		base.ResetData ();
	}
	
	public override void ResetWindows ()
	{
		base.ResetWindows ();
		
		ResetWindowQuiz ();
	}
	
	/// <summary>
	/// Blanks the question, zeroes the scores, then hides and resets the window.
	/// </summary>
	public virtual void ResetWindowQuiz ()
	{
		if (windowQuiz) {
			windowQuiz.SetQuestion (string.Empty);
			windowQuiz.SetScores (0, 0, 0, 0);
			
			windowQuiz.Hide ();
			windowQuiz.Reset ();
		}
	}
	
	public override void DoGetCurrentQuestion ()
	{
		base.DoGetCurrentQuestion ();
	}
	
	public override void DoStartCurrentQuestion ()
	{
		base.DoStartCurrentQuestion ();
		
		// The question is shown only once nodes have been loaded.
		if (allNodes != null && currentNode != null)
			DoShowQuestion ();
	}
	
	/// <summary>
	/// The root question is followed directly by the selected item's node question, with no
	/// separator. The first child whose item id plus the postfix equals the object name is used,
	/// and itemName stays empty when nothing is selected.
	/// </summary>
	public virtual void DoShowQuestion ()
	{
		if (windowQuiz && gotNodes) {
			string question = string.Empty, itemName = string.Empty;
			
			if (allNodes.HasAttribute (settings.xml.attributeQuestion)) question += allNodes.attributes [settings.xml.attributeQuestion];
			
			XMLNode node = null;
			if (selectedItem) {
				for (int i = 0; i < allNodes.children.Length; i++) {
					if (allNodes.children[i].HasAttribute (settings.xml.attributeItemId)) {
						if (allNodes.children[i].attributes[settings.xml.attributeItemId] + dragAndDropHierarchy.clickObjectPostfix == selectedItem.name) {
							node = allNodes.children[i];
							break;
						}
					}
				}

				if (node != null) {
					if (node.HasAttribute (settings.xml.attributeQuestion)) question += node.attributes [settings.xml.attributeQuestion];
					if (node.HasAttribute (settings.xml.attributeItemName)) itemName = node.attributes [settings.xml.attributeItemName];
				}
			}

			(windowQuiz as WindowDragAndDrop).SetItemName (itemName);
			windowQuiz.SetQuestion (question);

			DoShowScore ();
			
			// Shows the window if it is disabled or fading out.
			if (!windowQuiz.enabled || windowQuiz.GetFadingState () == GUIFadingState.FadingOut)
				windowQuiz.Show ();
		}

		// Feedback is prepared even when there is no quiz window.
		if (feedback)
			feedback.PrepareFeedback ();
	}
	
	public override void DoRight ()
	{
		base.DoRight ();
		
		// Scores are refreshed only while this logic is active.
		if (isActive) DoShowScore ();
	}

	public override void DoWrong ()
	{
		base.DoWrong ();
		
		if (isActive) DoShowScore ();
	}
	
	public virtual void DoShowScore ()
	{
		if (windowQuiz)
			windowQuiz.SetScores (logicControl.scores.scoreRight,
			                      logicControl.scores.scoreWrong,
			                      logicControl.scores.current, logicControl.scores.maxQuestion);
	}
	
	/// <summary>
	/// The parameters are not used; dropping the cached target makes the next Update look it up
	/// under the new camera's name.
	/// </summary>
	public virtual void OnCameraChanged (object[] @params)
	{
		temporaryTarget = null;
		ResetCamera ();
	}
	
	public override void OnLanguageChanged ()
	{
		base.OnLanguageChanged ();
	
		// Re-renders the question text in the new language if the window is visible.
		if (isActive && windowQuiz && windowQuiz.enabled)
			DoShowQuestion ();
	}
}
