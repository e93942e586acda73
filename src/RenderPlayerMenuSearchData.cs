/*
 * Builds and queries a word index that maps search words to menu projects. CreateSearchData walks
 * the data manager's projects and splits titles and comma-separated keywords into words.
 * AddSearchData appends those words to searchData, while searchDataIndexTable records each word's
 * array position. FullExpandSearchData and ExpandSearchData then add each word minus its last
 * character, so typed prefixes also match. FindProject and FindProjectId split a query on spaces
 * and intersect the project lists of the known words. Update turns Inspector flags into one-shot
 * calls, and Serialize hands the component to the data manager and empties the live array.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable()]
[ExecuteInEditMode()]
public class RenderPlayerMenuSearchData : MonoBehaviour 
{
	/// <summary>
	/// Language passed to each project's title and keyword getters when the index is built.
	/// </summary>
	public string languageId = "hu";
	
	public bool serialize = false;
	public SerializableRenderPlayerMenuSearchData serializedData;
	
	/// <summary>
	/// Inspector triggers read by Update. Each runs its action on the next frame and then clears
	/// itself, except expandSearchData while autoExpandSearchData is set.
	/// </summary>
	public bool createSearchData = false;
	public bool expandSearchData = false;
	/// <summary>
	/// Keeps expandSearchData set so one ExpandSearchData batch runs per frame. ExpandSearchData
	/// clears this once a batch reaches the end without appending a new word.
	/// </summary>
	public bool autoExpandSearchData = false;
	public bool fullExpandSearchData = false;
	
	/// <summary>
	/// Live index entries in insertion order; their positions are the values stored in
	/// searchDataIndexTable.
	/// </summary>
	public RenderPlayerMenuSearchDataStruct[] searchData = new RenderPlayerMenuSearchDataStruct[0];
	/// <summary>
	/// Maps a word to a position. Positions refer to whichever array InitSearchTable or
	/// AddSearchData last filled, so lookups must index that same array.
	/// </summary>
	public Hashtable searchDataIndexTable = new Hashtable();
	/// <summary>
	/// Copy of searchData.Length, refreshed every Update for display.
	/// </summary>
	public int searchDataSize = 0;
	/// <summary>
	/// Number of entries ExpandSearchData tries to expand per call.
	/// </summary>
	protected int searchDataExpansionSize = 10;
	public bool initSearchTable = false;
	
	protected RenderPlayerMenuDataManager renderPlayerMenuDataManager;
	protected RenderPlayerMenuSearch renderPlayerMenuSearch;
	
	/// <summary>
	/// Cursor into searchData where the next ExpandSearchData batch starts; it returns to 0 when
	/// expansion finishes.
	/// </summary>
	protected int searchDataIndex = 0;
	/// <summary>
	/// searchData.Length captured at the start of a batch, used to tell whether the batch appended
	/// new words.
	/// </summary>
	protected int searchDataLength = 0;
	
	/// <summary>
	/// Looks for the manager and the search component on this object first, then on each ancestor
	/// in turn, stopping at the first hit or once past the root.
	/// </summary>
	public virtual void Awake () 
	{
		if( !renderPlayerMenuDataManager )
		{
			var transform = this.transform;
			while( transform && !renderPlayerMenuDataManager ) 
			{
				renderPlayerMenuDataManager = (RenderPlayerMenuDataManager)transform.gameObject.GetComponent(typeof(RenderPlayerMenuDataManager));
				transform = transform.parent;
			}
		}
		
		if( !renderPlayerMenuSearch )
		{
			var transform = this.transform;
			while( transform && !renderPlayerMenuSearch ) 
			{
				renderPlayerMenuSearch = (RenderPlayerMenuSearch)transform.gameObject.GetComponent(typeof(RenderPlayerMenuSearch));
				transform = transform.parent;
			}
		}
	}
	
	public virtual void Start () 
	{
	}
	
	public virtual void Update () 
	{
		// Order matters when several flags are set in one frame: build, full expand, batch expand,
		// serialize, and only then rebuild the lookup table.
		if( createSearchData )
		{
			CreateSearchData(true);
			createSearchData = false;
		}
		
		if( fullExpandSearchData )
		{
			FullExpandSearchData();
			fullExpandSearchData = false;
		}
		
		if( expandSearchData )
		{
			ExpandSearchData();
			
			if( !autoExpandSearchData )
				expandSearchData = false;
		}
		
		if( serialize )
		{
			Serialize();
			serialize = false;
		}
		
		if( initSearchTable )
		{
			InitSearchTable();
			initSearchTable = false;
		}
		
		searchDataSize = searchData.Length;
	}
	
	public virtual void Serialize () 
	{
		// Does nothing without a manager. After the manager's call the live array is replaced by
		// an empty one, while the table and serializedData are left as they are.
		if( renderPlayerMenuDataManager )
		{
			renderPlayerMenuDataManager.DoSerializeObject(this);
			searchData = new RenderPlayerMenuSearchDataStruct[0];
		}
	}

	/// <summary>
	/// Expands one window of searchDataExpansionSize entries, starting at searchDataIndex. Every
	/// entry that AddSearchData skips widens the window by one while entries remain, so a call
	/// expands up to ten words. Example with 25 entries, cursor 0, and entries 3 and 7 skipped: the
	/// window end grows from 10 to 12, entries 0 to 11 are visited, and the cursor moves to 12.
	/// </summary>
	public virtual void ExpandSearchData () 
	{
		searchDataLength = searchData.Length;
		var maxSearchDataIndex = searchDataIndex+searchDataExpansionSize;
		
		if( maxSearchDataIndex > searchDataLength )
		{
			maxSearchDataIndex = searchDataLength;
		}
		
		// The loop bound comes from the snapshot, so words appended during this batch are visited
		// only by later batches.
		for( var i = searchDataIndex; i < maxSearchDataIndex; i++ )
		{
			if( !AddSearchData(searchData[i]) && maxSearchDataIndex < searchDataLength )
				maxSearchDataIndex++;
		}
		
		searchDataIndex = maxSearchDataIndex;
		
		// Expansion ends only when the cursor has reached the end and this batch appended nothing.
		// Otherwise the next batch starts on the newly appended shorter words.
		if( searchDataLength == searchData.Length && maxSearchDataIndex==searchDataLength )
		{
			autoExpandSearchData = false;
			searchDataIndex = 0;
		}
	}
	
	/// <summary>
	/// Registers every project of the entry under the word with its last character removed, so
	/// typed prefixes also match. Example: "piramis" is also stored as "pirami". Only words longer
	/// than the minimum length with fewer than the maximum project count are expanded.
	/// </summary>
	public virtual bool AddSearchData ( RenderPlayerMenuSearchDataStruct searchData ) 
	{
		// The parameter hides the field of the same name; the string overload called below updates
		// the field and the table. A shortened word becomes an entry of its own, so later passes
		// can shorten it again until it is no longer than minimumKeywordLength.
		if( searchData.word.Length > renderPlayerMenuSearch.minimumKeywordLength && searchData.projects.Length < renderPlayerMenuSearch.maximumExpandedProjectCount )
		{
			var word = searchData.word.Substring(0,searchData.word.Length-1);
			
			for( var j = 0; j < searchData.projects.Length; j++ ) 
				AddSearchData(word,searchData.projects[j]);
			
			return true;
		}
		else
			return false;
	}
	
	/// <summary>
	/// Repeats whole passes over searchData until a pass expands no more project references than
	/// the pass before. searchData.Length is re-read on each iteration, so words appended during a
	/// pass are expanded in that same pass. Example: pass totals of 40, 55 and 55 give growth of
	/// 40, 15 and 0, and the loop stops after the third pass.
	/// </summary>
	public virtual void FullExpandSearchData () 
	{
		var lastExpandedCount = 0;
		var growth = 1;
		var expandedCount = 0;
		
		while( growth > 0 )
		{
			expandedCount = 0;
			
			for( var i = 0; i < searchData.Length; i++ )
			{
				if( AddSearchData(searchData[i]) )
					expandedCount += searchData[i].projects.Length;
			}
			
			growth = expandedCount-lastExpandedCount;
			lastExpandedCount = expandedCount;
			
			Debug.Log("expand - "+expandedCount+" +"+growth);
		}
		
		Debug.Log("DONE - "+expandedCount);
	}
	
	public virtual RenderPlayerMenuProjectData[] FindProject ( string keyword ) 
	{
		return FindProject(keyword,searchData);
	}
	
	/// <summary>
	/// Builds the table on first use. The query is split on single spaces and each word is matched
	/// exactly. Words not in the table are skipped rather than ending the search, and each known
	/// word narrows the result by intersection. Example: for "alpha beta" with only "alpha"
	/// indexed, the result is the projects of "alpha".
	/// </summary>
	public virtual RenderPlayerMenuProjectData[] FindProject ( string keyword, RenderPlayerMenuSearchDataStruct[] _searchData ) 
	{
		if( searchDataIndexTable.Count == 0 )
			InitSearchTable();
		
		var keywordArray = keyword.Split(' ');
		
		RenderPlayerMenuProjectData[] projects = null;
		
		for( var j = 0; j < keywordArray.Length; j++ )
		{
			if( searchDataIndexTable.Contains(keywordArray[j]) )
			{
				// The stored position must belong to _searchData, which holds only when the table
				// was built from that array.
				var searchDataStruct = _searchData[(int)searchDataIndexTable[keywordArray[j]]];
				
				// With a single known word, the entry's own array is returned, not a copy.
				if( projects != null )
					projects = GetProjectArraySection(projects,searchDataStruct.projects);
				else
					projects = searchDataStruct.projects;
			}
		}
		
		// If no word is known, projects stays null and an empty array is returned.
		return projects ?? new RenderPlayerMenuProjectData[0];
	}
	
	public virtual string[] FindProjectId ( string keyword ) 
	{
		// Without a serialized asset, the live index is searched and the projects are mapped to
		// their ids.
		if( !serializedData )
			return Array.ConvertAll(FindProject(keyword),p => p.id);
		
		return FindProjectId(keyword,serializedData.searchData);
	}
	
	/// <summary>
	/// Same matching as FindProject, but over serialized entries that hold project ids. Each word's
	/// ids are copied into a fresh array, so the returned array is never the stored one.
	/// </summary>
	public virtual string[] FindProjectId ( string keyword, SerializableRenderPlayerMenuSearchDataStruct[] _searchData ) 
	{
		if( searchDataIndexTable.Count == 0 )
			InitSearchTable();
		
		var keywordArray = keyword.Split(' ');
		
		string[] projects = null;
		
		for( var j = 0; j < keywordArray.Length; j++ )
		{
			if( searchDataIndexTable.Contains(keywordArray[j]) )
			{
				var searchDataStruct = _searchData[(int)searchDataIndexTable[keywordArray[j]]];
				
				var wordProjects = new string[0];
				
				for( var k = 0; k < searchDataStruct.projects.Length; k++ )
					wordProjects = AddArrays(wordProjects,new string[]{searchDataStruct.projects[k]});
				
				if( projects != null )
					projects = GetProjectArraySection(projects,wordProjects);
				else
					projects = wordProjects;
			}
		}
		
		return projects ?? new string[0];
	}
	
	/// <summary>
	/// Intersection that keeps the order of projects1. Each element of projects1 found in projects2
	/// is added once for that element; the break prevents repeats when projects2 holds it twice.
	/// Example: [a, b, c] with [c, a, a] gives [a, c].
	/// </summary>
	public virtual RenderPlayerMenuProjectData[] GetProjectArraySection ( RenderPlayerMenuProjectData[] projects1, RenderPlayerMenuProjectData[] projects2 ) 
	{
		var projects = new RenderPlayerMenuProjectData[0];
		
		for( var i = 0; i < projects1.Length; i++ )
		{
			for( var j = 0; j < projects2.Length; j++ )
			{
				if( projects1[i] == projects2[j] )
				{
					projects = AddArrays(projects,new RenderPlayerMenuProjectData[]{projects1[i]});
					break;
				}
			}
		}
		
		return projects;
	}
	
	/// <summary>
	/// String form of the same intersection; ids are compared by value.
	/// </summary>
	public virtual string[] GetProjectArraySection ( string[] projects1, string[] projects2 ) 
	{
		var projects = new string[0];
		
		for( var i = 0; i < projects1.Length; i++ )
		{
			for( var j = 0; j < projects2.Length; j++ )
			{
				if( projects1[i] == projects2[j] )
				{
					projects = AddArrays(projects,new string[]{projects1[i]});
					break;
				}
			}
		}
		
		return projects;
	}
	
	public virtual void InitSearchTable () 
	{
		// The serialized asset takes precedence whenever it is assigned.
		if( serializedData )
			InitSearchTable(serializedData.searchData);
		else
			InitSearchTable(searchData);
	}
	
	public virtual void InitSearchTable ( SerializableRenderPlayerMenuSearchDataStruct[] _searchData ) 
	{
		// Rebuilt from scratch; when a word appears twice, the later position wins. Example: a
		// word at positions 2 and 5 maps to 5.
		searchDataIndexTable.Clear();
		
		for( var i = 0; i < _searchData.Length; i++ )
		{
			if( !searchDataIndexTable.Contains(_searchData[i].word) )
				searchDataIndexTable.Add(_searchData[i].word,i);
			else
				searchDataIndexTable[_searchData[i].word] = i;
		}
	}

	public virtual void InitSearchTable ( RenderPlayerMenuSearchDataStruct[] _searchData ) 
	{
		// Works like the serialized overload: the table is cleared first, and a repeated word
		// keeps its last position.
		searchDataIndexTable.Clear();
		
		for( var i = 0; i < _searchData.Length; i++ )
		{
			if( !searchDataIndexTable.Contains(_searchData[i].word) )
				searchDataIndexTable.Add(_searchData[i].word,i);
			else
				searchDataIndexTable[_searchData[i].word] = i;
		}
	}
	
	/// <summary>
	/// Builds only when the index is empty.
	/// </summary>
	public virtual void CreateSearchData () 
	{
		CreateSearchData(false);
	}
	
	public virtual void CreateSearchData ( bool forceCreation ) 
	{
		// Nothing is built while a serialized asset is assigned. The table is cleared together
		// with the array because AddSearchData relies on it, and stale positions would index the
		// new empty array. Titles are indexed and fully expanded before keywords are added and
		// expanded, so keyword words come after all title words and their prefixes.
		if( !serializedData )
		{
			if( searchData.Length == 0 || forceCreation )
			{
				searchData = new RenderPlayerMenuSearchDataStruct[0];
				
				searchDataIndexTable.Clear();
				DoCreateSearchData(true,false);
				FullExpandSearchData();
				DoCreateSearchData(false,true);
				FullExpandSearchData();
			}
		}
	}
	
	public virtual void DoCreateSearchData () 
	{
		DoCreateSearchData(true,true);
	}
	
	/// <summary>
	/// Title text goes through TrimWord and is split on spaces, so title words are lowercase.
	/// Keyword text is split on commas and only trimmed of quotes, spaces and line breaks, so
	/// keywords keep their case and any inner spaces.
	/// </summary>
	public virtual void DoCreateSearchData ( bool useTitles, bool useKeywords ) 
	{
		for( var i = 0; i < renderPlayerMenuDataManager.projects.Length; i++ ) 
		{
			if( useTitles )
			{
				var titleText = renderPlayerMenuDataManager.projects[i].GetTitleText(languageId,true);
				
				if( !string.IsNullOrEmpty(titleText) )
				{
					titleText = TrimWord(titleText);
					
					var title = titleText.Split(' ');
					
					for( var j = 0; j < title.Length; j++ )
					{
						// Adjacent separators leave empty pieces, which are skipped.
						if( title[j] != string.Empty )
							AddSearchData(title[j],renderPlayerMenuDataManager.projects[i]);
					}
				}
			}
			
			if( useKeywords )
			{
				var keywordText = renderPlayerMenuDataManager.projects[i].GetKeywordText(languageId,true);
				
				if( !string.IsNullOrEmpty(keywordText) )
				{
					var keywords = keywordText.Split(',');
					
					for( var j = 0; j < keywords.Length; j++ )
					{
						keywords[j] = keywords[j].Trim(new char[]{'"','”',' ', '\n', '\r'});
						
						if( keywords[j] != string.Empty )
							AddSearchData(keywords[j],renderPlayerMenuDataManager.projects[i]);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Adds the project to the word's existing entry, or appends a new entry and records its
	/// position as the last index. Every new word must pass through here so the array and the table
	/// stay in step.
	/// </summary>
	public virtual void AddSearchData ( string word, RenderPlayerMenuProjectData project ) 
	{
		if( searchDataIndexTable.Contains(word) )
		{
			var i = (int)searchDataIndexTable[word];
			searchData[i].AddProject(project);
		}
		else
		{
			var searchDataStruct = new RenderPlayerMenuSearchDataStruct(word,project);
			searchData = AddArrays(searchData,new RenderPlayerMenuSearchDataStruct[]{searchDataStruct});
			searchDataIndexTable.Add(word,searchData.Length-1);
		}
	}
	
	/// <summary>
	/// Turns brackets, dashes, commas, periods, quotes, angle brackets and the degree sign into
	/// spaces, maps superscript and subscript digits and signs to plain ones, then lowercases.
	/// Because dashes are replaced first, superscript and subscript minus signs survive as "-".
	/// Example: "H₂O (Víz)" becomes "h2o  víz ", which splits into "h2o", "víz" and empty pieces.
	/// </summary>
	public virtual string TrimWord ( string word ) 
	{
		word = word.Replace("(", " ");
		word = word.Replace(")", " ");
		
		word = word.Replace("[", " ");
		word = word.Replace("]", " ");
		
		word = word.Replace("-", " ");
		word = word.Replace("–", " ");
		
		word = word.Replace(",", " ");
		word = word.Replace(".", " ");
		
		word = word.Replace("„", " ");
		word = word.Replace("”", " ");
		
		word = word.Replace("﹤", " ");
		word = word.Replace("﹥", " ");
		
		word = word.Replace("°", " ");
		
		word = word.Replace("⁺", "+");
		word = word.Replace("⁻", "-");
		
		word = word.Replace("⁰", "0");
		word = word.Replace("¹", "1");
		word = word.Replace("²", "2");
		word = word.Replace("³", "3");
		word = word.Replace("⁴", "4");
		word = word.Replace("⁵", "5");
		word = word.Replace("⁶", "6");
		word = word.Replace("⁷", "7");
		word = word.Replace("⁸", "8");
		word = word.Replace("⁹", "9");
		
		word = word.Replace("₊", "+");
		word = word.Replace("₋", "-");
		
		word = word.Replace("₀", "0");
		word = word.Replace("₁", "1");
		word = word.Replace("₂", "2");
		word = word.Replace("₃", "3");
		word = word.Replace("₄", "4");
		word = word.Replace("₅", "5");
		word = word.Replace("₆", "6");
		word = word.Replace("₇", "7");
		word = word.Replace("₈", "8");
		word = word.Replace("₉", "9");
		
		word = word.ToLower();
		
		return word;
	}
	
	public virtual void Main () 
	{
	}
	
	/// <summary>
	/// Returns a new array on each call, so appending one item at a time copies the whole array
	/// every time.
	/// </summary>
	private static T[] AddArrays<T> ( T[] first, T[] second ) 
	{
		var result = new T[first.Length+second.Length];
		first.CopyTo(result,0);
		second.CopyTo(result,first.Length);
		return result;
	}
}
