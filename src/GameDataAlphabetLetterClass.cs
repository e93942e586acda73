/*
 * One letter object; wordList slot k holds the words containing it at position k.
 */
using UnityEngine;

[System.Serializable]
public class GameDataAlphabetLetterClass{	public string name;
	public GameObject @object;	public GameDataAlphabetWordListClass[] wordList = new GameDataAlphabetWordListClass[0];}
