/*
 * Editor flags; AwakeEditor rebuilds its tables when update is true, then clears it.
 */
using UnityEngine;

[System.Serializable]
public class GameDataAlphabetEditorClass{	public bool update;
	public bool createTable;
	
	public GameDataAlphabetEditorClass()
	{
	}
	
}
