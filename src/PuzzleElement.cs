/*
 * Drives one puzzle piece: it snaps the piece's lower surface points onto free upper surface
 * points of other pieces in the same layout, and in play mode it pushes the piece's rigidbody
 * toward the resulting target. In edit mode, Update clamps quarter-turn rotation, rounds surface
 * offsets to a grid unit, and moves a piece lifted out of the pieces area into the current layout,
 * leaving a copy behind. In play mode, FixedUpdate calls StatusUpdate, then applies force or
 * switches the body between kinematic and dynamic setups once timers expire. StatusUpdate either
 * searches for supporting surfaces for the selected (or edit-mode shadow) piece, or raycasts above
 * this piece's own upper surfaces to mark them used or free. Collision contact raises a shared
 * collisionFactor that bends the push sideways and decays later; most paths need logic assigned
 * through SetLogic first.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
[ExecuteInEditMode]
public class PuzzleElement : MonoBehaviour {
	/// <summary>
	/// When false, the FollowObject set up in Awake turns the piece toward the camera; FixedUpdate
	/// restores originalRotation when this becomes true again.
	/// </summary>
	public bool gameWorld = true;

	public ShadowPuzzleElementSurface surfaces = new ShadowPuzzleElementSurface();
	public PuzzleLayoutData puzzleLayoutData;
	/// <summary>
	/// Set by StatusUpdate for the selected piece and read back as a support test by other pieces;
	/// in play mode a stable piece also has gravity turned off while being pushed.
	/// </summary>
	public bool stable;
	public bool inPlace;
	/// <summary>
	/// Set by TeleportPuzzleElement so FixedUpdate moves the piece even when it is not selected;
	/// cleared when the piece sticks.
	/// </summary>
	public bool teleport;
	public bool readjustRotation;
	public Collision collidingData;

	//Clone Settings
	public Vector3 meshRotationOffset = Vector3.zero;
	public Vector3 pivotPositionOffset = Vector3.zero;
	public Vector3 centerOfMassOffset = Vector3.zero;
	public GameObject[] meshObjects = new GameObject[0];
	
	public int rotated;
	
	public Color originalColor;
	
	ShadowPuzzleLogic logic;
	/// <summary>
	/// A zero value is treated as unset: FixedUpdate replaces it with the current position.
	/// </summary>
	Vector3 desiredPosition;
	/// <summary>
	/// Trails desiredPosition over time and is where a kinematic body is placed each physics step.
	/// </summary>
	Vector3 lerpedDesiredPosition;
	/// <summary>
	/// True when a stable supporting surface was found, or when the piece has not moved since it
	/// last stuck.
	/// </summary>
	bool gotSurface;
	/// <summary>
	/// Marks the piece already moved into a layout in edit mode, so it is not cloned again.
	/// </summary>
	bool cloned;
	bool lastGameWorld = true;

	Quaternion originalRotation;
	Vector3 originalRotationVector;
	Vector3 originalPosition;

	Quaternion randomRotation;
	Vector3 randomPosition;

	Vector3 lastPosition;
	
	[NonSerialized] static Material lineMaterial;
	Vector3[] boundCorners = new Vector3[0];

    /// <summary>
    /// Switch times are zero while unarmed; a nonzero value is the time after which the body
    /// changes setup.
    /// </summary>
    float lerpedEvadeForce;
    float rigidbodyKinematicSwitchTime;
    float rigidbodyDynamicSwitchTime;
    float collisionFactor;
    int pivotLowerSuface;
    int lastRotated;
    float lastCollisionFactor;
    float collisionWaitTime;
    Vector3 lastUpdatePosition;
    float stillnessCheckTime;

    /// <summary>
    /// Builds the line material once and shares it across all elements through the static field;
    /// the hide flags keep it out of the hierarchy and out of saved scenes.
    /// </summary>
    public static void CreateLineMaterial () {
		if (!lineMaterial) {
			lineMaterial = new Material (
				"Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass { " +
				"    Blend SrcAlpha OneMinusSrcAlpha " +
				"    ZWrite Off Cull Off Fog { Mode Off } " +
				"    BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }"+
				"} } }"
			);
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}

	/// <summary>
	/// Nearly every other method reads logic; edit-mode Update returns early until it is set.
	/// </summary>
	public virtual void SetLogic (ShadowPuzzleLogic _logic) {
		this.logic = _logic;
	}

	/// <summary>
	/// Records the pose at enable time as the random position and rotation; zeroing desiredPosition
	/// makes FixedUpdate reset it to the live position.
	/// </summary>
	public virtual void OnEnable () {
		this.randomPosition = transform.position;
		this.randomRotation = transform.rotation;
		this.desiredPosition = Vector3.zero;
		this.readjustRotation = false;
	}

	/// <summary>
	/// Draws through immediate-mode GL with the shared material when editor.gizmoGL is on,
	/// otherwise through Gizmos; both use the current Gizmos color.
	/// </summary>
	public virtual void DrawGizmoLine(Vector3 from, Vector3 to) {
		CreateLineMaterial ();
		if (logic.editor.gizmoGL) {
			// set the current material
			GL.Color (Gizmos.color);
			GL.PushMatrix();
			lineMaterial.SetPass (0);
			GL.Begin (GL.LINES);
			{
				GL.Vertex3 (from.x, from.y, from.z);
				GL.Vertex3 (to.x, to.y, to.z);
			}
			GL.End ();
			GL.PopMatrix();
		}else{
			Gizmos.DrawLine(from, to);
		}
	}

	/// <summary>
	/// Seconds between stillness checks and the squared distance below which the piece counts as
	/// still (0.01 squared is 0.1 units).
	/// </summary>
	float stillnessCheckInterval = 0.5f;
	float stillnessMaxMagnitude = 0.01f;
	
	/// <summary>
	/// StatusUpdate indexes the flag arrays in step with upper and lower, so they are sized to
	/// match here.
	/// </summary>
	public virtual void Awake () {
		surfaces.upperIsUsed = new bool[surfaces.upper.Length];
		surfaces.lowerIsConnected = new bool[surfaces.lower.Length];

		// The original rotation is the target FixedUpdate eases toward; the original position pins
		// x and z in edit mode.
		this.originalRotation = transform.localRotation;
		this.originalRotationVector = transform.eulerAngles;
		this.originalPosition = transform.position;

		this.desiredPosition = transform.position;
		this.lastPosition = Vector3.zero;

		//Follow Script
		if (Application.isPlaying && logic) {
			FollowObject followScript = (FollowObject)gameObject.GetComponent (typeof(FollowObject));
			if (!followScript) {
				gameObject.AddComponent (typeof(FollowObject));
				followScript = (FollowObject)gameObject.GetComponent (typeof(FollowObject));
			}
			followScript.setRotation.offset = transform.localRotation.eulerAngles;
			followScript.setRotation.@object = logic.gameCamera.gameObject;
			followScript.setRotation.rotateX = false;
			followScript.setRotation.rotateY = true;
			followScript.setRotation.rotateZ = false;
			followScript.setRotation.inverseX = false;
			followScript.setRotation.inverseY = true;
			followScript.setRotation.inverseZ = false;
			followScript.enabled = !gameWorld;
		}

		// Baseline so edit-mode Update can detect a changed rotation step.
		lastRotated = rotated;
	}

	public virtual void SetOriginalColor (Color color) {
		this.originalColor = color;
	}

	/// <summary>
	/// For game-layer pieces, creates a sibling with the same local pose, sharing this mesh and
	/// copying the material, then hides this renderer so only the sibling is drawn; on other layers
	/// the single slot stays null.
	/// </summary>
	public virtual void CreateMeshObject() {
		meshObjects = new GameObject[1];
		if (gameObject.layer == logic.gameLayer) {
			meshObjects[0] = new GameObject();
			meshObjects[0].name = gameObject.name+"_mesh";
			meshObjects[0].transform.parent = gameObject.transform.parent;
			meshObjects[0].transform.localRotation = gameObject.transform.localRotation;
			meshObjects[0].transform.localPosition = gameObject.transform.localPosition;
			
			meshObjects[0].AddComponent (typeof(MeshFilter));
			((MeshFilter)meshObjects[0].GetComponent (typeof(MeshFilter))).mesh = ((MeshFilter)gameObject.GetComponent (typeof(MeshFilter))).mesh;
			
			meshObjects[0].AddComponent (typeof(MeshRenderer));
			meshObjects[0].renderer.material = renderer.material;
			meshObjects[0].renderer.enabled = true;
			
			renderer.enabled = false;
		}
	}

	/// <summary>
	/// Turns a local surface offset into a world offset by the current rotation, first undoing
	/// meshRotationOffset when one is set; with a 90 degree yaw, (1,0,0) becomes (0,0,-1).
	/// </summary>
	public virtual Vector3 GetRotatedVector(PuzzleElement element, Vector3 vector) {
		if (meshRotationOffset != Vector3.zero) {
			return transform.rotation * Quaternion.Euler(meshRotationOffset * -1) * vector;
		}else{
			return transform.rotation * vector;
		}
	}

	public virtual Vector3 GetRotatedVector(Vector3 vector) {
		return GetRotatedVector(this, vector);
	}

	public virtual void Update () {
		if (!Application.isPlaying) {
			if (!logic) return;
			// Rotation steps are limited to 0 to 3 quarter turns and are reverted when the editor
			// does not allow editing them.
			if (lastRotated != rotated) {
				if (rotated < 0) rotated = 0;
				if (rotated > 3) rotated = 3;
				if (logic.editor.editableRotationValues) lastRotated = rotated; else rotated = lastRotated;
			}
			// Yaw becomes 90 times the step (step 2 gives 180 degrees) while x and z angles stay
			// as they are.
			if (rotated > 0) {
				int rotateBy = 90 * rotated;
				Vector3 newRot = transform.eulerAngles;
				newRot.y = rotateBy;
				transform.eulerAngles = newRot;
			}else{
				int rotateBy = 0;
				Vector3 newRot = transform.eulerAngles;
				newRot.y = rotateBy;
				transform.eulerAngles = newRot;
			}
			
			// With c at 1 the remainder test passes for any finite value when the unit is
			// positive, so each coordinate snaps to the nearest multiple: unit 0.5 and x 0.7 gives
			// Round(1.4) = 1, so x becomes 0.5.
			float c = 1;
			

			for (int i=0;i<surfaces.upper.Length;i++) {
				if (surfaces.upper[i].x % logic.editor.puzzleElementSurfaceOffsetUnit < (logic.editor.puzzleElementSurfaceOffsetUnit * c)) {
					surfaces.upper[i].x = ((logic.editor.puzzleElementSurfaceOffsetUnit)*Mathf.Round((surfaces.upper[i].x)/(logic.editor.puzzleElementSurfaceOffsetUnit)));
				}
				if (surfaces.upper[i].y % logic.editor.puzzleElementSurfaceOffsetUnit < (logic.editor.puzzleElementSurfaceOffsetUnit * c)) {
					surfaces.upper[i].y = ((logic.editor.puzzleElementSurfaceOffsetUnit)*Mathf.Round((surfaces.upper[i].y)/(logic.editor.puzzleElementSurfaceOffsetUnit)));
				}
				if (surfaces.upper[i].z % logic.editor.puzzleElementSurfaceOffsetUnit < (logic.editor.puzzleElementSurfaceOffsetUnit * c)) {
					surfaces.upper[i].z = ((logic.editor.puzzleElementSurfaceOffsetUnit)*Mathf.Round((surfaces.upper[i].z)/(logic.editor.puzzleElementSurfaceOffsetUnit)));
				}
			}
			for (int i=0;i<surfaces.lower.Length;i++) {
				if (surfaces.lower[i].x % logic.editor.puzzleElementSurfaceOffsetUnit < (logic.editor.puzzleElementSurfaceOffsetUnit * c)) {
					surfaces.lower[i].x = ((logic.editor.puzzleElementSurfaceOffsetUnit)*Mathf.Round((surfaces.lower[i].x)/(logic.editor.puzzleElementSurfaceOffsetUnit)));
				}
				if (surfaces.lower[i].y % logic.editor.puzzleElementSurfaceOffsetUnit < (logic.editor.puzzleElementSurfaceOffsetUnit * c)) {
					surfaces.lower[i].y = ((logic.editor.puzzleElementSurfaceOffsetUnit)*Mathf.Round((surfaces.lower[i].y)/(logic.editor.puzzleElementSurfaceOffsetUnit)));
				}
				if (surfaces.lower[i].z % logic.editor.puzzleElementSurfaceOffsetUnit < (logic.editor.puzzleElementSurfaceOffsetUnit * c)) {
					surfaces.lower[i].z = ((logic.editor.puzzleElementSurfaceOffsetUnit)*Mathf.Round((surfaces.lower[i].z)/(logic.editor.puzzleElementSurfaceOffsetUnit)));
				}
			}

			// A loose piece in the pieces area can only move vertically, and never below the
			// pieces height; lifting it more than one unit above that height moves it into the
			// current layout.
			if (!cloned && !puzzleLayoutData && logic && logic.field && logic.field.gridPuzzleElement != this && gameObject.layer == logic.piecesLayer) {
				transform.position = new Vector3(originalPosition.x, transform.position.y, originalPosition.z);
				if (transform.position.y < logic.pieces.transform.position.y) {
					transform.position = new Vector3(transform.position.x, logic.pieces.transform.position.y, transform.position.z);
				}
				if (transform.position.y > logic.pieces.transform.position.y + 1) {
					if (logic.pieces.currentLayoutIndex > -1 && logic.pieces.currentLayoutIndex < logic.pieces.layoutParents.Length) {
						// The copy is made before this piece takes the layout data, so it keeps no
						// layout, is not marked cloned, and stays on the pieces layer as a new
						// loose piece.
						GameObject clone = (GameObject)UnityEngine.Object.Instantiate(gameObject);
						puzzleLayoutData = logic.pieces.layoutParents[logic.pieces.currentLayoutIndex];
						clone.transform.parent = transform.parent;
						transform.parent = puzzleLayoutData.transform;
						cloned = true;
						
						// The moved piece joins the shadow layer, optionally with the shadow
						// material.
						gameObject.layer = logic.shadowLayer;
						if (logic.changeMaterial) gameObject.renderer.material = logic.shadowMaterial;
						
						// The copy is returned to the original spot at pieces height and gets its
						// own originalPosition and logic.
						clone.transform.position = new Vector3(originalPosition.x, logic.pieces.transform.position.y, originalPosition.z);
						((PuzzleElement)clone.GetComponent(typeof(PuzzleElement))).SetOriginalPosition(clone.transform.position);
						((PuzzleElement)clone.GetComponent(typeof(PuzzleElement))).SetLogic(logic);
						clone.name = gameObject.name;
						
						// Tells the layout to rebuild its element list.
						puzzleLayoutData.update = true;
					}
				}
			}
			
			// In edit mode the target simply follows the dragged transform; StatusUpdate then
			// snaps the transform directly.
			desiredPosition = transform.position;

			StatusUpdate();
		}else{
			// In play mode, every interval, a falling dynamic body that moved less than the
			// threshold since the last check gets the dynamic setup reapplied; a zero
			// lastUpdatePosition skips the first check.
			if (Time.time > stillnessCheckTime) {
				if (logic && rigidbody && lastUpdatePosition != Vector3.zero && !rigidbody.isKinematic && rigidbody.useGravity) {
					float squaredDistance = Mathf.Abs((transform.position - lastUpdatePosition).sqrMagnitude);
					if (squaredDistance < stillnessMaxMagnitude) logic.SetupRigidbody(rigidbody, logic.referenceDynamicRigidBody);
				}
				stillnessCheckTime = Time.time + stillnessCheckInterval;
				lastUpdatePosition = transform.position;
			}
		}
	}

	public virtual void FixedUpdate () {
		Rigidbody rb = (Rigidbody)gameObject.GetComponent (typeof(Rigidbody));
		
		// Physics steering runs only in play mode for enabled game-layer pieces that have logic.
		if (Application.isPlaying && enabled && logic && gameObject.layer == logic.gameLayer) {
			StatusUpdate();
				
			if (lastGameWorld != gameWorld) {
				FollowObject followScript = (FollowObject)gameObject.GetComponent (typeof(FollowObject));
				if (followScript) {
					if (gameWorld) {
						followScript.enabled = false;
						transform.rotation = originalRotation;
					}else{
						followScript.enabled = true;
					}
				}
				lastGameWorld = gameWorld;
			}
			
			// Steering applies only to pieces of the layout that is currently shown, while in the
			// game world.
			if (puzzleLayoutData) {
				if (gameWorld) {
					if ((Application.isPlaying && gameObject.layer == logic.gameLayer) || (!Application.isPlaying && gameObject.layer == logic.piecesLayer)) {
						if (logic.pieces.currentLayoutIndex == puzzleLayoutData.index) {
							if (rb) {
								// Rotation eases back to the original, at five times deltaTime per
								// step, while resting on a surface or while selected or
								// teleporting.
								if ((enabled && gameObject.layer == logic.gameLayer && gotSurface) || (gameObject == logic.clickHandler.selectedElement || teleport)) {
									rb.transform.rotation = Quaternion.Lerp(rb.transform.rotation, originalRotation, Time.deltaTime * 5);
								}
								if (gameObject == logic.clickHandler.selectedElement || teleport) {
									// The trailing target moves at puzzleElementSpeed and is only
									// used while the body is kinematic.
									lerpedDesiredPosition = Vector3.Lerp(lerpedDesiredPosition, desiredPosition, Time.deltaTime * logic.puzzleElementSpeed);

									// Sticking needs a supporting surface and a force below the
									// minimum; a teleport still at least the stick distance away
									// does not stick.
									if (gotSurface && logic.puzzleElementForce < logic.puzzleElementForceMin) {
										bool stick = true;
										if (teleport && Vector3.Distance(transform.position, desiredPosition) >= logic.editor.puzzleElementStickDistance) {
											stick = false;
										}
										if (stick) {
											// After release, the first step arms a delay and a
											// later step makes the body kinematic. If the piece
											// moved more than a quarter of the stick distance
											// since it last stuck (0.4 gives 0.1), or is
											// teleporting, the sound plays, the piece is
											// deselected, teleport is cleared and logic rechecks
											// placement.
											if (!logic.clickHandler.buttonDown && !rb.isKinematic) {
												if (rigidbodyKinematicSwitchTime == 0) {
													rigidbodyKinematicSwitchTime = Time.time + logic.editor.puzzleElementStickTimeInterval;
													rigidbodyDynamicSwitchTime = 0;
												}else if (rigidbodyKinematicSwitchTime < Time.time) {
													if (Vector3.Distance(desiredPosition, lastPosition) > logic.editor.puzzleElementStickDistance * 0.25f || teleport) {
														if (logic.selectionSettings.stableSound) {
															logic.selectionSettings.stableSound.transform.position = transform.position;
															logic.selectionSettings.stableSound.Play();
														}
														logic.clickHandler.selectedElement = null;
														teleport = !stick;
														lastPosition = desiredPosition;
														inPlace = false;
														logic.CheckInPlace();
													}
													logic.SetupRigidbody(rb, logic.referenceKinematicRigidBody);
													rigidbodyKinematicSwitchTime = 0;
													print("dynamic -> kinematic");
													collidingData = null;
													collisionFactor = 0;
												}
											}
										}
									}else{
										// Otherwise a kinematic body is made dynamic again after
										// the same delay, with the evade force reset.
										if (rb.isKinematic) {
											if (rigidbodyDynamicSwitchTime == 0) {
												rigidbodyDynamicSwitchTime = Time.time + logic.editor.puzzleElementStickTimeInterval;
												rigidbodyKinematicSwitchTime = 0;
											}else if (rigidbodyDynamicSwitchTime < Time.time) {
												lerpedEvadeForce = 0;
												logic.SetupRigidbody(rb, logic.referenceDynamicRigidBody);
												rigidbodyDynamicSwitchTime = 0;
												print("kinematic -> dynamic");
											}
										}
									}

									// Zero vectors are read as unset and replaced by the current
									// position.
									if (desiredPosition == Vector3.zero) {
										desiredPosition = transform.position;
										lerpedDesiredPosition = transform.position;
									}
									if (lerpedDesiredPosition == Vector3.zero) {
										lerpedDesiredPosition = transform.position;
									}
									if (rb) {

										if (desiredPosition != transform.position) {
											if (!rb.isKinematic) {
												// Dragging or teleporting uses the dynamic setup; a
												// body that has stopped moving otherwise gets the
												// free setup.
												bool moving = Mathf.Abs((transform.position - lastUpdatePosition).sqrMagnitude) > stillnessMaxMagnitude;
												if (logic.clickHandler.dragSelected || teleport) {
													logic.SetupRigidbody(rigidbody, logic.referenceDynamicRigidBody);
												}else if (!moving) {
													logic.SetupRigidbody(rigidbody, logic.referenceFreeRigidBody);
												}
												if (stable) rigidbody.useGravity = false; else rigidbody.useGravity = true;
												// Force points at the target; LookRotation turns the
												// evade direction into that force's frame so the
												// collision term pushes sideways, and force is
												// nonzero here because the target differs from the
												// position.
												Vector3 force = (desiredPosition - transform.position);
												Debug.DrawLine(transform.position + Vector3.up * renderer.bounds.size.y * 0.5f, transform.position + Vector3.up * renderer.bounds.size.y * 0.5f + force, Color.black);
												force += Quaternion.LookRotation(force) * logic.puzzleElementEvadeDirection * collisionFactor;
												Debug.DrawLine(transform.position + Vector3.up * renderer.bounds.size.y * 0.5f, transform.position + Vector3.up * renderer.bounds.size.y * 0.5f + force, Color.black);
												if (!(collidingData == null)) Debug.DrawLine(transform.position + Vector3.up * renderer.bounds.size.y * 0.55f, transform.position + Vector3.up * renderer.bounds.size.y * 0.55f + force, Color.green);

												// When no new contact changed the factor since the
												// last step, a decay window is armed; within it the
												// factor eases toward zero while above the minimum,
												// and at the end of the window or once at or below
												// the minimum it drops to zero.
												if (collisionFactor == lastCollisionFactor && collisionWaitTime == 0) {
													collisionWaitTime = Time.time + logic.puzzleElementCollisionFactorDecreaseTime;
												}
												if (collisionWaitTime > 0) {
													if (collisionFactor > logic.puzzleElementCollisionFactorMin && Time.time < collisionWaitTime) {
														collisionFactor = Mathf.Lerp(collisionFactor, 0, Time.deltaTime * logic.puzzleElementCollisionFactorDecreaseSpeed);
													}else{
														collisionFactor = 0;
														collisionWaitTime = 0;
													}
												}
												lastCollisionFactor = collisionFactor;

												if (force != Vector3.zero && logic.puzzleElementForce > 0) {
													// Acceleration has a fixed size puzzleElementForce
													// along the direction, however far the target is.
													rb.AddForce(force.normalized * logic.puzzleElementForce, ForceMode.Acceleration);
												}

												// With zero force configured the target collapses
												// onto the body so it stops chasing.
												if (logic.puzzleElementForce == 0) desiredPosition = transform.position;

											}else{
												// A kinematic body is placed directly at the
												// trailing target.
												transform.position = lerpedDesiredPosition;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			
			if (renderer && gameObject == logic.clickHandler.selectedElement && !Application.isPlaying) {
				Vector3 bmin = renderer.bounds.min;
				Vector3 bmax = renderer.bounds.max;
				Vector3 bs = renderer.bounds.size;
				
				// Eight bound corners: the min corner plus its three neighbours along each axis,
				// then the max corner plus its three neighbours.
				boundCorners = new Vector3[] {
					new Vector3(bmin.x, bmin.y, bmin.z),
					new Vector3(bmin.x, bmin.y+bs.y, bmin.z),
					new Vector3(bmin.x+bs.x, bmin.y, bmin.z),
					new Vector3(bmin.x, bmin.y, bmin.z+bs.z),
					new Vector3(bmax.x, bmax.y, bmax.z),
					new Vector3(bmax.x, bmax.y-bs.y, bmax.z),
					new Vector3(bmax.x-bs.x, bmax.y, bmax.z),
					new Vector3(bmax.x, bmax.y, bmax.z-bs.z)
				};
				
			}
		}
	}

	/// <summary>
	/// Index into surfaces.lower used by GetDesiredPosition(true); it is not range checked.
	/// </summary>
	public virtual void SetPivotLowerSurface(int to) {
		pivotLowerSuface = to;
	}
	public virtual int GetPivotLowerSurface() {
		return pivotLowerSuface;
	}

	public virtual void StatusUpdate () {
		// Status work applies only to non-pieces-layer elements of the shown layout in the game
		// world.
		if (puzzleLayoutData && gameWorld && gameObject.layer != logic.piecesLayer && logic.pieces.currentLayoutIndex == puzzleLayoutData.index) {
			// The snap search runs for the selected piece, or in edit mode for any shadow-layer
			// piece.
			if (gameObject == logic.clickHandler.selectedElement || (!Application.isPlaying && gameObject.layer == logic.shadowLayer)) {
				bool selected = (gameObject == logic.clickHandler.selectedElement);
				
				// Surfaces are searched only after a move; an unmoved piece counts as supported,
				// and the selected piece clears its connection flags first.
				if (lastPosition != transform.position) {
					gotSurface = false;
					if (selected) for (int ii=0;ii<surfaces.lower.Length;ii++) surfaces.lowerIsConnected[ii] = false;
					for (int i=0;i<puzzleLayoutData.puzzleElements.Length;i++) {
						// A destroyed entry is skipped and flags the layout for rebuild.
						if (puzzleLayoutData.puzzleElements[i] == null) {
							puzzleLayoutData.update = true;
							print ("puzzleLayoutData.puzzleElements[i] == null");
						}else{
							Vector3 position = puzzleLayoutData.puzzleElements[i].transform.position;
							for (int j=0;j<puzzleLayoutData.puzzleElements[i].surfaces.upper.Length;j++) {
								// Own surfaces are skipped, and in play mode so are upper surfaces
								// another piece already covers.
								if (puzzleLayoutData.puzzleElements[i] == this) continue;
								if (puzzleLayoutData.puzzleElements[i].surfaces.upperIsUsed.Length <= j) break;
								if (puzzleLayoutData.puzzleElements[i].surfaces.upperIsUsed[j] && Application.isPlaying) continue;

								Vector3 rotatedUp = puzzleLayoutData.puzzleElements[i].surfaces.upper[j];
								Vector3 upperPosition = position + puzzleLayoutData.puzzleElements[i].GetRotatedVector(rotatedUp);

								// In edit mode the live transform is tested, in play mode the
								// target. A lower point within stick distance of an upper point
								// aligns them: upper (1,1,0) and lower offset (0,-0.5,0) unrotated
								// give (1,1.5,0).
								Vector3 myPosition = (!Application.isPlaying) ? transform.position : desiredPosition;
								float distanceMultiplier = 1;
								for (int ii=0;ii<surfaces.lower.Length;ii++) {
									if (Vector3.Distance(myPosition + GetRotatedVector(surfaces.lower[ii]), upperPosition) < logic.editor.puzzleElementStickDistance * distanceMultiplier) {
										if (Vector3.Distance(myPosition + GetRotatedVector(surfaces.lower[ii]), upperPosition) >= 0) {
											if (!Application.isPlaying) transform.position = upperPosition - GetRotatedVector(surfaces.lower[ii]);
											else if (!logic.clickHandler.buttonDown){
												desiredPosition = upperPosition - GetRotatedVector(surfaces.lower[ii]);
												lerpedDesiredPosition = upperPosition - GetRotatedVector(surfaces.lower[ii]);
											}
										}
										// Only a stable supporting piece counts as a surface; the
										// selected piece records every connected lower point.
										if (puzzleLayoutData.puzzleElements[i].stable) gotSurface = true;
										if (selected) surfaces.lowerIsConnected[ii] = true;
									}
									// Other pieces stop at the first support; the selected piece
									// keeps scanning, so the last match sets its target.
									if (gotSurface && !selected) break;
								}
								if (gotSurface && !selected) break;
							}
							if (gotSurface && !selected) break;
						}
					}
				}else gotSurface = true;

				// Edit-mode coloring writes the shared material, so every renderer using it
				// changes color.
				if (!Application.isPlaying) {
					// query selection settings of logics
					if (this != logic.field.gridPuzzleElement && logic.selectionSettings.changeColor) {
						if (gotSurface) {
							renderer.sharedMaterial.color = new Color(0.2f, 0.2f, 0.2f, 1);
						} else {
							renderer.sharedMaterial.color = Color.red;
						}
					}
				}

				// The piece is stable when supported and its connected lower offsets cancel in x
				// and z: (-0.5,0,0) and (0.5,0,0) together sum to zero, but either alone leaves x
				// at 0.5 or -0.5.
				if (selected) {
					Vector3 connected = Vector3.zero;
					for (int ii=0;ii<surfaces.lowerIsConnected.Length;ii++) {
						if (surfaces.lowerIsConnected[ii]) connected += surfaces.lower[ii];
					}
					if (connected.x == 0 && connected.z == 0 && gotSurface) {
						stable = true;
						if (logic.selectionSettings.changeColor) {
							if (gameObject == logic.clickHandler.selectedElement) renderer.material.color = logic.selectionSettings.stableColor;
							else renderer.material.color = logic.selectionSettings.originalColor;
						}
					}else{
						stable = false;
						if (logic.selectionSettings.changeColor) {
							if (gameObject == logic.clickHandler.selectedElement) renderer.material.color = logic.selectionSettings.selectedColor;
							else renderer.material.color = logic.selectionSettings.originalColor;
						}
					}
				}

			}else{
				// Pieces that are not searching instead test what covers each of their upper
				// surfaces.
				Ray r = new Ray();
				RaycastHit hit;
				bool rayHit;

				float distance = 0.2f;
				Vector3[] directions = new Vector3[] {
					new Vector3(distance*-1, 0, distance*-1),
					new Vector3(distance, 0, distance*-1),
					new Vector3(distance*-1, 0, distance),
					new Vector3(distance, 0, distance)
				};
				
				// Four upward rays start 0.2 off each diagonal and 0.25 below a surface point, on
				// the game layer only; a ray is free if it misses or hits the selected piece, and
				// the surface is marked free only when all four are free.
				for (int j=0;j<surfaces.upper.Length;j++) {
					int freeRays = 0;
					for (int i=0;i<directions.Length;i++) {
						r.origin = directions[i] + transform.position + GetRotatedVector(surfaces.upper[j]) - (Vector3.up * 0.25f);
						r.direction = Vector3.up;
						rayHit = Physics.Raycast(r, out hit, Mathf.Infinity, 1 << (logic.gameLayer));
						
						if (rayHit) {
							if (logic.clickHandler.selectedElement) {
								if (hit.collider.gameObject == logic.clickHandler.selectedElement) freeRays++;
							}
						}else{
							freeRays ++;
						}
					}
					if (j < surfaces.upperIsUsed.Length) {
						if (freeRays >= directions.Length) surfaces.upperIsUsed[j] = false;
						else surfaces.upperIsUsed[j] = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// With true, the result is the world point of the pivot lower surface rather than the piece
	/// origin.
	/// </summary>
	public virtual Vector3 GetDesiredPosition(bool returnPivotLowerSurface) {
		if (!returnPivotLowerSurface) {
			return desiredPosition;
		}else{
			return desiredPosition + GetRotatedVector(surfaces.lower[pivotLowerSuface]);
		}
	}
	
	public virtual Vector3 GetDesiredPosition() {
		return GetDesiredPosition(false);
	}
	
	public virtual Vector3 GetRandomPosition() {
		return randomPosition;
	}

	public virtual void SetRandomPosition() {
		this.randomPosition = transform.position;
	}

	/// <summary>
	/// The pivot offset is removed: a vector (2,1,0) with offset (0,0.5,0) stores (2,0.5,0).
	/// </summary>
	public virtual void SetDesiredPoistion (Vector3 vector) {
		desiredPosition = vector;
		desiredPosition -= pivotPositionOffset;
	}

	public virtual void SetOriginalPosition(Vector3 vector) {
		originalPosition = vector;
	}

	public virtual void SetMeshRotationOffset(Vector3 vector) {
		meshRotationOffset = vector;
	}

	public virtual void OnCollisionExit(Collision collision) {
	}
	
	/// <summary>
	/// Only contact with another puzzle piece that has a kinematic rigidbody counts; the selected
	/// piece also keeps the collision.
	/// </summary>
	public virtual void OnCollisionStay(Collision collision) {
		PuzzleElement pe = (PuzzleElement)collision.collider.gameObject.GetComponent(typeof(PuzzleElement));
		if (pe && logic && collision.collider.gameObject.rigidbody && collision.collider.gameObject.rigidbody.isKinematic) {
			if (gameObject == logic.clickHandler.selectedElement) {
				collidingData = collision;
				Debug.DrawLine(transform.position, transform.position + collision.relativeVelocity * 10, new Color(1, 1, 1, 1));
			}else{
				Debug.DrawLine(transform.position, transform.position + collision.relativeVelocity * 10, new Color(1, 1, 1, 0.5f));
			}
			// The factor starts at the minimum, multiplies until it reaches the maximum, then
			// grows by 0.1 per call: with min 0.1, acc 2 and max 1 it goes 0.1, 0.2, 0.4, 0.8,
			// 1.6, 1.7.
			if (collisionFactor == 0) collisionFactor = logic.puzzleElementCollisionFactorMin;
			else if (collisionFactor < logic.puzzleElementCollisionFactorMax) collisionFactor *= logic.puzzleElementCollisionFactorAcc;
			else collisionFactor += 0.1f;
		}
	}

	public virtual Color GetOriginalColor() {
		return this.originalColor;
	}

	public virtual void TeleportPuzzleElement(Vector3 vector) {
		TeleportPuzzleElement(vector, true);
	}

	/// <summary>
	/// Makes the body dynamic and picks the lower surface nearest the vertical axis through the
	/// pivot (ties keep the earlier index), so that surface lands on the given point; teleport lets
	/// FixedUpdate move the piece without selection.
	/// </summary>
	public virtual void TeleportPuzzleElement(Vector3 vector, bool useSurfacePosition) {
		lerpedEvadeForce = 0;
		logic.SetupRigidbody((Rigidbody)gameObject.GetComponent(typeof(Rigidbody)), logic.referenceDynamicRigidBody);
		rigidbodyDynamicSwitchTime = 0;

		// Look for the nearest surface to start from when teleporting. 
		int nearestIndex = 0;
		float minDistance = Mathf.Infinity;
		for (int i=0;i<surfaces.lower.Length;i++) {
			float dist = Vector3.Distance(Vector3.zero, new Vector3(surfaces.lower[i].x, 0, surfaces.lower[i].z));
			if (dist < minDistance) {
				nearestIndex = i;
				minDistance = dist;
			}
		}

		teleport = true;
		if (useSurfacePosition) {
			desiredPosition = vector - GetRotatedVector(surfaces.lower[nearestIndex]);
		}else{
			desiredPosition = vector;
		}
	}
}
