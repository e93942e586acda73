/*
 * Words sharing one letter at one position; wordIndexes gives each word's index in
 * GameDataAlphabet.words.
 */
using UnityEngine;

[System.Serializable]
public class GameDataAlphabetWordListClass{	public string name;
	public GameDataAlphabetWordClass[] words = new GameDataAlphabetWordClass[0];	public int[] wordIndexes = new int[0];	
}
