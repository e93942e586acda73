/*
 * Serializable group of object references for a table, its parent and centre position, plus a
 * tableGap spacing value defaulting to 0.01.
 */
using UnityEngine;

[System.Serializable]
public class GameDataAlphabetTableClass{	public GameObject horizontalObject;
	public GameObject verticalObject;
	public GameObject perpendicularObject;
	public GameObject cubeObject;
	
	public GameObject tableParent;
	public GameObject tableCenterPosition;
	
	public float tableGap = 0.01f;
}
