/*
 * Holds the projects of one priority level plus a read cursor. GetNextProject hands them out in
 * order until ResetProjectIndex rewinds the cursor.
 */
using UnityEngine;

[System.Serializable]
public class Menu3DWallScenePriorityData {

	[HideInInspector]
	public string name;

	public int priority;
	public RenderPlayerMenuProjectData[] projects = new RenderPlayerMenuProjectData[0];

	int projectIndex;

	public Menu3DWallScenePriorityData (int priority) {
		this.priority = priority;
	}

	public virtual RenderPlayerMenuProjectData GetNextProject () {
		RenderPlayerMenuProjectData project = null;
		// Skips null slots left by trimming; the cursor ends just past the project returned.
		for (;!project && projectIndex < projects.Length; projectIndex++) {
			project = projects [projectIndex];
		}
		return project;
	}

	public virtual int GetProjectIndex () {
		return projectIndex;
	}

	public virtual void ResetProjectIndex () {
		projectIndex = 0;
	}

	public virtual void IncrementProjectIndex () {
		projectIndex ++;
	}
}
