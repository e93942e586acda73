using System;
using UnityEngine;

/// <summary>
/// An element type of the chemistry game: its name (part of its atoms' object names), colour,
/// atoms and menu icon; update rebuilds the atoms from the scene in the editor.
/// </summary>
[Serializable]
public class AtomTypeContainerClass {
	public string name = string.Empty;
	public Color color = Color.white;
	public AtomContainerClass[] atoms = new AtomContainerClass[0];
	public bool update;
	public IconHandler iconHandler;
}
