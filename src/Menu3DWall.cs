using UnityEngine;
using System;

/// <summary>
/// The 3D menu wall: its rows, and the layout (sceneData) built for them when sceneData.create is
/// ticked. On sceneData.createWall the tiles are made from the layout: a project tile (projectTile) for a
/// project, a category tile (categoryTile) for a synthetic category, each in the row and column of its slot,
/// the wall's columns (sceneData.fullColumnCount) centred on it; sceneData.emptyReferences removes them. The manager is the nearest
/// Menu3DManager up the hierarchy unless one is set. The flags are the editor's, so it runs in the editor too.
/// </summary>
[Serializable]
[ExecuteInEditMode]
public class Menu3DWall : MonoBehaviour {
	public GameObject[] rows = new GameObject[0];
	public Menu3DWallSceneData sceneData = new Menu3DWallSceneData();
	public Menu3DManager manager;
	public GameObject projectTile;
	public GameObject categoryTile;
	public float columnWidth = 2;

	public virtual void Update() {
		if (sceneData.create) {
			sceneData.create = false;
			sceneData.SetWall(this);
			sceneData.Create();
		}
		if (sceneData.createWall) {
			sceneData.createWall = false;
			CreateWall();
		}
		if (sceneData.emptyReferences) {
			sceneData.emptyReferences = false;
			EmptyReferences();
		}
	}

	public virtual void CreateWall() {
		EmptyReferences();
		for (int i = 0; i < sceneData.dataRow.Length; i++) {
			Menu3DTile tile = null;
			if (sceneData.dataRow[i] is RenderPlayerMenuProjectData) {
				Menu3DProject projectTileInstance = ((GameObject)Instantiate(projectTile)).GetComponent<Menu3DProject>();
				projectTileInstance.project = (RenderPlayerMenuProjectData)sceneData.dataRow[i];
				tile = projectTileInstance;
			} else if (sceneData.dataRow[i] is RenderPlayerMenuSyntheticCategoryData) {
				Menu3DCategory categoryTileInstance = ((GameObject)Instantiate(categoryTile)).GetComponent<Menu3DCategory>();
				categoryTileInstance.category = (RenderPlayerMenuSyntheticCategoryData)sceneData.dataRow[i];
				tile = categoryTileInstance;
			}
			if (tile) {
				tile.wall = this;
				tile.gameObject.name = sceneData.dataRow[i].name;
				tile.transform.parent = rows[i % rows.Length].transform;
				tile.transform.localPosition = new Vector3((i / rows.Length - (sceneData.fullColumnCount - 1) * 0.5f) * columnWidth, 0, 0);
			}
		}
	}

	public virtual void EmptyReferences() {
		for (int i = 0; i < rows.Length; i++) {
			foreach (Transform tile in rows[i].transform) {
				Destroy(tile.gameObject);
			}
		}
	}

	public virtual Menu3DManager GetManager() {
		Transform parent = transform;
		while (!manager && parent) {
			manager = parent.GetComponent<Menu3DManager>();
			parent = parent.parent;
		}
		return manager;
	}
}
