using System;
using UnityEngine;

/// <summary>
/// The contact points of a puzzle piece, relative to its pivot: upper ones other pieces can stand
/// on, lower ones it stands with; the flags tell which upper points are taken and which lower ones
/// touch a piece below.
/// </summary>
[Serializable]
public class ShadowPuzzleElementSurface {
	public Vector3[] upper = new Vector3[0];
	public Vector3[] lower = new Vector3[0];
	public bool[] upperIsUsed = new bool[0];
	public bool[] lowerIsConnected = new bool[0];
}
