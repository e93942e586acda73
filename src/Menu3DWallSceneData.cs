/*
 * Lays out the projects of one or more synthetic categories in a flat grid for a wall, stored
 * column by column with wall.rows.Length entries per column. SetWall must come first, since Create
 * reads the wall's rows directly. Create builds each category's priority buckets, picks each
 * category's column width, sizes dataRow and then fills it category by category. projectIndex is
 * shared across those CreateProjectRow calls, so each category continues where the previous one
 * stopped. Middle rows draw from high priorities and the other rows from low ones.
 */
using UnityEngine;
using Ionic.Zip;
using System.Linq;

[System.Serializable]
public class Menu3DWallSceneData {

	Menu3DWall wall;

	public RenderPlayerMenuSyntheticCategoryData[] syntheticCategories = new RenderPlayerMenuSyntheticCategoryData[0];

	public int minimumSceneCount = 24;

	public Menu3DWallCategoryPriorityData[] categoryPriorityData = new Menu3DWallCategoryPriorityData[0];

	private int categoryElementGap = 7;

	public RenderPlayerMenuData[] dataRow = new RenderPlayerMenuData[0];

	public bool create;
	public bool createWall;
	public bool emptyReferences;

	public int fullColumnCount = 28;
	public int columnCount;

	public int minimumCategoryElementCount;
	public int maximumCategoryElementCount;

	public int elementRemainderCountBase;
	public int elementRemainderCount;

	public int sceneIndex;
	public int projectIndex;

	public virtual void Create () {
		categoryPriorityData = new Menu3DWallCategoryPriorityData[0];
		CreatePriorityData (syntheticCategories);

		sceneIndex = 0;
		projectIndex = 0;

		for (int i=0; i<categoryPriorityData.Length; i++) {
			//make sure there is enough scenes, otherwise try with lower gap
			categoryPriorityData [i].categoryElementGap = categoryElementGap;
			// Starts from the default gap of 7 columns. For example, with 4 rows and 20 scenes, 28
			// slots shrink to 24 and then 20, leaving a gap of 5.
			categoryPriorityData [i].usedElementCount = categoryElementGap * wall.rows.Length;

			while (categoryPriorityData [i].usedElementCount-1 > categoryPriorityData [i].GetSceneCount ()) {
				//try with different layout
				categoryPriorityData [i].categoryElementGap--;
				categoryPriorityData [i].usedElementCount -= wall.rows.Length;
			}
		}

		if (syntheticCategories.Length > 1) {
			// With several categories the grid is exactly as wide as their gaps put together; a
			// single category keeps the preset width.
			fullColumnCount = 0;
			for (int i=0; i<categoryPriorityData.Length; i++) {
				fullColumnCount += categoryPriorityData [i].categoryElementGap;
			}
		}

		dataRow = new RenderPlayerMenuData[fullColumnCount*wall.rows.Length];

		for (int i=0; i<categoryPriorityData.Length; i++) {
			// Several categories are trimmed to their own slot budget and fill exactly that many
			// slots, while a single category fills the whole grid.
			if (syntheticCategories.Length > 1) {
				categoryPriorityData[i].TrimLowPriorityScenes (categoryPriorityData[i].usedElementCount);
				CreateProjectRow(categoryPriorityData[i], categoryPriorityData[i].usedElementCount, categoryPriorityData[i].usedElementCount);
			} else {
				CreateProjectRow(categoryPriorityData[i], categoryPriorityData[i].GetSceneCount(), fullColumnCount * wall.rows.Length);
			}
		}
	}

	public virtual void CreatePriorityData (RenderPlayerMenuSyntheticCategoryData[] categories) {
		for (int i=0; i<categories.Length; i++) {
			Menu3DWallScenePriorityData[] newPriorityData = new Menu3DWallScenePriorityData[0];

			Menu3DWallCategoryPriorityData categoryData = new Menu3DWallCategoryPriorityData(categories [i], newPriorityData);
			if (wall) {
				categoryData.SetManager(wall.GetManager());
			}



			for(int j=0; j<categories[i].projects.Length; j++) {
				bool addData = true;
				// With several categories a project is only bucketed under its main category.
				if (syntheticCategories.Length > 1 && categories[i].projects[j].mainSyntheticCategory != categories[i]) {
					addData = false;
				}
				if (addData) {
					categoryData.AddPriorityData (categories [i].projects [j]);
				}
			}

			for (int j=0;j<categoryData.priorityData.Length;j++) {
				// Labels each bucket with its priority and project count, for example "3 (5)".
				categoryData.priorityData [j].name = categoryData.priorityData [j].priority + " ("+categoryData.priorityData [j].projects.Length + ")";
			}
			categoryPriorityData = categoryPriorityData.AddArrays (new Menu3DWallCategoryPriorityData[1] {categoryData});
		}
	}

	public virtual void CreateProjectRow (Menu3DWallCategoryPriorityData categoryPriorityData, int sceneCount, int elementCount) {
		if (wall) {
			int rowCount = wall.rows.Length;
			int placedCount = 0;

			// Categories with at least minimumSceneCount scenes also get their own category entry
			// placed in the grid, spaced evenly across their columns. For example, 28 scenes, 4
			// rows and gap 7 give 7 columns, 1 entry and an offset of 3*4+1 = 13 past
			// projectIndex, which is the middle column, row 1.
			if (sceneCount >= minimumSceneCount) {
				columnCount = (int)Mathf.Ceil(sceneCount / (float)rowCount);
	
				maximumCategoryElementCount = (int)Mathf.Max (1, Mathf.Floor(columnCount / (float)categoryPriorityData.categoryElementGap));
				elementRemainderCount = maximumCategoryElementCount;	
				int indexOffset = (int)Mathf.Floor(categoryPriorityData.categoryElementGap*0.5f)*rowCount+1+projectIndex;
				int indexGap = (int)(Mathf.Floor(columnCount / (float)elementRemainderCount) * rowCount);
	
				for (int i=0; i<elementRemainderCount; i++) {
					if (indexOffset < dataRow.Length) {
						dataRow[indexOffset] = categoryPriorityData.syntheticCategory;
					}
					indexOffset += indexGap;
				}
			}

			// Rewinds each bucket's cursor so this category's projects are handed out from the
			// start.
			for (int i=0;i<categoryPriorityData.priorityData.Length;i++) {
				categoryPriorityData.priorityData[i].ResetProjectIndex();
			}
			for (int i=0; i<dataRow.Length; i++) {
				if (projectIndex < dataRow.Length) {

					// Rows 1 and 2 are the middle rows that get high-priority projects.
					int rowIndex = projectIndex%rowCount;

					//check if category wasn't placed on index
					if (dataRow[projectIndex] == null || dataRow[projectIndex] == wall.GetManager().data.settings.elementDummy) {
						if (rowIndex >= 1 && rowIndex <= 2) {
							dataRow [projectIndex] = GetHighPriorityProject (categoryPriorityData, dataRow);
						} else {
							dataRow [projectIndex] = GetLowPriorityProject (categoryPriorityData, dataRow);
						}
					} 
					// Slots holding the category entry are skipped but still counted, so
					// placedCount covers the category's whole slot range.
					projectIndex++;
					placedCount++;
					if (placedCount >= elementCount) {
						break;
					}
				}
			}
		} else {
			Debug.Log ("no wall :*(");
		}
	}

	/// <summary>
	/// Searches the manager's excluded scene ids one by one; without a wall or manager nothing
	/// counts as excluded.
	/// </summary>
	public virtual bool IsProjectExcluded (string id) {
		if (wall && wall.GetManager()) {
			for (int i=0; i<wall.GetManager().data.settings.excludedScenes.Length; i++) {
				if (wall.GetManager().data.settings.excludedScenes [i] == id) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Scans from the highest-priority bucket down. GetNextProject consumes a project even if it is
	/// excluded, and the search then moves on to the next bucket. With nothing left it returns the
	/// manager's project dummy, or null without a manager.
	/// </summary>
	public virtual RenderPlayerMenuData GetHighPriorityProject (Menu3DWallCategoryPriorityData categoryPriorityData, RenderPlayerMenuData[] dataRow) {
		//look for 1 or 2...
		RenderPlayerMenuProjectData project = null;
		for (int i=categoryPriorityData.priorityData.Length-1; i>=0; i--) {
			//look if project is excluded...

			project = categoryPriorityData.priorityData[i].GetNextProject();
			if (project && !IsProjectExcluded(project.id)) {
				return project;
			}

		}

		Debug.Log ("no high project left - " + categoryPriorityData.name);

		if (wall && wall.GetManager()) {
			return wall.GetManager ().data.settings.projectDummy;
		} else {
			return null;
		}
	}
	
	/// <summary>
	/// Works like the high-priority search but starts at the lowest-priority bucket.
	/// </summary>
	public virtual RenderPlayerMenuData GetLowPriorityProject (Menu3DWallCategoryPriorityData categoryPriorityData, RenderPlayerMenuData[] dataRow) {
		RenderPlayerMenuProjectData project = null;
		for (int i=0; i<categoryPriorityData.priorityData.Length; i++) {

			project = categoryPriorityData.priorityData[i].GetNextProject();
			if (project && !IsProjectExcluded(project.id)) {
				return project;
			}

		}
		Debug.Log ("no low project left - " + categoryPriorityData.name);

		if (wall && wall.GetManager()) {
			return wall.GetManager ().data.settings.projectDummy;
		} else {
			return null;
		}
	}

	public virtual void SetWall (Menu3DWall wall) {
		this.wall = wall;
	}
}
