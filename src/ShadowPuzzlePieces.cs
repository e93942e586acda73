using System;
using UnityEngine;

/// <summary>
/// The root of the shadow puzzle's unplaced pieces (its height is their floor), with the layouts
/// and the index of the current one.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Shadow Puzzle/Pieces")]
public class ShadowPuzzlePieces : MonoBehaviour {
	public PuzzleLayoutData[] layoutParents = new PuzzleLayoutData[0];
	public int currentLayoutIndex;
}
