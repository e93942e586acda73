/*
 * Serializable holder for a single update flag.
 */
using UnityEngine;

[System.Serializable]
public class BetuKeresoEditorClass{	public bool update;}
