using UnityEngine;
using System;

/// <summary>
/// The 3D menu wall: its rows, and the layout (sceneData) built for them when sceneData.create is
/// ticked. The manager is the nearest Menu3DManager up the hierarchy unless one is set.
/// </summary>
[Serializable]
public class Menu3DWall : MonoBehaviour {
	public GameObject[] rows = new GameObject[0];
	public Menu3DWallSceneData sceneData = new Menu3DWallSceneData();
	public Menu3DManager manager;

	public virtual void Update() {
		if (sceneData.create) {
			sceneData.create = false;
			sceneData.SetWall(this);
			sceneData.Create();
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
