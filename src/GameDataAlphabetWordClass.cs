/*
 * One word: its name and the letter objects spelling it, in order.
 */
using UnityEngine;

[System.Serializable]
public class GameDataAlphabetWordClass{	public string name;
	public GameObject[] letterObjects;	public GameDataAlphabetLetterClass[] letters;}
