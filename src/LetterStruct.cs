/*
 * Serializable record tying a letter name to a cube object and a sound object.
 */
using UnityEngine;

[System.Serializable]
public class LetterStruct{	public string name;
	public GameObject cube;
	public GameObject sound;}
