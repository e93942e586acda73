using System;
using UnityEngine;

/// <summary>
/// A layout of the shadow puzzle: the parent of its pieces, with its index among the logic's
/// layouts. puzzleElements (the pieces under it) is gathered at Awake and again whenever update is
/// set.
/// </summary>
[Serializable]
[ExecuteInEditMode]
[AddComponentMenu("Accessories/Shadow Puzzle/Layout Data")]
public class PuzzleLayoutData : MonoBehaviour {
	public int index;
	public bool update;
	public PuzzleElement[] puzzleElements = new PuzzleElement[0];

	public virtual void Awake() {
		UpdateElements();
	}

	public virtual void Update() {
		if (update) {
			UpdateElements();
			update = false;
		}
	}

	public virtual void UpdateElements() {
		Component[] found = GetComponentsInChildren(typeof(PuzzleElement));
		puzzleElements = new PuzzleElement[found.Length];
		for (int i = 0; i < found.Length; i++) puzzleElements[i] = (PuzzleElement)found[i];
	}
}
