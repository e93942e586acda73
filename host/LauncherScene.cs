// The launcher's smaller scene parts, made in code: the iOS web build's free-view canvas, the service scene's loading
// screen and the Android build's quit screen, the startup help's quit image on the players that can quit, and the
// 3D-menu scene's ambient light switch.
using UnityEngine;

namespace Host {

	public static partial class Scenes {

		/// <summary>The canvas an iOS web build shows when nothing opened it: hidden until its manager has the web page's link.</summary>
		public static GameObject BuildFreeViewCanvas() {
			GameObject canvas = new GameObject("valdatroWebFreeViewCanvas");
			canvas.SetActive(false);
			canvas.AddComponent<ValdatroWebFreeViewManager>();
			return canvas;
		}

		/// <summary>The service scene's loading screen, and on Android its quit screen.</summary>
		public static void BuildLoaderAndQuitScreen(GameObject service) {
			service.GetComponentInChildren<kLoader>().loaderPrefab = EngineLoop.BuildPrefab(BuildServiceLoadingScreen);
			if (Application.platform == RuntimePlatform.Android) BuildQuitScreen(service);
		}

		/// <summary>The loading screen kLoader shows while the project starts: a background GUITexture that
		/// ResizeTextureToScreen keeps as large as the screen, and that kService hides once the loader camera has faded out.</summary>
		public static GameObject BuildServiceLoadingScreen() {
			GameObject screen = new GameObject("ServiceLoadingScreen");
			GameObject background = Child(screen, "Background");
			background.transform.localScale = Vector3.zero;
			background.AddComponent<GUITexture>();
			background.AddComponent<ResizeTextureToScreen>();
			return screen;
		}

		/// <summary>The Android build's quit screen, a root beside the service: QUIT_SCREEN with its camera (off until the
		/// screen shows) and QuitScreenCleaner, and the hidden rate_app and see_more buttons as GUITextures that report
		/// their clicks to it; its store addresses point at the content server's stand-in. The service asks with its quit dialog,
		/// whose Yes hands quitting to the screen.</summary>
		public static GameObject BuildQuitScreen(GameObject service) {
			service.GetComponent<kService>().quitAction = ServiceQuitAction.QuitDialoge;
			GameObject screen = new GameObject(kConstants.QUIT_SCREEN_OBJECT);
			screen.AddComponent<Camera>().enabled = false;
			screen.AddComponent<GUILayer>();
			var cleaner = screen.AddComponent<QuitScreenCleaner>();
			string store = "file://" + options.serverDir.Replace('\\', '/') + "/store/";
			cleaner.androidRateappPath = store + "details?id=";
			cleaner.androidMoreappsPath = store + "more/";
			string[] buttons = { "rate_app", "see_more" };
			for (int i = 0; i < buttons.Length; i++) {
				GameObject button = Child(screen, buttons[i]);
				button.SetActive(false);
				button.transform.position = new Vector3(0.5f, 0.6f - 0.2f * i, 0);
				button.transform.localScale = Vector3.zero;
				button.AddComponent<GUITexture>().pixelInset = new Rect(-128, -32, 256, 64);
				button.AddComponent<GuiTextureEventSender>().receiver = screen;
			}
			return screen;
		}

		/// <summary>The startup help's quit image is switched off on the players that cannot quit by themselves (iOS and
		/// the web players, whose tool bar has no exit icon).</summary>
		public static void BuildQuitHelpPlatforms(GameObject quit) {
			var platform = quit.AddComponent<PlatformDependentBehaviour>();
			platform.platforms = new[] { RuntimePlatform.IPhonePlayer, RuntimePlatform.WindowsWebPlayer, RuntimePlatform.OSXWebPlayer, RuntimePlatform.WebGLPlayer };
			platform.qualityFilter = new[] { PlatformDependentBehaviourQuality.anyQuality, PlatformDependentBehaviourQuality.anyQuality, PlatformDependentBehaviourQuality.anyQuality, PlatformDependentBehaviourQuality.anyQuality };
			platform.affectedGameObjects = new GameObject[0];
			platform.affectedBehaviours = new Behaviour[0];
		}

		/// <summary>The 3D menu's ambient light switch: the scene's own ambient light (preset 0) and the menu's brighter
		/// one (preset 1), chosen at its start.</summary>
		public static void BuildAmbientLightSwitch(GameObject root) {
			var switcher = Child(root, "AmbientLight").AddComponent<RenderSettingsAmbientLightSwitcher>();
			switcher.ambientLights = new[] {
				new RenderSettingsAmbientLightSettings { color = new Color(0.2f, 0.2f, 0.2f, 1f) },
				new RenderSettingsAmbientLightSettings { color = new Color(0.5f, 0.5f, 0.5f, 1f) }
			};
			switcher.ambientLightIndex = 1;
		}
	}
}
