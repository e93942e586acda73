/*
 * A letter set and the words spelled only from it; update asks UpdateGame to recompute, and ready
 * marks a finished result.
 */
using UnityEngine;

[System.Serializable]
public class GameDataAlphabetLetterRestrictionClass{	public bool ready;
	
	public GameObject[] letters;
	
	public GameDataAlphabetWordClass[] words;
	public int[] wordIndexes;
	
	public bool update;
	
	public GameDataAlphabetLetterRestrictionClass()
	{
	}
	
}
