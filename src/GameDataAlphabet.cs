/*
 * Builds an index of which words use which letter objects, then works out the word list for each
 * growing letter set. In the editor, AwakeEditor reads words from an XML asset and matches their
 * comma-separated tokens to the direct children of objectsParent. It then files each word under
 * every letter and position it uses. SetRestriction puts the first selectedIndex+1 entries of
 * order into restriction, and UpdateGame keeps only the words spelled entirely from that set.
 * Ticking createRestrictionDatabase stores one result per set size in restrictionList, and play
 * mode picks from that list by selectedIndex before starting LogicDragAndDropAlphabet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
public class GameDataAlphabet : MonoBehaviour
{
	public string id = string.Empty;	
	/// <summary>
	/// In edit mode order[0..selectedIndex] forms the letter set; in play mode it indexes
	/// restrictionList directly.
	/// </summary>
	public int selectedIndex = 0;
	public bool createRestrictionDatabase = false;
	
	public bool setRestrictionEnabled = false;
	
	/// <summary>
	/// orderScale[i] is the target scale that GameDataManagerAlphabet animates order[i] towards.
	/// </summary>
	public GameObject[] order;
	public float[] orderScale;
	public float orderGap = 0.025f;
	
	public GameDataAlphabetEditorClass editor = new GameDataAlphabetEditorClass();
	
	/// <summary>
	/// Parallel to words: one value per XML entry, parsed from its nolang_image attribute.
	/// </summary>
	public int[] imageFlags;
	
	public GameDataAlphabetWordClass[] words = new GameDataAlphabetWordClass[0];	public GameDataAlphabetLetterClass[] letters = new GameDataAlphabetLetterClass[0];
	
	public GameDataAlphabetTableClass table = new GameDataAlphabetTableClass();
	public GameDataAlphabetLetterRestrictionClass restriction = new GameDataAlphabetLetterRestrictionClass();
	
	/// <summary>
	/// Slot n holds the result for a set of n+1 letters, so sets of 1 to 22 letters fit.
	/// </summary>
	public GameDataAlphabetLetterRestrictionClass[] restrictionList = new GameDataAlphabetLetterRestrictionClass[22];
	
	/// <summary>
	/// UpdateGame stores or starts a finished restriction only when this is assigned.
	/// </summary>
	public LogicDragAndDropAlphabet logicDragAndDropAlphabet;
	
	public GameObject objectsParent;
	public GameObject[] objects;
	
	public int xmlChildIndex = 0;
	/// <summary>
	/// Length of the longest word read, used to size every letter's wordList.
	/// </summary>
	private int maximumLetterCount = 0;
	
	public TextAsset editorXML;
	private XMLNode editorXMLNode;
	private XMLNode dataNode;
	
	public Hashtable wordTable = new Hashtable();
	
	public virtual void Awake()
	{	
		// With ExecuteInEditMode, Awake also runs in the editor, which is where the word and
		// letter tables are built.
		if(Application.isPlaying){
			AwakeGame();
		}
		else{
			AwakeEditor();
		}
	}
	
	public virtual void Update()
	{	if(Application.isPlaying){
			UpdateGame();
		}
		else{
			if(createRestrictionDatabase == true){
				if (Application.isPlaying == false){
					
					// selectedIndex is decremented inside the loop down to 0, where it stays after
					// building the database.
					for (int i = selectedIndex; i >= 0; i--){
						// Each pass takes the set for selectedIndex before it drops, and
						// UpdateGame stores it: starting at 3 fills restrictionList[3] down to [0]
						// when every order entry matches a letter.
						SetRestriction();
						if(selectedIndex > 0)
							selectedIndex --;
						UpdateGame();
					}
				}
				
				createRestrictionDatabase = false;
			}
			
			
			UpdateEditor();
		}
	}
	
	public virtual void AwakeEditor()
	{
		
		if(editorXML)
			editorXMLNode = kXML.Parse(editorXML.text);
		
		// Tables are rebuilt only on request or when no words exist yet, so serialized data
		// survives later loads.
		if(editor.update || words.Length == 0){
			
			if(objectsParent){
				objects = new GameObject[0];
				
				// GetComponentsInChildren also returns objectsParent's own transform and deeper
				// descendants; the parent check keeps just the first level.
				Component[] children = objectsParent.GetComponentsInChildren(typeof(Transform));
		    	foreach (Transform child in children){
		    		if(child.parent == objectsParent.transform){
		    			objects = AddToArray(objects, child.gameObject);
		    		}
		    	}
			}
			
			
			// xmlChildIndex picks one child of the parsed root, and each child of that node is one
			// word; without it, words and maximumLetterCount keep their old values.
			if(editorXMLNode != null && xmlChildIndex < editorXMLNode.children.Length){
				dataNode = editorXMLNode.children[xmlChildIndex];
				
				if(dataNode != null){
					int newWordsLength = dataNode.children.Length;
					
					words = new GameDataAlphabetWordClass[newWordsLength];
					imageFlags = new int[newWordsLength];
					maximumLetterCount = 0;
					
					for (int j = 0; j<newWordsLength; j++){
						// int.Parse throws on a non-integer value, which aborts the rest of the
						// rebuild.
						imageFlags[j] = int.Parse(dataNode.children[j].attributes["nolang_image"]);
						
						words[j] = new GameDataAlphabetWordClass();
						words[j].name = dataNode.children[j].attributes["nolang_obj"];
						
						string[] splitArray = dataNode.children[j].attributes["nolang_word"].Split(',');
						
						words[j].letterObjects = new GameObject[splitArray.Length];
						
						if(splitArray.Length>maximumLetterCount)
							maximumLetterCount = splitArray.Length;
						
						for (int k = 0; k<words[j].letterObjects.Length; k++){
							for (int i = 0; i<objects.Length; i++){
								// A token must equal "klikk_" plus an object's name after
								// trimming; the first match wins, and an unmatched token leaves a
								// null slot.
								if("klikk_"+objects[i].name == splitArray[k].Trim()){
									words[j].letterObjects[k] = objects[i];
									break;
								}
							}
						}
					}
				}
			}
			else{
				print("NO XML");
			}
			
			letters = new GameDataAlphabetLetterClass[objects.Length];
			
			for (int i = 0; i<letters.Length; i++){
				letters[i] = new GameDataAlphabetLetterClass();
				letters[i].name = objects[i].name; 
				letters[i].@object = objects[i];
				
				
				// wordList[k] collects the words that have this letter at position k.
				letters[i].wordList = new GameDataAlphabetWordListClass[maximumLetterCount];
				
				for (int j = 0; j<words.Length; j++){
					// Gains one underscore per position, so a slot first created at position 2 for
					// letter A is named "__A".
					string wordAbbr = "";
					for (int k = 0; k<words[j].letterObjects.Length; k++){
						
						if(words[j].letterObjects[k] == letters[i].@object){
							// Later words append to the existing slot, keeping words and
							// wordIndexes the same length; a letter repeated in a word lands in
							// one slot per position.
							if(letters[i].wordList[k] != null){
								letters[i].wordList[k].words = AddToArray(letters[i].wordList[k].words, words[j]);
								letters[i].wordList[k].wordIndexes = AddToArray(letters[i].wordList[k].wordIndexes, j);
							}
							else{
								letters[i].wordList[k] = new GameDataAlphabetWordListClass();
								letters[i].wordList[k].name = wordAbbr + words[j].letterObjects[k].name; 
								letters[i].wordList[k].words = new GameDataAlphabetWordClass[1];
								letters[i].wordList[k].words[0] = words[j];
								
								letters[i].wordList[k].wordIndexes = new int[1];
								letters[i].wordList[k].wordIndexes[0] = j;
							
							}
								
						}
						wordAbbr += "_";
					}
				}
			}
			
			// Cleared so the next Awake keeps these tables unless words is empty.
			editor.update = false;
			
		}
		
		
	}
	
	public virtual void SetRestriction()
	{
		if(Application.isPlaying == true){
			// Takes the stored object itself, so later flag changes on restriction also change
			// restrictionList[selectedIndex].
			restriction = restrictionList[selectedIndex];
			logicDragAndDropAlphabet.StartGame();
		}else{
			// A fresh array on each call, so entries already stored in restrictionList keep their
			// own letter arrays.
			restriction.letters = new GameObject[0];
			
			for (int i = 0; i<=selectedIndex; i++){
				for (int j = 0; j<letters.Length; j++){
					// Order entries are matched by name and unmatched ones are skipped, so
					// selectedIndex 2 gives at most three letters.
					if(letters[j].@object.name == order[i].name){
						restriction.letters = AddToArray(restriction.letters, letters[j].@object);
						break;
					}
				}
				
			}
			
			restriction.update = true;
		}	
	}
	
	public virtual int InArray(GameObject[] array, GameObject searchFor)
	{
	    for(int i = 0; i<array.Length; i++){
	        if(array[i] == searchFor)
	            return i;
	    }
	    
	    return -1;
	}
	
	/// <summary>
	/// Replaces rather than inserts: ("cat", 1, 'u') gives "cut", and an index at or past the end
	/// returns the string unchanged.
	/// </summary>
	public virtual string InsertCharacter(string @string, int index, char character){
		if(index >= @string.Length){
			return @string;
		}
		
		return @string.Substring(0,index) + character + @string.Substring(index+1,@string.Length-(index+1));
	}
	
	public virtual void UpdateEditor()
	{
	}
	
	
	/// <summary>
	/// Reads three underscore-separated integers between the first ( and ): "Cube(1_2_3)" gives
	/// x=1, y=2, z=3 and returns (3, 1, 2).
	/// </summary>
	public virtual Vector3 GetIndexesFromName(string name){
		int startIndex = name.IndexOf("(", 0);
		int endIndex = name.IndexOf(")", 0);
		
		string subString = name.Substring(startIndex+1, endIndex-startIndex-1);
		
		int firstUnderscoreIndex = subString.IndexOf("_", 0);
		int secondUnderscoreIndex = subString.IndexOf("_", firstUnderscoreIndex+1);
		
		string x = subString.Substring(0,firstUnderscoreIndex);
		string y = subString.Substring(firstUnderscoreIndex+1, secondUnderscoreIndex-firstUnderscoreIndex-1);
		string z = subString.Substring(secondUnderscoreIndex+1,subString.Length-secondUnderscoreIndex-1);
		
		return new Vector3(int.Parse(z),int.Parse(x),int.Parse(y));
	}
	
	public virtual void AwakeGame()
	{
		
	}
	
	public virtual void UpdateGame()
	{
		// Work runs once per SetRestriction request; update is cleared at the end.
		if(restriction.update){
			
			ArrayList restrictionIndexes = new ArrayList();
			
			int[] lettersInOrder = new int[0];
			
			ArrayList possibleWords = new ArrayList();
			
			for (int i = 0; i<restriction.letters.Length; i++){
				for (int j = 0; j<letters.Length; j++){
					if(letters[j].@object == restriction.letters[i]){
						lettersInOrder = AddToArray(lettersInOrder, j);
					}
				}
			}
			
			for (int i = 0; i<lettersInOrder.Length; i++){
				int[] wordsWithLetter = new int[0];
				
				// Gathers every word that uses this letter at any position; duplicates are dropped
				// later.
				for (int j = 0; j<letters[lettersInOrder[i]].wordList.Length; j++){
					
					for (int k = 0; letters[lettersInOrder[i]].wordList[j] != null && k<letters[lettersInOrder[i]].wordList[j].wordIndexes.Length; k++){
						
						wordsWithLetter = AddToArray(wordsWithLetter, letters[lettersInOrder[i]].wordList[j].wordIndexes[k]);
					}
				}
				
				// A letter adds a candidate list only when wordList has slots, which needs at
				// least one word to have been read.
				if(letters[lettersInOrder[i]].wordList.Length>0){
					possibleWords.Add(wordsWithLetter);
				}
				
			}
			
			if(possibleWords.Count > 0){
				restriction.words = new GameDataAlphabetWordClass[0];
				restriction.wordIndexes = new int[0];
				
				// A candidate is kept only if every letter it uses is in the set: with letters A
				// and B, AB and BA pass but ABC fails.
				for (int i = 0; i<possibleWords.Count; i++){
					bool rejected = false;
					int[] currentWords = (int[])possibleWords[i];
					for (int j = 0; j<currentWords.Length; j++){
						rejected = false;
						
						// rejected turns true when the word has a letter outside the restriction,
						// which means the word is rejected.
						for (int k = 0; k<words[currentWords[j]].letterObjects.Length; k++){
							// A null slot from an unmatched token is not in the set, so that word
							// is rejected.
							if(InArray(restriction.letters, words[currentWords[j]].letterObjects[k]) == -1){
								rejected = true;
								break;
							}
						}
						if(rejected == false){
							// Dedupes words reached through several letters or positions, keeping
							// first-seen order.
							if(!restrictionIndexes.Contains(currentWords[j])){
								
								restrictionIndexes.Add(currentWords[j]);
								
								restriction.words = AddToArray(restriction.words, words[currentWords[j]]);
							}
							
						}
					}
				}
			}
			
			restriction.wordIndexes = new int[restrictionIndexes.Count];
			
			for (int i = 0; i<restrictionIndexes.Count; i++){
				restriction.wordIndexes[i] = (int)restrictionIndexes[i];
			}
			
			restriction.update = false;
			restriction.ready = true;
		}
		
		// When enabled, SetRestriction runs on every UpdateGame call, re-flagging the set in edit
		// mode or restarting the game in play mode.
		if(setRestrictionEnabled){
			SetRestriction();
		}
		
		
		if(restriction.ready && logicDragAndDropAlphabet){
			if(Application.isPlaying == true){
				logicDragAndDropAlphabet.StartGame();
			}
			else{
				Debug.Log(restriction.letters.Length);
				
				// Stored by letter count, e.g. three letters go to slot 2; the new entry shares
				// restriction's arrays.
				restrictionList[restriction.letters.Length-1] = new GameDataAlphabetLetterRestrictionClass();
				
				restrictionList[restriction.letters.Length-1].letters = restriction.letters;
				restrictionList[restriction.letters.Length-1].words = restriction.words;
				restrictionList[restriction.letters.Length-1].wordIndexes = restriction.wordIndexes;
				
				Debug.Log("create restriction database #"+restriction.letters.Length+" : "+restriction.words.Length+" words");
			}
				
			restriction.ready = false;
		}
	}
	
	/// <summary>
	/// Returns a new array one longer with item last; the input is unchanged, so callers must
	/// reassign, and each append copies the whole array.
	/// </summary>
	private static T[] AddToArray<T>(T[] array, T item)
	{
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = item;
		return result;
	}
	
}
