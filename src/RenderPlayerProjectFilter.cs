/*
 * Draws an IMGUI bar for ordering and text-filtering the project menu, and applies the result to
 * RenderPlayer.renderPlayer.menuList. ProjectFilterGUI runs on each GUI pass at menu level 2. Its
 * buttons cycle the sort order and the match mode, storing both in PlayerPrefs. Its text field
 * edits projectFilter. UpdateFilter then recomputes the per-item isFiltered flags and the
 * next-character suggestion buttons, but only when the filter text has changed since the last
 * pass, unless a forced update is requested. Sorting always starts from a fresh clone of
 * menuListOrig, so the flags must be recomputed after each sort.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


[System.Serializable]
public class RenderPlayerProjectFilter : MonoBehaviour {
	[System.Serializable]
	enum ProjectOrderState {
		ASC = 0,
		DSC = 1,
		NewLast = 2
	};
	const string PROJECT_ORDER_STATE = "RENDERPLAYER_PROJECT_ORDER_STATE";
	int projectOrderStateCount = Enum.GetValues(typeof(ProjectOrderState)).Length;
	string[] projectOrderStateMessages = new string[] {"Rendezés:\nABC", "Rendezés:\nCBA", "Rendezés:\nIdőrendi"};
	ProjectOrderState projectOrderState = ProjectOrderState.NewLast;

	
	[System.Serializable]
	enum ProjectFilterMatchMode {
		StartWith = 0,
		Contains = 1
	};
	const string PROJECT_ORDER_FILTER_STARTWITH = "RENDERPLAYER_PROJECT_ORDER_FILTER_STARTWITH";
	int projectFilterMatchModeCount = Enum.GetValues(typeof(ProjectFilterMatchMode)).Length;
	string[] projectFilterMatchModeMessages = new string[] {"Szűrés:\nkezdődik vele:", "Szűrés:\ntartalmazza:"};
	ProjectFilterMatchMode projectFilterMatchMode = ProjectFilterMatchMode.StartWith;
	string projectFilter = string.Empty;
	/// <summary>
	/// Filter text as of the last recompute. Comparing it with projectFilter is how UpdateFilter
	/// detects edits.
	/// </summary>
	string projectFilterLast = string.Empty;
	/// <summary>
	/// Suggested next characters, filled only in StartWith mode. In Contains mode it stays empty,
	/// so no letter buttons are drawn.
	/// </summary>
	string[] projectFilterChars = new string[0];
	
	
	
	
	public virtual void Awake () {
		RenderPlayer.projectFilter = this;
	}
	
	public virtual void Start () {
		LoadProjectOrderAndFilterState();
	}
	
	public virtual void ProjectFilterGUI (float leftW, float rowH) {
		if (RenderPlayer.renderPlayer.GetMenuLevel() == 2) {
			float btnW = leftW * 0.4f;
			
			float letterW = leftW*0.1f;
			float letterH = leftW*0.13f;
			float letterSpace = leftW*0.03f;
			float charPaddingX = -1;
			
			int i;
			
			if (GUI.Button(new Rect(0, rowH, btnW, rowH), projectOrderStateMessages[(int) projectOrderState])) {
				NextProjectOrderState();
				SortProjectList();
				
				StoreProjectOrderAndFilterState();
				
				// Passes false so the flags are recomputed on the newly sorted array, even though
				// the text is unchanged.
				UpdateFilter(false);
			}
			
			if (GUI.Button(new Rect(btnW, rowH, btnW, rowH), projectFilterMatchModeMessages[(int) projectFilterMatchMode])) {
				NextProjectFilterMatchMode();
				StoreProjectOrderAndFilterState();
				UpdateFilter(false);
			}
			
			projectFilter = GUI.TextField(new Rect(btnW*2, rowH, btnW, rowH), projectFilter);
			
			if (projectFilter.Length > 0) {
				if (GUI.Button(new Rect(btnW*3+letterSpace, 00, letterW, rowH), "<")) projectFilter = projectFilter.Substring(0, projectFilter.Length-1);
			}
			
			if (projectFilter.Length > 0) {
				if (GUI.Button(new Rect(btnW*3+letterH+letterSpace, 00, letterW, rowH), "X")) projectFilter = string.Empty;
			}
			
			
			if (projectFilterChars.Length > 0) {
				
				for (i = 0; i < projectFilterChars.Length; i++) {
					// When a letter button would reach the screen's right edge, charPaddingX
					// records the first index that overflows. For example, if index 5 overflows,
					// buttons 5, 6 and so on are drawn on the second row starting from the first
					// slot.
					if (btnW*3+letterH*2+letterH*i +letterSpace +letterW >= Screen.width) {
						if (charPaddingX == -1){
							charPaddingX = i;
						}

						if (GUI.Button(new Rect(btnW*3+letterH*2 + letterH*(i-charPaddingX) + letterSpace, 00+rowH, letterW, rowH), projectFilterChars[i])) projectFilter += projectFilterChars[i];
					
						continue;
					}
					
					if (GUI.Button(new Rect(btnW*3+letterH*2 + letterH*i + letterSpace, 00, letterW, rowH), projectFilterChars[i])) projectFilter += projectFilterChars[i];
				}
			}
			
			// Runs on every pass, but does work only if the text field, backspace, clear or a
			// letter button changed projectFilter.
			UpdateFilter(true);
		}
	}
	
	public virtual void UpdateFilter (bool onlyFilterChange) {
		if ((RenderPlayer.renderPlayer.GetMenuLevel() == 2 && !onlyFilterChange) || projectFilterLast != projectFilter){
			projectFilterLast = projectFilter;
			GetFilterChars();
			SetFilterEnabledProjects();
			// Any non-empty filter scrolls the project list back to the top, so matching items are
			// not left out of view.
			if (projectFilter != string.Empty) RenderPlayer.renderPlayer.SetProjectScrolPosition(Vector2.zero);
		}
	}
	
	/// <summary>
	/// Sets the text only. The next UpdateFilter call sees that it differs from projectFilterLast
	/// and applies it.
	/// </summary>
	public virtual void SetProjectFilter (string filter) {
		projectFilter = filter;
	}
	
	void NextProjectOrderState () {
		projectOrderState = (ProjectOrderState) ((int) projectOrderState+1);
		// Cycles ASC, DSC, NewLast and wraps back to ASC using the enum's value count.
		if ((int) projectOrderState >= projectOrderStateCount) projectOrderState = ProjectOrderState.ASC;
	}
	
	void NextProjectFilterMatchMode () {
		projectFilterMatchMode = (ProjectFilterMatchMode) ((int) projectFilterMatchMode+1);
		if ((int) projectFilterMatchMode >= projectFilterMatchModeCount) projectFilterMatchMode = ProjectFilterMatchMode.StartWith;
	}
	
	void StoreProjectOrderAndFilterState() {
		PlayerPrefs.SetInt(PROJECT_ORDER_STATE, (int) projectOrderState);
		PlayerPrefs.SetInt(PROJECT_ORDER_FILTER_STARTWITH, (int) projectFilterMatchMode);
	}
	
	void LoadProjectOrderAndFilterState() {
		// Both keys must exist; otherwise the defaults NewLast and StartWith are kept.
		if (PlayerPrefs.HasKey(PROJECT_ORDER_STATE) && PlayerPrefs.HasKey(PROJECT_ORDER_FILTER_STARTWITH)) {
			projectOrderState = (ProjectOrderState) PlayerPrefs.GetInt(PROJECT_ORDER_STATE);
			projectFilterMatchMode = (ProjectFilterMatchMode) PlayerPrefs.GetInt(PROJECT_ORDER_FILTER_STARTWITH);
		}
	}
	
	void SetFilterEnabledProjects () {
		for (int i = 0; i < RenderPlayer.renderPlayer.menuList.Length; i++) {
			// isFiltered true means the item does not match and is hidden. The matching is
			// case-sensitive, and an empty filter shows everything.
			if (projectFilter == string.Empty) {
				RenderPlayer.renderPlayer.menuList[i].isFiltered = false;
			}
			else if (projectFilterMatchMode == ProjectFilterMatchMode.StartWith) {
				RenderPlayer.renderPlayer.menuList[i].isFiltered = !RenderPlayer.renderPlayer.menuList[i].menuText.StartsWith(projectFilter);
			}
			else {
				RenderPlayer.renderPlayer.menuList[i].isFiltered = !RenderPlayer.renderPlayer.menuList[i].menuText.Contains(projectFilter);
			}
		}
	}
	
	void GetFilterChars () {
		projectFilterChars = new string[0];
		if (projectFilterMatchMode == ProjectFilterMatchMode.StartWith) {
			for (int i = 0; i < RenderPlayer.renderPlayer.menuList.Length; i++) {
				// Collects the character just after the typed prefix. For example, with filter
				// "Ka" and items "Kapu", "Kar" and "Kalap", it collects "p", "r" and "l", which
				// are sorted to "l", "p", "r". An item equal to the filter adds nothing because of
				// the length check.
				if (projectFilter != string.Empty && RenderPlayer.renderPlayer.menuList[i].menuText != string.Empty && RenderPlayer.renderPlayer.menuList[i].menuText.StartsWith(projectFilter) && RenderPlayer.renderPlayer.menuList[i].menuText.Length > projectFilter.Length){
					if (!IsStringInArray(projectFilterChars, RenderPlayer.renderPlayer.menuList[i].menuText[projectFilter.Length].ToString())) projectFilterChars = AddArrays(projectFilterChars, new string[] {RenderPlayer.renderPlayer.menuList[i].menuText[projectFilter.Length].ToString()});
				}
				else if (projectFilter == string.Empty && RenderPlayer.renderPlayer.menuList[i].menuText != string.Empty){
					if (!IsStringInArray(projectFilterChars, RenderPlayer.renderPlayer.menuList[i].menuText[0].ToString())) projectFilterChars = AddArrays(projectFilterChars, new string[] {RenderPlayer.renderPlayer.menuList[i].menuText[0].ToString()});
				}
			}
			
			if (projectFilterChars.Length > 1) Array.Sort(projectFilterChars);
		}
	}
	
	bool IsStringInArray (string[] array, string str) {
		for (int i = 0; i < array.Length; i++) {
			if (array[i] == str) return true;
		}
		
		return false;
	}
	
	public virtual void SortProjectList () {
		// Always restarts from menuListOrig, so NewLast, which matches no case, simply keeps the
		// original order. Array.Sort relies on the items' own comparison.
		RenderPlayer.renderPlayer.menuList = RenderPlayer.renderPlayer.menuListOrig.Clone() as LoaderMenuItem[];
		
		switch (projectOrderState) {
	        case ProjectOrderState.ASC:
			Array.Sort(RenderPlayer.renderPlayer.menuList);
	        	break;
	        case ProjectOrderState.DSC:
			Array.Sort(RenderPlayer.renderPlayer.menuList);
			Array.Reverse(RenderPlayer.renderPlayer.menuList);
			break;
		}
	}
	
	static T[] AddArrays<T> (T[] first, T[] second) {
		T[] result = new T[first.Length + second.Length];
		first.CopyTo(result, 0);
		second.CopyTo(result, first.Length);
		return result;
	}
}
