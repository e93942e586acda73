// The scenes a build would hold, made in code: the launcher's start scene, the service scene that
// a project's bundle names (registered as a prefab), the loading screen and the blank scene.
using System;
using System.IO;
using UnityEngine;

namespace Host {

	public static partial class Scenes {

		public static HostOptions options;

		/// <summary>Points the engine at the data folders and registers the prefabs and levels bundles name.</summary>
		public static void Setup(HostOptions o) {
			options = o;
			Directory.CreateDirectory(o.dataDir);
			Application.persistentDataPath = o.dataDir;
			Application.temporaryCachePath = Path.Combine(o.dataDir, "temp");
			Application.dataPath = Path.Combine(o.dataDir, "app");
			Directory.CreateDirectory(Application.dataPath);
			Resources.root = Path.Combine(HostOptions.FindServer(), "..", "..", "src", "Resources");
			RegisterPrefabs();
			Application.externalCallReceiver = HostPage;
			Application.platform = o.platform == null ? RuntimePlatform.WindowsPlayer : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), o.platform);
			SystemInfo.supportsGyroscope = o.gyroscope;
			if (o.edit) Editor.Open(o);
		}

		/// <summary>The host page's part: once a project says it has finished initializing, the page
		/// takes its loading screen away by asking the service to fade back from the loader camera.</summary>
		public static void HostPage(string name, object[] args) {
			if (name == "OnOpen3DMessage" && k.service) k.service.FadeOutLoaderCamera();
		}

		public static void RegisterPrefabs() {
			PrefabRegistry.Register("RenderPlayerLoadingScene/Prefabs/RenderPlayerLoadingProgressDefault", BuildLoadingScreen);
			PrefabRegistry.Register("RenderPlayerLoadingScene/Prefabs/RenderPlayerLoadingProgressFlat", BuildLoadingScreen);
			PrefabRegistry.Register("BlankAssetScene", BuildBlankScene);
			PrefabRegistry.Register("StartupHelp", BuildStartupHelp);
			PrefabRegistry.Register("Prefabs/Auto Walk Icon/Auto Walk Icon", BuildAutoWalkIcon);
			PrefabRegistry.Register("RenderPlayer/Prefabs/valdatroWebFreeViewCanvas", BuildFreeViewCanvas);
			PrefabRegistry.Register("sample", () => BuildSampleScene(BuildBundleScene("sample"), new GameObject("sample")));
			PrefabRegistry.Register("sample_langtext", () => new GameObject("sample_langtext"));
			PrefabRegistry.Register("3dmenu", BuildMenu3DScene);
			PrefabRegistry.Register("3dmenu_langtext", () => new GameObject("3dmenu_langtext"));
			RegisterNarrations("sample");
			RegisterAbc();
		}

		/// <summary>The project's narration bundles' prefabs, one a language: each holds its bundle's files as internal data.</summary>
		static void RegisterNarrations(string project) {
			foreach (string lang in new[] { "hu", "en" }) {
				string name = project + kConstants.BUNDLE_LANGNARRS + lang;
				PrefabRegistry.Register(name, () => { var go = new GameObject(name); BundleData(go, LoadedBundle(name)); return go; });
			}
		}

		/// <summary>A main bundle's service scene: its data source reads (as internal data) the files of the main
		/// bundle and the languages of the langtext bundle loaded before it, as the bundle's prefab references them.</summary>
		public static GameObject BuildBundleScene(string bundleID) {
			GameObject root = BuildServiceScene(bundleID);
			GameObject data = root.transform.Find(kConstants.MAIN_DATA).gameObject;
			data.GetComponent<kDataSource>().internalFiles = BundleData(data, LoadedBundle(bundleID + kConstants.BUNDLE_LANGTEXT), LoadedBundle(bundleID));
			BuildGames(root, bundleID);
			return root;
		}

		/// <summary>The bundle RenderPlayer loaded last under the id (the engine keeps loaded bundles, and a
		/// prefab's references reach their assets); null when none is loaded.</summary>
		public static AssetBundle LoadedBundle(string bundleID) {
			if (!RenderPlayer.renderPlayer) return null;
			RenderPlayerBundleWWW[] loads = RenderPlayer.renderPlayer.GetComponents<RenderPlayerBundleWWW>();
			for (int i = loads.Length - 1; i >= 0; i--)
				if (loads[i].bundleID == bundleID && loads[i].assetBundle) return loads[i].assetBundle;
			return null;
		}

		/// <summary>InternalData on the object holding the bundles' files: service.json, dbinit.json, data.xml and
		/// config.xml at the top, music/ clips; languages/ID/ dbinit.lang(.txt), data.xml, service.lang(.txt), a .png flag and audio/ clips.</summary>
		public static InternalData BundleData(GameObject go, params AssetBundle[] bundles) {
			var data = go.AddComponent<InternalData>();
			var languages = new System.Collections.Generic.List<InternalFileLanguageStruct>();
			foreach (AssetBundle bundle in bundles) {
				if (!bundle) continue;
				foreach (string name in bundle.GetAllAssetNames()) {
					string[] parts = name.Split('/');
					string file = parts[parts.Length - 1];
					if (file.EndsWith(".lang.txt")) file = file.Substring(0, file.Length - 4);
					if (parts.Length == 1) {
						if (file == kConstants.FILENAME_SERVICE) data.service = bundle.Load<TextAsset>(name);
						else if (file == kConstants.FILENAME_DBINIT) data.dbinit = bundle.Load<TextAsset>(name);
						else if (file == kConstants.FILENAME_DATA_XML) data.dataXML = bundle.Load<TextAsset>(name);
						else if (file == kConstants.FILENAME_CONFIG_XML) data.config = bundle.Load<TextAsset>(name);
						continue;
					}
					if (parts[0] == kConstants.DIRECTORY_EXTERNAL_MUSIC) data.music = data.music.AddArrays(new[] { bundle.Load<AudioClip>(name) });
					if (parts[0] != kConstants.DIRECTORY_SERVICE_LANGUAGES || parts.Length < 3) continue;
					InternalFileLanguageStruct lang = languages.Find(l => l.id == parts[1]);
					if (lang == null) { lang = new InternalFileLanguageStruct(); lang.id = parts[1]; languages.Add(lang); }
					if (file == kConstants.FILENAME_DBINIT_LANG) lang.dbinit = bundle.Load<TextAsset>(name);
					else if (file == kConstants.FILENAME_DATA_XML) lang.dataXML = bundle.Load<TextAsset>(name);
					else if (file == kConstants.FILENAME_SERVICE_LANG) lang.service = bundle.Load<TextAsset>(name);
					else if (file.EndsWith(".png")) lang.largeFlag = bundle.Load<Texture2D>(name);
					else if (parts[2] == "audio") lang.audio = lang.audio.AddArrays(new[] { bundle.Load<AudioClip>(name) });
					else if (parts[2] == "music") lang.music = lang.music.AddArrays(new[] { bundle.Load<AudioClip>(name) });
				}
			}
			data.languages = languages.ToArray();
			return data;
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
			player.useGUIServerLoader = player.IsInModeGroup(RenderPlayerModeGroups.Development);
			player.versionNumber = 1;
			player.developmentBundleBaseUrlReleaseMode = server + "/projects/";
			player.developmentBundleBaseUrlTestMode = server + "/projects/";
			player.developmentProjectListApiUrlBase = server + "/list/";
			player.developmentProjectListApiUrlPlatform = "_";
			player.developmentProjectListApiUrlMain = "_";
			player.developmentProjectListApiUrlSub = "_";
			player.internetTestUrl = server + "/list/0_standalone_";
			player.valdatroWebOpenUrl = server + "/web/{lang}/";
			player.valdatroWebOpenUrlLangTemplate = "{lang}";
			player.serviceJson = new TextAsset(File.ReadAllText(Path.Combine(HostOptions.FindServer(), "service", "js", "service.json")));
			player.keepTheseObjects = new GameObject[] { root };
			player.externalCommunication = external;
			player.bundleLoadFailedDisplay = failedDisplay;
			player.startupHelpPrefab = (GameObject)Resources.Load("StartupHelp");
			player.returnToMenu3D = o.returnToMenu3D;
			root.SetActive(true);
			return player;
		}

		/// <summary>A project started alone on its folder, as one opened without the launcher.</summary>
		public static kService BuildService(string projectDir) {
			string baseDir = projectDir;
			while (baseDir != null && !Directory.Exists(Path.Combine(baseDir, "service", "js"))) baseDir = Path.GetDirectoryName(baseDir);
			if (baseDir == null) throw new ArgumentException("no service/js folder above " + projectDir);
			GameObject root = BuildServiceScene("service");
			string project = Path.GetFileName(projectDir);
			if (project == "sample") BuildSampleScene(root, null);
			if (project == "3dmenu") BuildMenu3DScene(root, new TextAsset(File.ReadAllText(Path.Combine(projectDir, "menu3d.json"))));
			var source = root.transform.Find(kConstants.MAIN_DATA).GetComponent<kDataSource>();
			source.baseUrl = "file://" + baseDir.Replace('\\', '/') + "/";
			source.projectPath = Path.GetRelativePath(baseDir, projectDir).Replace('\\', '/');
			BuildGames(root, project);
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
			SkinResources(root.transform.Find(kConstants.MAIN_GUI).gameObject);
			Components(Child(root, kConstants.MAIN_LOG), typeof(kLog), typeof(kLogProjectData), typeof(kLogUsers));
			Components(Child(root, kConstants.MAIN_OBJECTS), typeof(kFpsClickArrow), typeof(kLoader), typeof(kTemporary), typeof(kVirtualJoystick));
			Components(Child(root, kConstants.MAIN_STATIC), typeof(kConstants), typeof(kGlobals), typeof(kLogMessages));
			Components(Child(root, kConstants.MAIN_SYSTEM), typeof(kEvents), typeof(kAudioListener), typeof(kDragDrop), typeof(kHacks),
				typeof(kImageDrop), typeof(kInput), typeof(kPerformance), typeof(kPlatform), typeof(kScenes), typeof(kScreen), typeof(kSiteLock),
				typeof(kTextGame), typeof(kTextManager), typeof(kTextToSpeech));
			Components(Child(root, kConstants.MAIN_UTILS), typeof(kConverter), typeof(kExecuteInEditMode), typeof(kExternal), typeof(kFps),
				typeof(kHTML), typeof(kJson), typeof(JsonDataConverter), typeof(MozaBookJsonInspector), typeof(kTestMode), typeof(kUtils), typeof(kXML));
			BuildLoaderAndQuitScreen(root);
			return root;
		}

		/// <summary>The blank scene the load-failed display opens: a service with no project, which the display starts
		/// (Wait), on the build's own service files as internal data and a dbinit naming the languages.</summary>
		public static GameObject BuildBlankScene() {
			GameObject root = BuildServiceScene("BlankAssetScene");
			root.GetComponent<kService>().startAction = ServiceStartAction.Wait;
			GameObject data = root.transform.Find(kConstants.MAIN_DATA).gameObject;
			var source = data.GetComponent<kDataSource>();
			source.accessMode = DataAccessMode.Internal;
			source.internalFiles = data.AddComponent<InternalData>();
			string service = Path.Combine(HostOptions.FindServer(), kConstants.DIRECTORY_SERVICE);
			source.internalFiles.service = new TextAsset(File.ReadAllText(Path.Combine(service, kConstants.DIRECTORY_SERVICE_JS, kConstants.FILENAME_SERVICE)));
			source.internalFiles.dbinit = new TextAsset("{\"id\":\"BlankAssetScene\",\"settings\":{\"languages\":[\"en\",\"hu\"],\"language\":\"en\"}}");
			source.internalFiles.languages = Array.ConvertAll(new[] { "en", "hu" }, id => new InternalFileLanguageStruct {
				id = id,
				service = new TextAsset(File.ReadAllText(Path.Combine(service, kConstants.DIRECTORY_SERVICE_LANGUAGES, id, kConstants.FILENAME_SERVICE_LANG))),
				dbinit = new TextAsset("{\"title\":\"\"}")
			});
			return root;
		}

		/// <summary>The help shown over a started project: its five images, and the fade-out clip whose end sets
		/// StartupHelp's destroy flag (the engine animates a script's fields).</summary>
		public static GameObject BuildStartupHelp() {
			GameObject help = new GameObject("StartupHelp");
			var script = help.AddComponent<StartupHelp>();
			var clip = new AnimationClip { name = "StartupHelpFadeOut", length = 0.5f };
			clip.SetCurve("", typeof(StartupHelp), "destroy", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1)));
			var animation = help.AddComponent<Animation>();
			animation.playAutomatically = false;
			animation.clip = clip;
			GameObject[] images = new GameObject[5];
			string[] names = { "centerHelp", "centerHelpVertical", "changeView", "quickMenu", "quit" };
			for (int i = 0; i < names.Length; i++) {
				images[i] = Child(help, names[i]);
				var texture = images[i].AddComponent<GUITexture>();
				texture.enabled = false;
				texture.pixelInset = new Rect(0, 0, 128, 64);
				images[i].transform.localScale = Vector3.zero;
				images[i].AddComponent<StartupHelpGuiTexturePositioner>();
			}
			BuildQuitHelpPlatforms(images[4]);
			script.centerHelp = images[0];
			script.centerHelpVertical = images[1];
			script.changeView = images[2];
			script.quickMenu = images[3];
			script.quit = images[4];
			return help;
		}

		/// <summary>The loading screen RenderPlayer shows while a project loads.</summary>
		public static GameObject BuildLoadingScreen() {
			GameObject screen = new GameObject("RenderPlayerLoadingProgress");
			var loaderObject = screen.AddComponent<LoaderObject>();
			var data = screen.AddComponent<RenderPlayerLoadingProgressData>();
			data.progressBarImage = screen.AddComponent<UnityEngine.UI.Image>();
			BuildLoadingLogos(screen, data);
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
