// The sample project's own part of its service scene, as its scene file holds it: the cameras beside the orbit
// camera, the animated model with its player bar, narration and music, the 2D texts and the windows.
using System.Collections.Generic;
using UnityEngine;

namespace Host {

	public static partial class Scenes {

		/// <summary>The sample's objects: the cameras under MAIN_CAMERA and the windows under the service root (the
		/// service's broadcast events reach them); the rest, which takes the events it needs as a receiver, beside
		/// the root, in the scene object when one is given (a bundle's prefab is one tree). Returns the scene's top.</summary>
		public static GameObject BuildSampleScene(GameObject service, GameObject scene) {
			if (scene) service.transform.parent = scene.transform;
			SampleCameras(service, scene);
			AudioSource narration = SampleAudio(scene);
			SamplePlayer(scene, narration);
			kText2D[] texts = SampleTexts(scene);
			SampleWindows(service, texts);
			return scene ? scene : service;
		}

		/// <summary>A new object under the parent, or at the top of the scene when there is none.</summary>
		static GameObject SceneChild(GameObject parent, string name) {
			return parent ? Child(parent, name) : new GameObject(name);
		}

		/// <summary>Every camera kind under MAIN_CAMERA after the orbit and loader cameras, in the manager's list: a
		/// first-person camera on a character controller over the floor (layer 8, its floor layer; the floor lies behind
		/// the orbit camera, out of the way of its rays), a free-view, an animated and a prototype camera; and a
		/// follower that follows the orbit camera.</summary>
		static void SampleCameras(GameObject root, GameObject scene) {
			GameObject cams = root.transform.Find(kConstants.MAIN_CAMERA).gameObject;
			Transform target = root.transform.Find("Target");
			var manager = cams.GetComponent<kCameraManager>();
			var cameras = new List<kCameraControl>(manager.cameras);

			GameObject floor = SceneChild(scene, "Floor");
			floor.layer = 8;
			floor.transform.position = new Vector3(0, -0.5f, -40);
			floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);

			GameObject walker = Child(cams, "Walker");
			walker.transform.position = new Vector3(0, 1, -45);
			var controller = walker.AddComponent<CharacterController>();
			var firstPerson = SampleCamera<kCameraFirstPerson>(walker, "First Person Camera", new Vector3(0, 1.6f, -45), target);
			firstPerson.transform.localEulerAngles = new Vector3(30, 0, 0);
			firstPerson.controller = controller;
			firstPerson.clickSettings.floorLayer = 1 << floor.layer;
			firstPerson.clickSettings.triggerDistance = 0.5f;
			firstPerson.clickSettings.triggerCheckY = false;
			cameras.Add(firstPerson);

			var free = SampleCamera<kCameraFreeview>(cams, "Free View Camera", new Vector3(0, 2, -5), target);
			free.lookMinimumX = -45;
			free.lookMaximumX = 45;
			cameras.Add(free);
			cameras.Add(SampleCamera<kCameraAnimated>(cams, "Animated Camera", new Vector3(-5, 1, 0), target));
			var prototype = SampleCamera<kCameraPrototype>(cams, "Prototype Camera", new Vector3(0, 9, -3), target);
			prototype.transform.LookAt(target);
			cameras.Add(prototype);
			manager.cameras = cameras.ToArray();

			GameObject follower = SceneChild(scene, "Follower");
			follower.transform.position = new Vector3(0, 0, -4);
			var follow = follower.AddComponent<FollowControllableCamera>();
			follow.target = target.gameObject;
			follow.followedCamera = manager.cameras[0];
		}

		/// <summary>The first-person camera's auto-walk orb on gyroscope devices: a drawn disc (its material the camera sets).</summary>
		public static GameObject BuildAutoWalkIcon() {
			GameObject icon = new GameObject("Auto Walk Icon");
			icon.AddComponent<MeshFilter>();
			icon.AddComponent<MeshRenderer>();
			return icon;
		}

		static T SampleCamera<T>(GameObject parent, string name, Vector3 position, Transform target) where T : kCameraControl {
			GameObject go = Child(parent, name);
			go.transform.position = position;
			go.AddComponent<Camera>();
			go.AddComponent<GUILayer>();
			T camera = go.AddComponent<T>();
			camera.target = target;
			return camera;
		}

		/// <summary>The narration (the project's per-language "narration" clip, which the player bar loads when the service
		/// is ready and on a language change, and plays) and the looping music ("music", one for every language), each an AudioSource with
		/// ExternalAudio.</summary>
		static AudioSource SampleAudio(GameObject scene) {
			GameObject narration = SceneChild(scene, "Narration");
			var narrationSource = narration.AddComponent<AudioSource>();
			var narrationAudio = narration.AddComponent<ExternalAudio>();
			narrationAudio.fileName = "narration";

			GameObject music = SceneChild(scene, "Music");
			music.AddComponent<AudioSource>().loop = true;
			var musicAudio = music.AddComponent<ExternalAudio>();
			musicAudio.fileName = "music";
			musicAudio.type = ExternalAudioType.Music;
			musicAudio.multilanguage = false;
			musicAudio.loadOnAwake = true;
			musicAudio.playOnAwake = true;
			return narrationSource;
		}

		/// <summary>The model (drawn, with no collider) with its 70 s clip, and the player bar (the inspector's defaults)
		/// whose items are the control buttons' ids: "intro" the first 40 s with the narration, "parts" the rest.</summary>
		static void SamplePlayer(GameObject scene, AudioSource narration) {
			GameObject model = SceneChild(scene, "Model");
			model.transform.localScale = new Vector3(2, 2, 2);
			model.AddComponent<MeshRenderer>();
			var animation = model.AddComponent<Animation>();
			animation.playAutomatically = false;
			animation.clip = new AnimationClip { name = "Model Clip", length = 70 };

			var player = SceneChild(scene, "Animation Player").AddComponent<kAnimationPlayer>();
			player.Reset();
			player.depth = kConstants.GUI_DEPTH_PAGE + 1; // behind the pages, which reach under its right end on a 1024 px screen
			var intro = new AnimationListItem { id = "intro", endTime = 40, animations = new[] { animation }, sounds = new[] { narration } };
			var parts = new AnimationListItem { id = "parts", startTime = 40, endTime = 70, animations = new[] { animation } };
			player.items = new[] { intro, parts };
		}

		/// <summary>Three texts with hints over the upper half of the screen, each a GUIText with its background
		/// GUITexture child.</summary>
		static kText2D[] SampleTexts(GameObject scene) {
			string[,] words = { { "Kerék", "Ezen gurul." }, { "Kormány", "Ezzel kormányoz." }, { "Nyereg", "Ezen ül." } };
			var texts = new kText2D[words.GetLength(0)];
			for (int i = 0; i < texts.Length; i++) {
				GameObject go = SceneChild(scene, "Text " + words[i, 0]);
				go.transform.position = new Vector3(0.25f + 0.25f * i, i == 1 ? 0.8f : 0.7f, 0);
				go.AddComponent<GUIText>().anchor = TextAnchor.MiddleCenter;
				texts[i] = go.AddComponent<kText2D>();
				texts[i].text = words[i, 0];
				texts[i].hint = words[i, 1];
				GameObject background = Child(go, "Background");
				background.transform.localScale = Vector3.zero;
				background.AddComponent<GUITexture>().pixelInset = new Rect(-45, -14, 90, 28);
			}
			return texts;
		}

		/// <summary>The windows, hidden until shown (send NAME Show): TextWindow, the texts' labels under the title of
		/// the data's first child; PanelWindow, dragged anywhere; Window, closable by its header button.</summary>
		static void SampleWindows(GameObject root, kText2D[] texts) {
			var text2D = Child(root, "TextWindow").AddComponent<WindowText2D>();
			text2D.enabled = false;
			text2D.windowType = WindowType.HeaderAndFooter;
			text2D.left = 100;
			text2D.top = 100;
			text2D.width = 400;
			text2D.height = 300;
			var labels = new WindowText2DLabelData[texts.Length];
			for (int i = 0; i < texts.Length; i++) labels[i] = new WindowText2DLabelData { text = texts[i], position = new Vector2((i + 1) / 4f, 0.5f) };
			text2D.labels = labels;

			var panel = Child(root, "PanelWindow").AddComponent<kPanelWindow>();
			panel.enabled = false;
			panel.left = 600;
			panel.top = 100;

			var window = Child(root, "Window").AddComponent<kWindow>();
			window.enabled = false;
			window.left = 600;
			window.top = 400;
		}
	}
}
