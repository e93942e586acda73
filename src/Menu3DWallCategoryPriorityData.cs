/*
 * Groups one synthetic category's projects into buckets indexed by priority and works out how many
 * of them can appear. Buckets grow on demand as projects are added. The manager given through
 * SetManager supplies the excluded scene ids. TrimLowPriorityScenes then nulls entries so that
 * only the highest-priority projects fill the category's slot budget.
 */
using UnityEngine;

[System.Serializable]
public class Menu3DWallCategoryPriorityData {

	[HideInInspector]
	public string name;

	Menu3DCategory category;
	public RenderPlayerMenuSyntheticCategoryData syntheticCategory;
	public Menu3DWallScenePriorityData[] priorityData = new Menu3DWallScenePriorityData[0];
	public int usedElementCount;
	public int categoryElementGap = 7;

	Menu3DManager manager;

	public Menu3DWallCategoryPriorityData (RenderPlayerMenuSyntheticCategoryData _syntheticCategory, Menu3DWallScenePriorityData[] _priorityData) {
		name = _syntheticCategory.name;
		syntheticCategory = _syntheticCategory;

		priorityData = new Menu3DWallScenePriorityData [0];
		for (int i=0; i<_priorityData.Length;i++) {
			priorityData = priorityData.AddArrays (new Menu3DWallScenePriorityData[1] {_priorityData [i]});
		}
	}

	public virtual void SetManager (Menu3DManager _manager) {
		manager = _manager;
	}

	public virtual int GetSceneCount () {
		if (syntheticCategory) {
			int count = 0;
			for (int i=0; i<syntheticCategory.projects.Length;i++) {
				// Counts only projects that are not excluded and whose main category is this one.
				// With no category set, the count is zero.
				if (!IsProjectExcluded (syntheticCategory.projects [i].id) && syntheticCategory.projects [i].mainSyntheticCategory == syntheticCategory) {
					count ++;
				}
			}
			return count;
		} else {
			return 0;
		}
	}

	public virtual void AddPriorityData (RenderPlayerMenuProjectData project) {
		// Appends empty buckets whose priority equals their index until the project's priority is
		// a valid index. For example, priority 3 with two buckets adds buckets 2 and 3.
		while (priorityData.Length <= project.priority) {
			priorityData = priorityData.AddArrays (new Menu3DWallScenePriorityData[1] {new Menu3DWallScenePriorityData (priorityData.Length)});
		}
		if (project.priority < priorityData.Length) {
			priorityData [(int)project.priority].projects = priorityData [(int)project.priority].projects.AddArrays (new RenderPlayerMenuProjectData[1] {project});
		}
	}

	public virtual bool IsProjectExcluded (string id) {
		if (manager) {
			for (int i=0; i<manager.data.settings.excludedScenes.Length; i++) {
				if (manager.data.settings.excludedScenes [i] == id) {
					return true;
				}
			}
		}
		return false;
	}

	public virtual void TrimLowPriorityScenes (int remainingSceneCount) {
		// Walks from the highest-priority bucket down, so higher priorities use up the budget
		// first. Excluded projects are nulled without using budget, and once the budget reaches
		// zero every later project is nulled too.
		for (int i=priorityData.Length-1; i>=0; i--) {
			for (int j=priorityData[i].projects.Length-1; j>=0; j--) {
				bool isProjectExcluded = IsProjectExcluded(priorityData[i].projects[j].id);

				if (isProjectExcluded || remainingSceneCount <= 0){
					priorityData[i].projects[j] = null;
				}
				if (!isProjectExcluded) {
					remainingSceneCount--;
				}
			}
		}
	}
}
