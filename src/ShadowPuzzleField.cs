using System;
using UnityEngine;

/// <summary>
/// The shadow puzzle's field: the grid piece everything stands on.
/// </summary>
[Serializable]
[AddComponentMenu("Accessories/Shadow Puzzle/Field")]
public class ShadowPuzzleField : MonoBehaviour {
	public PuzzleElement gridPuzzleElement;
}
