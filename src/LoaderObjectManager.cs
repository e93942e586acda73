/*
 * Loads a loading-screen prefab and drives the camera and audio transition into it. Create picks
 * the prefab by type, falls back to a constant path, instantiates it and passes the category and
 * project ids to it through a SetupLogo message. DoFadeOut places the fade-out camera to match the
 * current view and starts a camera transition. It also arms a countdown that Update uses a few
 * frames later to hand the transition over to an invisible dummy camera. The camera-change
 * callbacks and UpdateMasterVolume share the masterVolume fields to fade the listener volume to
 * zero when entering the loader camera and back when leaving it.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class LoaderObjectManager : MonoBehaviour
{
	// Define serialized variables

	public string mainCategoryId;
	public string subCategoryId;
	public string projectId;
	public LoaderObjectType type;
	/// <summary>
	/// Acts as an inspector switch: setting it makes the next Update call Create, also in edit
	/// mode.
	/// </summary>
	public bool create;
	
	public LoaderObject loaderObject;
	public GameObject loaderGameObject;
	public kCameraControl fadeOutCamera;	
	public GameObject renderPlayerLauncher;

	public float fieldOfViewScale = 1.25f;
	public float transitionSpeed = 20;

	// Define regular variables

	private object loaderObj;
	private string resourcePath;
	/// <summary>
	/// A value of -1 means no dummy swap is pending; DoFadeOut sets it to 3.
	/// </summary>
	private int fadeOutDummySetCountdown = -1;
	
	/// <summary>
	/// Volume saved on entering the loader camera and restored when leaving it.
	/// </summary>
	private float masterVolume = 1.0f;
	private float masterVolumeFrom;
	private float masterVolumeTo;
	private bool masterVolumeInterpolation;
	
	public void Awake()
	{
		// The launcher is only looked up in play mode, so edit-mode instances keep the value from
		// the inspector.
		if (Application.isPlaying) renderPlayerLauncher = GameObject.Find("RENDERPLAYER_MANAGER");
	} // Awake
	
	public void Start()
	{
		if (Application.isPlaying) {}
	} // Start
	
	public void Update()
	{
		if (Application.isPlaying) 
		{
			UpdateFadeOutDummy();
			UpdateMasterVolume();
		}

		if (create)
		{
			// The flag is cleared before Create runs, so one switch causes exactly one call.
			create = false;
			Create();
		}
	} // Update

	public void SetType(string typeString)
	{
		// Any other string leaves type unchanged.
		switch(typeString)
		{
			case "Flat":
				type = LoaderObjectType.Flat;
				break;

			case "Default":
				type = LoaderObjectType.Default;
				break;
		}
	} // SetType

	public void DoFadeOut(string _projectId)
	{
		this.projectId = _projectId;

		fadeOutCamera = k.loader.GetCamera();

		kCameraControl currentCamera = k.cameraManager.GetCurrentCamera();
		kCameraControl targetCamera = fadeOutCamera;
		TransitionFadeSettings timings = new TransitionFadeSettings();
		
		k.control.SetFullScreen(true);
		k.pageManager.HidePage();
		
		// The screen is cleared of the page, active windows and watermark before the transition
		// starts.
		foreach (kCustomWindow window in k.windowManager.GetActiveWindows()) window.Hide();
		k.watermark.alpha = 0;
		
		FadingStruct fadingStruct = null;
		FlyingStruct flyingStruct = null;
		
		// Orthographic cameras only get a fading switch and no flying motion.
		if (currentCamera.camera.orthographic)
		{
			fadingStruct = k.cameraManager.CreateFadingStruct(currentCamera, targetCamera, FadingMethod.CameraView, currentCamera.fadingSpeed, null);
			k.cameraManager.CreateTransitionStruct(currentCamera, targetCamera, TransitionType.Switch, fadingStruct, null, null, timings, null);
		}
		else
		{
			float fadeOutCameraDistance = Vector3.Distance(fadeOutCamera.transform.position, loaderObject.@object.transform.position);
			float fadeOutCameraFovWidthAtDistance = 2.0f * Mathf.Tan(fadeOutCamera.camera.fieldOfView * 0.5f * Mathf.PI / 180.0f) * fadeOutCameraDistance; 						
			// With the default scale of 1.25, a 60 degree current view gives the fade-out camera
			// 75 degrees.
			fadeOutCamera.camera.fieldOfView = currentCamera.camera.fieldOfView * fieldOfViewScale;
			
			float targetCameraDistanceToMatchWidth;

			// A camera without a target gets a new empty target object placed straight ahead, so
			// the width calculation below has a point to measure to.
			if (!currentCamera.target)
			{
				GameObject newTargetObj = new GameObject("newTargetObj");
				currentCamera.target = newTargetObj.transform;

				float zoomDistance = 1.0f;
				kCameraFirstPerson firstPersonCamera = (kCameraFirstPerson)(currentCamera.gameObject.GetComponent(typeof(kCameraFirstPerson)));

				// A first-person camera uses twice its controller height as the distance.
				if (firstPersonCamera && firstPersonCamera.controller) zoomDistance = (firstPersonCamera.controller.height)*2.0f;
				else if (k.cameraManager)
				{
					float cumulatedDistance = 0;
					int countableTargets = 0;
					
					for (int index=0; index<k.cameraManager.cameras.Length; index++)
					{
						if (k.cameraManager.cameras[index].target)
						{
							cumulatedDistance += Vector3.Distance(k.cameraManager.cameras[index].target.position, k.cameraManager.cameras[index].transform.position);
							countableTargets++;
						}
					}
					
					// Otherwise the average target distance of the targeted cameras is scaled by
					// 0.001; distances of 10 and 30 give 20, then 0.02.
					if (countableTargets > 0) zoomDistance = (cumulatedDistance / countableTargets) * 0.001f;
				}
					
				currentCamera.target.position = currentCamera.transform.position + currentCamera.transform.forward * zoomDistance;
			}
			
			float targetCameraDistance = Vector3.Distance(currentCamera.transform.position, currentCamera.target.position);
			float targetCameraFovWidthAtDistans = 2.0f * Mathf.Tan(currentCamera.camera.fieldOfView * 0.5f * Mathf.PI / 180.0f) * targetCameraDistance; 
			// Visible width at a distance is 2·tan(fov/2)·distance. Example: a 60 degree camera 10
			// units from its target sees about 11.55 units. At 75 degrees the fade-out camera must
			// stand 11.55 / (2·tan 37.5°) ≈ 7.52 units back to frame the same width.
			targetCameraDistanceToMatchWidth = targetCameraFovWidthAtDistans / (2.0f * Mathf.Tan(fadeOutCamera.camera.fieldOfView * 0.5f * Mathf.PI / 180.0f));
			
			// Placing the camera behind the target along the current view direction, with the same
			// rotation, makes the start of the transition look unchanged.
			fadeOutCamera.transform.position = currentCamera.target.position - currentCamera.transform.forward * targetCameraDistanceToMatchWidth;
			fadeOutCamera.transform.rotation = currentCamera.transform.rotation;

			fadeOutCamera.UpdateCameraOriginals();

			fadingStruct = k.cameraManager.CreateFadingStruct(currentCamera, targetCamera, FadingMethod.CameraView, currentCamera.fadingSpeed, null);
			flyingStruct = k.cameraManager.CreateFlyingStruct(currentCamera, targetCamera, currentCamera.flyingSpeed, currentCamera.flyingInterpolation, currentCamera.flyingMethod, true);

			// Both structs use transitionSpeed in place of the speeds taken from the current
			// camera.
			flyingStruct.speed = transitionSpeed;
			fadingStruct.speed = transitionSpeed;

			k.cameraManager.CreateTransitionStruct(currentCamera, targetCamera, TransitionType.FadingMatch, fadingStruct, flyingStruct, null, timings, null);
		}

		// Update decrements this once per frame: 3, 2, 1, then at 0 the dummy swap is tried. If it
		// fails, it is tried once more at -1 and then no more.
		fadeOutDummySetCountdown = 3;

		// The loader object is moved under the launcher in the hierarchy.
		if (renderPlayerLauncher && loaderObject) loaderObject.transform.parent = renderPlayerLauncher.transform;
	} // DoFadeOut

	public void OnBeforeCameraChange(object[] @params)
	{
		masterVolumeInterpolation = false;

		if (k.audioListener)
		{
			// The params array holds the current camera at index 0 and the next camera at index 1;
			// the casts throw if the layout differs.
			kCameraControl currentCamera = (kCameraControl)@params[0];
			kCameraControl nextCamera = (kCameraControl)@params[1];
			CameraChangeMethod cameraChangeMethod = (CameraChangeMethod)@params[2];
			FlyingStruct flyingStruct = (FlyingStruct)@params[3];
			FadingStruct fadingStruct = (FadingStruct)@params[4];

			// Leaving the loader camera fades from the live volume back to the saved one.
			if (currentCamera.name == kConstants.LOADER_CAMERA_OBJECT)
			{
				masterVolumeFrom = k.audioListener.GetMasterVolume();
				masterVolumeTo = masterVolume;
				masterVolumeInterpolation = true;
			}

			// Entering the loader camera saves the live volume and fades to zero. If both cameras
			// match, this branch runs last and wins.
			if (nextCamera.name == kConstants.LOADER_CAMERA_OBJECT)
			{
				masterVolume = k.audioListener.GetMasterVolume();
				masterVolumeFrom = k.audioListener.GetMasterVolume();
				masterVolumeTo = 0;
				masterVolumeInterpolation = true;
			}
		}
		else Debug.Log("!k.audioListener");
	} // OnBeforeCameraChange

	public void OnCameraChanged(object[] @params)
	{
		if (k.audioListener)
		{
			kCameraControl currentCamera = (kCameraControl)@params[0];
			kCameraControl nextCamera = (kCameraControl)@params[1];
			CameraChangeMethod cameraChangeMethod = (CameraChangeMethod)@params[2];
			FlyingStruct flyingStruct = (FlyingStruct)@params[3];
			FadingStruct fadingStruct = (FadingStruct)@params[4];

			// Once the change is done, the target volume is set exactly and interpolation stops,
			// so UpdateMasterVolume no longer changes it.
			if (masterVolumeInterpolation)
			{
				k.audioListener.SetMasterVolume(masterVolumeTo);
				masterVolumeInterpolation = false;
			}
		}
	} // OnCameraChanged

	public void UpdateMasterVolume()
	{
		if (masterVolumeInterpolation && k.cameraManager)
		{
			TransitionStruct transitionStructure = k.cameraManager.GetCurrentTransition();
			// Each frame the volume follows the transition's smoothTime; 0.5 between 1.0 and 0
			// gives 0.5.
			if (transitionStructure != null) k.audioListener.SetMasterVolume(Mathf.Lerp(masterVolumeFrom, masterVolumeTo, transitionStructure.smoothTime));
		}		
	} // UpdateMasterVolume
	
	public void UpdateFadeOutDummy()
	{
		if (fadeOutDummySetCountdown >= 0) 
		{
			fadeOutDummySetCountdown--;
			
			if (fadeOutDummySetCountdown <= 0)
			{
				TransitionStruct transitionStructure = k.cameraManager.GetCurrentTransition();

				// The swap only happens while the current flying transition still moves the
				// fade-out camera.
				if (transitionStructure != null && transitionStructure.flyingStruct != null && transitionStructure.flyingStruct.interpolatedCamera == fadeOutCamera)
				{
					// The dummy camera is disabled, renders no layers and clears only depth, so it
					// leaves nothing visible.
					GameObject dummyCameraObject = new GameObject("_dummy_camera");
					dummyCameraObject.AddComponent(typeof(Camera));
					dummyCameraObject.camera.enabled = false;
					dummyCameraObject.camera.cullingMask = 0;
					dummyCameraObject.camera.clearFlags = CameraClearFlags.Depth;
					kCameraFixed dummyKCameraControl = (kCameraFixed)(dummyCameraObject.AddComponent(typeof(kCameraFixed)));

					transitionStructure.flyingStruct.interpolatedCamera = dummyKCameraControl;
					transitionStructure.fader.targetCamera = dummyKCameraControl;

					// Once the transition no longer uses it, the fade-out camera gets a 60 degree
					// field of view and refreshes its stored originals.
					fadeOutCamera.camera.fieldOfView = 60;

					fadeOutCamera.UpdateCameraOriginals();
					if (fadeOutCamera.target) fadeOutCamera.UpdateTargetOriginals();

					fadeOutDummySetCountdown = -1;
				}
			}
		}
	} // UpdateFadeOutDummy

	public void Create()
	{
		// Uses the ids already stored on the component.
		Create(mainCategoryId, subCategoryId, projectId);
	} // Create

	public void Create(string _mainCategoryId, string _subCategoryId, string _projectId)
	{
		mainCategoryId = _mainCategoryId;
		subCategoryId = _subCategoryId;
		projectId = _projectId;

		if (!loaderGameObject)
		{
			// The prefab name ends with the type's enum name, for example ...ProgressFlat.
			resourcePath = "RenderPlayerLoadingScene/Prefabs/RenderPlayerLoadingProgress"+System.Convert.ToString(type);
			loaderObj = Resources.Load(resourcePath, typeof(GameObject));
			
			if (!(Object)loaderObj)
			{
				resourcePath = kConstants.LOADER_PREFAB;
				loaderObj = Resources.Load(resourcePath, typeof(GameObject));
			}
			
			if ((Object)loaderObj)
			{
				loaderGameObject = (GameObject)Object.Instantiate((Object)loaderObj);
				loaderGameObject.name = kConstants.LOADER_OBJECT;
				loaderObject = (LoaderObject)loaderGameObject.GetComponent(typeof(LoaderObject));
			}
		}

		// SetupLogo receives the three ids plus a null fourth entry; DontRequireReceiver avoids an
		// error when no component handles it.
		loaderGameObject.SendMessage("SetupLogo", new string[] { _mainCategoryId, _subCategoryId, _projectId, null }, SendMessageOptions.DontRequireReceiver);
	} // Create

	public kCameraControl GetLoaderCamera()
	{
		// Returns null until a loader object is set.
		return (loaderObject) ? loaderObject.cameraControl : null;
	} // GetLoaderCamera	

	public void Main() {}
} // LoaderObjectManager
