using UnityEngine;
using System;


/// <summary>
/// The loading phase of a scene: kService shows the loader camera (the camera manager's camera
/// named kConstants.LOADER_CAMERA_OBJECT) with the loading screen made from loaderPrefab, and
/// leaves it when the start-up is done.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Objects/Loader")]
public class kLoader : kAsset {

	public GameObject loaderPrefab;

	private GameObject loaderObject;
	private bool created;

	public kLoader () {
	}

	/// <summary>
	/// Starts the loading phase; the loading screen is made once.
	/// </summary>
	public virtual void Create() {
		created = true;
		if (!loaderObject && loaderPrefab) {
			loaderObject = (GameObject)Instantiate(loaderPrefab);
			loaderObject.name = kConstants.LOADER_OBJECT;
		}
	}

	/// <summary>
	/// Ends the loading phase and removes the loading screen; the loader camera stays.
	/// </summary>
	public virtual void DestroyObjects() {
		if (loaderObject) Destroy(loaderObject);
		loaderObject = null;
		created = false;
	}

	public virtual bool Exists() {
		return created;
	}

	public virtual GameObject GetObject() {
		return loaderObject;
	}

	public virtual kCameraControl GetCamera() {
		foreach (kCameraControl camera in k.cameraManager.cameras) {
			if (camera && camera.name == kConstants.LOADER_CAMERA_OBJECT) return camera;
		}
		return null;
	}

	/// <summary>
	/// -1 when the scene has no loader camera.
	/// </summary>
	public virtual int GetCameraIndex() {
		kCameraControl camera = GetCamera();
		return camera ? k.cameraManager.GetCameraIndex(camera) : -1;
	}

	public override void Main() {
	}
}
