/*
 * Filters the menu's projects by a keyword, using per-language search data held on child objects.
 * Awake finds the RenderPlayerMenuDataManager up the parent chain, and Start creates a
 * RenderPlayerMenuSearchData child for each source language that lacks one. Search resolves the
 * matching project ids through the data manager, sets every project's filterState, and in play
 * mode broadcasts OnVisibilityUpdate down the manager's hierarchy. OnVisibilityUpdate here
 * forwards that refresh to a synthetic category object queued earlier by
 * UpdateSyntheticCategoryVisibility.
 */
using UnityEngine;
using UnityScript.Lang;

[System.SerializableAttribute]
public class RenderPlayerMenuSearchDataStruct
{
	public string word;
	
	public RenderPlayerMenuProjectData[] projects;// = new RenderPlayerMenuProjectData[0];
	
	/// <summary>
	/// The new entry starts with the given project as its only member.
	/// </summary>
	public RenderPlayerMenuSearchDataStruct(string _word, RenderPlayerMenuProjectData _project)
	{
		projects = new RenderPlayerMenuProjectData[0];
		word = _word;
		AddProject(_project);
	}
	
	private static T[] AddToArray<T>(T[] array, T item)
	{
		T[] result = new T[array.Length + 1];
		System.Array.Copy(array, result, array.Length);
		result[array.Length] = item;
		return result;
	}
	
	/// <summary>
	/// Appends the project unless an equal reference is already present, which keeps the list free
	/// of duplicates and in insertion order.
	/// </summary>
	public virtual void AddProject(RenderPlayerMenuProjectData _project)
	{
		int i = 0;
		bool alreadyAdded = false;
		for (i = 0; i < projects.Length; i++)
		{
			if (projects[i] == _project)
			{
				alreadyAdded = true;
				break;
			}
		}
		
		if (!alreadyAdded)
		{
			projects = AddToArray(projects, _project);
		}
	}
}

[System.SerializableAttribute]
[ExecuteInEditMode]
public class RenderPlayerMenuSearch : MonoBehaviour
{
	public string languageId;// = "hu";
	
	public string keyword;
	
	public bool search;
	
	public int minimumKeywordLength;// = 2;
	
	public int maximumExpandedProjectCount;// = 12;
	
	public RenderPlayerMenuProjectData[] excludedProjects;// = new RenderPlayerMenuProjectData[0];
	
	public RenderPlayerMenuProjectData[] searchResults;// = new RenderPlayerMenuProjectData[0];
	
	public RenderPlayerMenuSearchData[] languageData;// = new RenderPlayerMenuSearchData[0];
	
	public RenderPlayerMenuSearchData serializeSearchData;
	
	/// <summary>
	/// Keyword used by the last play-mode search; Update compares the current keyword against it to
	/// detect edits.
	/// </summary>
	protected string lastKeyword;
	
	protected RenderPlayerMenuDataManager renderPlayerMenuDataManager;
	
	protected RenderPlayerMenuSearchData currentSearchData;
	
	/// <summary>
	/// Stays set after use, so every later visibility update reaches the same object until another
	/// is queued.
	/// </summary>
	protected GameObject queuedSyntheticCategory;
	
	public RenderPlayerMenuSearch()
	{
		this.languageId = "hu";
		this.minimumKeywordLength = 2;
		this.maximumExpandedProjectCount = 12;
		this.excludedProjects = new RenderPlayerMenuProjectData[0];
		this.searchResults = new RenderPlayerMenuProjectData[0];
		this.languageData = new RenderPlayerMenuSearchData[0];
	}
	
	private static T[] AddToArray<T>(T[] array, T item)
	{
		T[] result = new T[array.Length + 1];
		System.Array.Copy(array, result, array.Length);
		result[array.Length] = item;
		return result;
	}
	
	public virtual void Awake()
	{
		// Seeding lastKeyword keeps the starting keyword from firing a search on the first frame.
		if (Application.isPlaying)
		{
			lastKeyword = keyword;
		}
		
		if (!renderPlayerMenuDataManager)
		{
			Transform transform = this.transform;
			// Checks this object first and then each ancestor, stopping at the first one that
			// carries the manager.
			while (transform && !renderPlayerMenuDataManager)
			{
				renderPlayerMenuDataManager = (RenderPlayerMenuDataManager)transform.gameObject.GetComponent(typeof(RenderPlayerMenuDataManager));
				transform = transform.parent;
			}
		}
	}
	
	public virtual void Start()
	{
		UpdateLanguageData();
	}
	
	public virtual void Update()
	{
		if (Application.isPlaying)
		{
			if (lastKeyword != keyword)
			{
				Search(keyword);
				lastKeyword = keyword;
			}
		}
		if (search)
		{
			Search();
			search = false;
		}
		
		// Assigning a search data object here makes the manager serialize it once; the field is
		// then cleared.
		if (serializeSearchData)
		{
			renderPlayerMenuDataManager.DoSerializeObject(serializeSearchData);
			serializeSearchData = null;
		}
	}
	
	public virtual void Search()
	{
		Search(keyword);
	}
	
	public virtual void Search(string keyword)
	{
		int i;
		searchResults = new RenderPlayerMenuProjectData[0];
		
		currentSearchData = this.GetSearchData(languageId);
		
		if (currentSearchData)
		{
			keyword = keyword.ToLower();
			currentSearchData.CreateSearchData(false);
			
			string[] foundProjectIds = currentSearchData.FindProjectId(keyword);
			if (foundProjectIds.Length > 0)
			{
				for (i = 0; i < foundProjectIds.Length; i++)
				{
					RenderPlayerMenuProjectData foundProjectData = renderPlayerMenuDataManager.GetProject(foundProjectIds[i]);
					// Ids that are null or empty, or that point to an excluded project, are
					// skipped.
					if (foundProjectIds[i] != null && foundProjectIds[i] != string.Empty && !IsProjectDataInArray(foundProjectData, excludedProjects))
					{
						searchResults = AddToArray(searchResults, foundProjectData);
					}
				}
			}
		}
		
		// No results means no filtering, so every project gets None; otherwise matches become
		// Permitted and the rest Denied. For example, results {p2} over p1, p2 and p3 give Denied,
		// Permitted and Denied.
		RenderPlayerMenuProjectDataFilterState state = RenderPlayerMenuProjectDataFilterState.Denied;
		if (searchResults.Length == 0)
		{
			state = RenderPlayerMenuProjectDataFilterState.None;
		}
		
		for (i = 0; i < renderPlayerMenuDataManager.projects.Length; i++)
		{
			if (IsProjectDataInArray(renderPlayerMenuDataManager.projects[i], searchResults))
			{
				renderPlayerMenuDataManager.projects[i].filterState = RenderPlayerMenuProjectDataFilterState.Permitted;
			}
			else
			{
				renderPlayerMenuDataManager.projects[i].filterState = state;
			}
		}
		
		if (Application.isPlaying)
		{
			// The broadcast reaches the manager's object and its children; receivers are optional.
			renderPlayerMenuDataManager.gameObject.BroadcastMessage("OnVisibilityUpdate", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void UpdateSyntheticCategoryVisibility(GameObject syntheticCategory)
	{
		queuedSyntheticCategory = syntheticCategory;
	}
	
	public virtual void OnVisibilityUpdate()
	{
		SyntheticCategoryVisibilityUpdate();
	}
	
	public virtual void SyntheticCategoryVisibilityUpdate()
	{
		if (queuedSyntheticCategory)
		{
			queuedSyntheticCategory.SendMessage("UpdateProjectVisibility", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual bool IsProjectDataInArray(RenderPlayerMenuProjectData projectData, RenderPlayerMenuProjectData[] array)
	{
		int i = 0;
		for (i = 0; i < array.Length; i++)
		{
			if (projectData == array[i])
			{
				return true;
			}
		}
		
		return false;
	}

	public virtual void UpdateLanguageData()
	{
		if (renderPlayerMenuDataManager)
		{
			int i = 0;
			for (i = 0; i < renderPlayerMenuDataManager.source.languages.Length; i++)
			{
				if (!GetSearchData(renderPlayerMenuDataManager.source.languages[i]))
				{
					CreateLanguageData(renderPlayerMenuDataManager.source.languages[i]);
				}
			}
		}
	}
	
	public virtual void CreateLanguageData(string _languageId)
	{
		GameObject objLanguageData = new GameObject("searchData_" + _languageId);
		objLanguageData.transform.parent = this.transform;
		RenderPlayerMenuSearchData searchData = (RenderPlayerMenuSearchData)objLanguageData.AddComponent(typeof(RenderPlayerMenuSearchData));
		searchData.languageId = _languageId;
		languageData = AddToArray(languageData, searchData);
	}
	
	/// <summary>
	/// Returns the cached current data when its language matches; otherwise returns the first child
	/// entry with that language id, or null.
	/// </summary>
	public virtual RenderPlayerMenuSearchData GetSearchData(string languageId)
	{
		if (currentSearchData && currentSearchData.languageId == languageId)
		{
			return currentSearchData;
		}
		
		int i;
		for (i = 0; i < languageData.Length; i++)
		{
			if (languageData[i].languageId == languageId)
			{
				return languageData[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Recursive edit distance. An empty string gives the other string's length; otherwise the
	/// result is the minimum of dropping s's first character, dropping t's first character (with
	/// the arguments swapped, which the distance's symmetry allows), or dropping both at cost 0 or
	/// 1. For "a" and "b" this gives min(2, 2, 1) = 1. Subresults are not cached, so the number of
	/// calls grows exponentially with the string lengths.
	/// </summary>
	public virtual int LevenshteinDistance(string s, string t)
	{
		return (s.Length) != 0 ? (t.Length) != 0 ? Mathf.Min(new int[]{this.LevenshteinDistance(s.Substring(1), t) + 1, this.LevenshteinDistance(t.Substring(1), s) + 1, this.LevenshteinDistance(s.Substring(1), t.Substring(1)) + (s[0] == t[0] ? 0 : 1)}) : s.Length : t.Length;
	}
	
	public virtual void OnReady()
	{
		languageId = kGlobals.languageId;
	}
	
	/// <summary>
	/// Only the first parameter is used. The keyword check in Update does not notice a language
	/// change, so results stay as they are until the next search.
	/// </summary>
	public virtual void OnLanguageChanged(object[] @params)
	{
		string langId = (string)@params[0];
		string oldLangId = (string)@params[1];
		languageId = langId;
	}
	
	public virtual void Main()
	{
	}
}
