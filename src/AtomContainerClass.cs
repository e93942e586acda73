using System;
using UnityEngine;

/// <summary>
/// An atom of the chemistry game: its object, its bond (rod) and label objects, its type, whether
/// it has been revealed and whether it is still free of wrong picks.
/// </summary>
[Serializable]
public class AtomContainerClass {
	public GameObject atomObj;
	public GameObject rodObj;
	public GameObject textObj;
	public int typeID;
	public bool revealed;
	public bool correct = true;
}
