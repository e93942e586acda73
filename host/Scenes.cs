// The scenes a build would hold, made in code: the launcher's start scene, the service scene that
// a project's bundle names (registered as a prefab), the loading screen and the blank scene.
using System;
using System.IO;
using UnityEngine;

namespace Host {

	public static class Scenes {

		public static HostOptions options;

		/// <summary>Points the engine at the data folders and registers the prefabs and levels bundles name.</summary>
		public static void Setup(HostOptions o) {
			options = o;
			Directory.CreateDirectory(o.dataDir);
			Application.persistentDataPath = o.dataDir;
			Application.temporaryCachePath = Path.Combine(o.dataDir, "temp");
			Application.dataPath = Path.Combine(o.dataDir, "app");
			Directory.CreateDirectory(Application.dataPath);
			Resources.root = Path.Combine(o.serverDir, "..", "..", "src", "Resources");
			RegisterPrefabs();
			Application.externalCallReceiver = HostPage;
		}

		/// <summary>The host page's part: once a project says it has finished initializing, the page
		/// takes its loading screen away by asking the service to fade back from the loader camera.</summary>
		public static void HostPage(string name, object[] args) {
			if (name == "OnOpen3DMessage" && k.service) k.service.FadeOutLoaderCamera();
		}

		public static void RegisterPrefabs() {
			PrefabRegistry.Register("RenderPlayerLoadingScene/Prefabs/RenderPlayerLoadingProgressDefault", BuildLoadingScreen);
			PrefabRegistry.Register("RenderPlayerLoadingScene/Prefabs/RenderPlayerLoadingProgressFlat", BuildLoadingScreen);
			PrefabRegistry.Register("BlankAssetScene", () => new GameObject("BlankAssetScene"));
			PrefabRegistry.Register("sample", () => BuildServiceScene("sample"));
			PrefabRegistry.Register("sample_langtext", () => new GameObject("sample_langtext"));
			foreach (string lang in new[] { "hu", "en" }) {
				string name = "sample_langnarr_" + lang;
				PrefabRegistry.Register(name, () => { var go = new GameObject(name); go.AddComponent<InternalData>(); return go; });
			}
		}

		/// <summary>The launcher's start scene: the RENDERPLAYER_MANAGER root with RenderPlayer and its sibling managers.</summary>
		public static RenderPlayer BuildLauncher(HostOptions o) {
			string server = "file://" + o.serverDir.Replace('\\', '/');
			GameObject root = new GameObject(kConstants.RENDERPLAYER_UNIQUE_NAME);
			root.SetActive(false);
			root.AddComponent<Camera>();
			var external = root.AddComponent<RenderPlayerExternalCommunication>();
			root.AddComponent<RenderPlayerOfflineBundleManager>();
			root.AddComponent<RenderPlayerLoadingProgress>();
			root.AddComponent<RenderPlayerProjectFilter>();
			root.AddComponent<RenderPlayerAssetBundleLoader>();
			root.AddComponent<RenderPlayerSelfUpdater>();
			// The load-failed display waits on an inactive object until a load fails.
			GameObject failed = Child(root, "BundleLoadFailed");
			failed.SetActive(false);
			var failedDisplay = failed.AddComponent<RenderPlayerBundleLoadFailed>();
			var player = root.AddComponent<RenderPlayer>();
			player.playerMode = (RenderPlayerMode)Enum.Parse(typeof(RenderPlayerMode), o.mode ?? "Development_Windows");
			player.useGUIServerLoader = true;
			player.versionNumber = 1;
			player.developmentBundleBaseUrlReleaseMode = server + "/projects/";
			player.developmentBundleBaseUrlTestMode = server + "/projects/";
			player.developmentProjectListApiUrlBase = server + "/list/";
			player.developmentProjectListApiUrlPlatform = "_";
			player.developmentProjectListApiUrlMain = "_";
			player.developmentProjectListApiUrlSub = "_";
			player.internetTestUrl = server + "/list/0_standalone_";
			player.serviceJson = new TextAsset(File.ReadAllText(Path.Combine(o.serverDir, "service", "js", "service.json")));
			player.keepTheseObjects = new GameObject[] { root };
			player.externalCommunication = external;
			player.bundleLoadFailedDisplay = failedDisplay;
			root.SetActive(true);
			return player;
		}

		/// <summary>A project started alone on its folder, as one opened without the launcher.</summary>
		public static kService BuildService(string projectDir) {
			string baseDir = projectDir;
			while (baseDir != null && !Directory.Exists(Path.Combine(baseDir, "service", "js"))) baseDir = Path.GetDirectoryName(baseDir);
			if (baseDir == null) throw new ArgumentException("no service/js folder above " + projectDir);
			GameObject root = BuildServiceScene("service");
			var source = root.transform.Find(kConstants.MAIN_DATA).GetComponent<kDataSource>();
			source.baseUrl = "file://" + baseDir.Replace('\\', '/') + "/";
			source.projectPath = Path.GetRelativePath(baseDir, projectDir).Replace('\\', '/');
			return root.GetComponent<kService>();
		}

		/// <summary>The service scene: the root with kService, kControl and kVersionInfo, and the children
		/// that kService.CreateScriptReferences finds, each with its components, and the scene's cameras.</summary>
		public static GameObject BuildServiceScene(string name) {
			GameObject root = new GameObject(name);
			root.AddComponent<kService>();
			root.AddComponent<kControl>();
			root.AddComponent<kVersionInfo>();
			GameObject target = Child(root, "Target");

			GameObject cams = Child(root, kConstants.MAIN_CAMERA);
			var manager = cams.AddComponent<kCameraManager>();
			cams.AddComponent<kAnaglyph>();
			cams.AddComponent<kContrast>();
			cams.AddComponent<kMenuButton>();
			cams.AddComponent<kZoom>();
			GameObject main = Child(cams, "Main Camera");
			main.tag = "MainCamera";
			main.transform.position = new Vector3(0, 2, -10);
			main.AddComponent<Camera>();
			main.AddComponent<GUILayer>();
			var orbit = main.AddComponent<kCameraOrbit>();
			orbit.target = target.transform;
			GameObject loader = Child(cams, kConstants.LOADER_CAMERA_OBJECT);
			loader.AddComponent<Camera>();
			loader.AddComponent<GUILayer>();
			var fixedCamera = loader.AddComponent<kCameraFixed>();
			fixedCamera.target = target.transform;
			manager.cameras = new kCameraControl[] { orbit, fixedCamera };
			manager.cameraIndex = 0;

			Components(Child(root, kConstants.MAIN_DATA), typeof(kData), typeof(kDataSource));
			Components(Child(root, kConstants.MAIN_DEPRECATED), typeof(kAnimations), typeof(kObjects), typeof(kRender), typeof(kSounds));
			Components(Child(root, kConstants.MAIN_GUI), typeof(kSkinManager), typeof(kGUIManager), typeof(kContrastBar), typeof(kControlBar),
				typeof(kControlButtons), typeof(kControlIcons), typeof(kHelpPage), typeof(kInfos), typeof(kInfoPage), typeof(kMenuButtonBar),
				typeof(kPageManager), typeof(kPopupMenu), typeof(kRelatedPage), typeof(kSettingsPage), typeof(kSubmenu), typeof(kTextHint),
				typeof(kTextGameWindow), typeof(kThumbnail), typeof(kToolBar), typeof(kToolButtons), typeof(kWatermark),
				typeof(kWindowDialogManager), typeof(kWindowManager), typeof(kZoomBar));
			Components(Child(root, kConstants.MAIN_LOG), typeof(kLog), typeof(kLogProjectData), typeof(kLogUsers));
			Components(Child(root, kConstants.MAIN_OBJECTS), typeof(kFpsClickArrow), typeof(kLoader), typeof(kTemporary), typeof(kVirtualJoystick));
			Components(Child(root, kConstants.MAIN_STATIC), typeof(kConstants), typeof(kGlobals), typeof(kLogMessages));
			Components(Child(root, kConstants.MAIN_SYSTEM), typeof(kEvents), typeof(kAudioListener), typeof(kDragDrop), typeof(kHacks),
				typeof(kImageDrop), typeof(kInput), typeof(kPerformance), typeof(kPlatform), typeof(kScenes), typeof(kScreen), typeof(kSiteLock),
				typeof(kTextGame), typeof(kTextManager), typeof(kTextToSpeech));
			Components(Child(root, kConstants.MAIN_UTILS), typeof(kConverter), typeof(kExecuteInEditMode), typeof(kExternal), typeof(kFps),
				typeof(kHTML), typeof(kJson), typeof(JsonDataConverter), typeof(MozaBookJsonInspector), typeof(kTestMode), typeof(kUtils), typeof(kXML));
			return root;
		}

		/// <summary>The loading screen RenderPlayer shows while a project loads.</summary>
		public static GameObject BuildLoadingScreen() {
			GameObject screen = new GameObject("RenderPlayerLoadingProgress");
			var loaderObject = screen.AddComponent<LoaderObject>();
			var data = screen.AddComponent<RenderPlayerLoadingProgressData>();
			data.progressBarImage = screen.AddComponent<UnityEngine.UI.Image>();
			GameObject camera = Child(screen, kConstants.LOADER_CAMERA_OBJECT);
			camera.AddComponent<Camera>();
			loaderObject.cameraControl = camera.AddComponent<kCameraFixed>();
			loaderObject.@object = Child(screen, "LoaderModel");
			return screen;
		}

		private static GameObject Child(GameObject parent, string name) {
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		private static void Components(GameObject go, params Type[] types) {
			foreach (Type t in types) go.AddComponent(t);
		}
	}
}
