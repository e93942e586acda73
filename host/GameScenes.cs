// The games and scene behaviours of the sample projects, as their scene files hold them under the service root, each
// under the plain name that `send NAME METHOD` reaches, wired as the inspector would: the "sample" project holds the
// chemistry game, the drag-and-drop round, the shadow puzzle, the shape game's floor and the scene behaviours; "abc"
// the alphabet game and the quiz windows, whose answer and restart events would reach the first project's games. The windows
// start hidden (their component disabled, as saved in the scene) until their game shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host {

	public static partial class Scenes {

		/// <summary>The games of the project's scene (by the project's id) under its service root.</summary>
		static void BuildGames(GameObject root, string project) {
			if (project == "sample") {
				BuildChem(root);
				BuildDragAndDrop(root);
				BuildShadowPuzzle(root);
				BuildShapeFloor(root);
				BuildSceneBehaviours(root);
			} else if (project == "abc") {
				BuildAlphabet(root);
				BuildQuizWindows(root);
			}
		}

		/// <summary>The second sample project's prefabs, as the first one's: its service scene with its games, its language
		/// texts and narrations.</summary>
		static void RegisterAbc() {
			PrefabRegistry.Register("abc", () => BuildBundleScene("abc"));
			PrefabRegistry.Register("abc_langtext", () => new GameObject("abc_langtext"));
			RegisterNarrations("abc");
		}

		/// <summary>A box: scaled, with a box collider and a mesh renderer of its own material as asked (a hit plane's or a click
		/// object's renderer is there, disabled).</summary>
		static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size, bool collider, bool renderer) {
			GameObject go = Child(parent, name);
			go.transform.position = position;
			go.transform.localScale = size;
			if (collider) go.AddComponent<BoxCollider>();
			if (renderer) {
				go.AddComponent<MeshFilter>();
				go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
			}
			return go;
		}

		/// <summary>A fixed camera looking at its own target, added to the end of the camera manager's list.</summary>
		static kCameraFixed AddFixedCamera(GameObject root, string name, Vector3 position, Vector3 target) {
			GameObject cams = root.transform.Find(kConstants.MAIN_CAMERA).gameObject;
			var manager = cams.GetComponent<kCameraManager>();
			GameObject go = Child(cams, name);
			go.transform.position = position;
			go.AddComponent<Camera>();
			go.AddComponent<GUILayer>();
			var camera = go.AddComponent<kCameraFixed>();
			camera.target = Child(cams, name + " Target").transform;
			camera.target.position = target;
			manager.cameras = manager.cameras.Concat(new kCameraControl[] { camera }).ToArray();
			return camera;
		}

		static kCameraControl MainCamera(GameObject root) {
			return root.transform.Find(kConstants.MAIN_CAMERA + "/Main Camera").GetComponent<kCameraControl>();
		}

		/// <summary>The chemistry game "Chem" (XML child 3): two H atoms and an O atom with their labels, the brush cursor, the side menu's
		/// GUITextures (placed and sized by their pixel insets from the screen's bottom left) with the two type icons, its camera "Chem Camera" (which
		/// it freezes and thaws, not the orbit camera that the drag-and-drop round freezes) and its evaluation window "Evaluate";
		/// `send Chem StartGame` starts a round.</summary>
		static ChemGame BuildChem(GameObject root) {
			var evaluate = Child(root, "Evaluate").AddComponent<ChemGameEvaluate>();
			evaluate.Reset();
			evaluate.enabled = false;
			GameObject go = Child(root, "Chem");
			GameObject atomsParent = Child(go, "atoms"), texts = Child(go, "texts"), cursor = Child(go, "cursor"), menuRoot = Child(go, "menu");
			Box("cursorPlane", cursor, new Vector3(0, 0, -5), Vector3.one * 0.1f, false, true);
			Box("cursorPlaneColor", cursor, new Vector3(0, 0, -4.4f), Vector3.one * 0.1f, false, true);
			string[] names = { "H1", "H2", "O1" };
			GameObject[] atoms = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				Vector3 p = new Vector3(-2 + 2 * i, 4, 3);
				atoms[i] = Box(names[i], atomsParent, p, Vector3.one, true, true);
				Box("t" + names[i], texts, p + Vector3.up * 0.2f, Vector3.one * 0.1f, false, true);
			}
			var chem = go.AddComponent<ChemGame>();
			chem.gameCamera = AddFixedCamera(root, "Chem Camera", new Vector3(0, 4, -5), new Vector3(0, 4, 3));
			chem.atomsParent = atomsParent; chem.textsParent = texts; chem.cursorObj = cursor;
			chem.XMLChildNum = 3;
			chem.controls = new ChemGameControlClass();
			chem.blinkCurveRight = chem.blinkCurveWrong = AnimationCurve.Linear(0, 0, 1, 1);
			var menu = chem.menuHandler;
			Func<string, GUITexture> texture = n => {
				GameObject element = Child(menuRoot, n);
				element.transform.localScale = Vector3.zero;
				return element.AddComponent<GUITexture>();
			};
			menu.window = texture("window"); menu.header = texture("header"); menu.body = texture("body"); menu.footer = texture("footer");
			menu.icon = texture("icon"); menu.evaluate = texture("evaluate");
			menu.evaluate.gameObject.AddComponent<GUIText>();
			menu.evaluate.gameObject.AddComponent<GUITextBlink>();
			var types = new[] { new AtomTypeContainerClass { name = "H", color = Color.white }, new AtomTypeContainerClass { name = "O", color = Color.red } };
			menu.items = new IconHandler[2];
			for (int t = 0; t < 2; t++) {
				GameObject item = texture("item" + t).gameObject;
				item.AddComponent<GUIText>();
				var icon = item.AddComponent<IconHandler>();
				icon.label = types[t].name; icon.atomContainerTypeID = t; icon.logic = chem; icon.color = types[t].color;
				menu.items[t] = types[t].iconHandler = icon;
			}
			Func<int, AtomContainerClass> atom = i => new AtomContainerClass { atomObj = atoms[i], textObj = texts.transform.GetChild(i).gameObject, typeID = i / 2 };
			types[0].atoms = new[] { atom(0), atom(1) };
			types[1].atoms = new[] { atom(2) };
			foreach (var type in types) foreach (var a in type.atoms) a.atomObj.renderer.sharedMaterial.color = type.color;
			chem.gameData = types;
			return chem;
		}

		/// <summary>The drag-and-drop round "LogicDnD" (XML child 2) with its window "WindowDnD": the hit plane, three items (mesh and
		/// click object each) named by the data's ids, a bound to share them out over, the logic and its control; it starts when the
		/// service is ready.</summary>
		static LogicDragAndDrop BuildDragAndDrop(GameObject root) {
			GameObject dnd = Child(root, "DnD");
			GameObject plane = Box("HitPlane", dnd, new Vector3(0, 0, 5), new Vector3(40, 0.01f, 40), true, true);
			plane.renderer.enabled = false;
			plane.layer = 11;
			GameObject meshParent = Child(dnd, "meshParent"), clickParent = Child(dnd, "clickParent");
			string[] ids = { "alma", "korte", "szilva" };
			for (int i = 0; i < 3; i++) {
				Box(ids[i], meshParent, new Vector3(-2 + 2 * i, 0, 3), Vector3.one * 0.8f, false, true);
				Box(ids[i], clickParent, new Vector3(-2 + 2 * i, 0, 3), Vector3.one * 0.8f, true, true).renderer.enabled = false;
			}
			var hierarchy = dnd.AddComponent<DragAndDropHierarchy>();
			hierarchy.meshParent = meshParent; hierarchy.clickParent = clickParent;
			var bounds = Box("Bounds", dnd, new Vector3(0, 0, 8), new Vector3(6, 0.1f, 2), false, false).AddComponent<DragAndDropBounds>();
			var window = Child(root, "WindowDnD").AddComponent<WindowDragAndDrop>();
			window.Reset();
			window.enabled = false;
			window.top = 480;
			GameObject go = Child(root, "LogicDnD");
			var logic = go.AddComponent<LogicDragAndDrop>();
			logic.xmlChildIndex = 2; logic.mainCamera = MainCamera(root); logic.windowQuiz = window;
			logic.settings.hitPlane = plane;
			logic.settings.bounds = new[] { bounds };
			logic.settings.moveCamera = false;
			var control = go.AddComponent<LogicControl>();
			control.logic = logic; control.windowQuiz = window; control.scores.maxQuestion = 3; control.autoContinueDelay = 0.1f;
			return logic;
		}

		/// <summary>The shadow puzzle "PuzzleLogic" with its "Puzzle Camera": a stable grid with one upper surface, a table beside it, a
		/// piece resting on the table (a dynamic rigidbody) and its target place in the layout; the reference bodies are dynamic (drag
		/// brings a piece to rest) and kinematic. A pull below the minimum force lets a piece stick.</summary>
		static ShadowPuzzleLogic BuildShadowPuzzle(GameObject root) {
			kCameraFixed camera = AddFixedCamera(root, "Puzzle Camera", new Vector3(30, 4, -6), new Vector3(30, 0, 3));
			GameObject puzzle = Child(root, "Puzzle");
			GameObject logicGo = Child(puzzle, "PuzzleLogic");
			var logic = logicGo.AddComponent<ShadowPuzzleLogic>();
			logic.gameCamera = camera;
			logic.puzzleElementForce = 40f; logic.puzzleElementForceMin = 50f;
			logic.editor.puzzleElementStickTimeInterval = 0.5f;
			Func<string, bool, Rigidbody> reference = (n, kinematic) => {
				var body = Child(puzzle, n).AddComponent<Rigidbody>();
				body.isKinematic = kinematic; body.drag = 6f;
				return body;
			};
			logic.referenceKinematicRigidBody = reference("kinematic", true);
			logic.referenceDynamicRigidBody = reference("dynamic", false);
			logic.referenceFreeRigidBody = reference("free", false);
			GameObject layoutGo = Child(puzzle, "Layout0");
			GameObject grid = Box("grid", layoutGo, new Vector3(30, -1, 3), new Vector3(4, 1, 4), true, true);
			grid.layer = logic.gameLayer;
			var gridElement = grid.AddComponent<PuzzleElement>();
			gridElement.stable = true;
			gridElement.surfaces.upper = new[] { new Vector3(0, 0.5f, 0) };
			Box("table", puzzle, new Vector3(34, -1, 3), new Vector3(4, 1, 4), true, true);
			GameObject piece = Box("piece", layoutGo, new Vector3(33, 0, 3), Vector3.one, true, true);
			piece.layer = logic.gameLayer;
			var element = piece.AddComponent<PuzzleElement>();
			element.surfaces.lower = new[] { new Vector3(0, -0.5f, 0) };
			piece.AddComponent<Rigidbody>().drag = 6f;
			GameObject target = Box("piece", layoutGo, new Vector3(30, 0, 3), Vector3.one, false, true);
			target.layer = logic.piecesLayer;
			target.AddComponent<PuzzleElement>();
			var layout = layoutGo.AddComponent<PuzzleLayoutData>();
			logic.field = logicGo.AddComponent<ShadowPuzzleField>();
			logic.field.gridPuzzleElement = gridElement;
			logic.pieces = logicGo.AddComponent<ShadowPuzzlePieces>();
			logic.pieces.layoutParents = new[] { layout };
			gridElement.puzzleLayoutData = element.puzzleLayoutData = layout;
			return logic;
		}

		/// <summary>The shape game's "floor" (its click handler) and its logic "Shapes".</summary>
		static LogicAlakzatokKirakasa BuildShapeFloor(GameObject root) {
			var logic = Child(root, "Shapes").AddComponent<LogicAlakzatokKirakasa>();
			Box("floor", root, new Vector3(-8, 0.1f, 8), new Vector3(4, 0.1f, 4), true, true).AddComponent<FloorHandlerAlakzatokKirakasa>();
			return logic;
		}

		/// <summary>The scene behaviours: the animation queue "Door" (its clip "open" moves it 2 units right, twice); "Views" fading
		/// between view A (item "viewA") and view B (item "viewB" in red, the camera without layer 12, the door opening); the follower
		/// "marker" above the door; the "model" whose shared
		/// mesh gets white vertex colours, a footstep zone with its collider box "step"; the old scene text "label3d".</summary>
		static void BuildSceneBehaviours(GameObject root) {
			GameObject viewA = Box("viewA", root, new Vector3(-7, 4, 3), Vector3.one, false, true);
			GameObject viewB = Box("viewB", root, new Vector3(-5, 4, 3), Vector3.one, false, true);
			GameObject door = Box("Door", root, new Vector3(6, 3, 3), new Vector3(1, 2, 0.2f), true, true);
			var open = new AnimationClip { name = "open", length = 1f };
			open.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, 6, 1, 8));
			var animation = door.AddComponent<Animation>();
			animation.AddClip(open, "open");
			animation.clip = open;
			animation.playAutomatically = false;
			door.AddComponent<AnimationQueue>().animationQueue = new[] { new AnimationQueueClass { animationClip = open, multiplier = 2 } };

			var fader = Child(root, "Views").AddComponent<FadeObjects>();
			fader.sceneCamera = MainCamera(root).camera;
			fader.views = new[] {
				new FadeViewData { name = "A", objects = new[] {
					new FadeViewObjectData { items = new[] { viewA }, color = new Color(1, 1, 1, 1) },
					new FadeViewObjectData { items = new[] { viewB }, color = new Color(1, 1, 1, 0) } } },
				new FadeViewData { name = "B", cameraLayerMask = ~(1 << 12), objects = new[] {
					new FadeViewObjectData { items = new[] { viewB }, color = new Color(1, 0, 0, 1), setRGB = true },
					new FadeViewObjectData { items = new[] { viewA }, color = new Color(1, 1, 1, 0) } } } };
			fader.views[1].changeAnim = new FadeViewChangeAnimData { animation = animation, clip = open, speed = 1f };
			GameObject marker = Box("marker", root, new Vector3(6, 4.5f, 3), Vector3.one * 0.3f, false, true);
			marker.AddComponent<FollowObject>().setPosition = new FollowObjectPositionClass { @object = door, offset = new Vector3(0, 1.5f, 0) };

			GameObject model = Box("model", root, new Vector3(6, 0.5f, 0), Vector3.one, false, true);
			model.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0), new Vector3(0, 1, 0) }, colors = Enumerable.Repeat(Color.red, 3).ToArray() };
			model.AddComponent<FixVertexColors>();
			var zone = Child(model, "footsteps").AddComponent<FootstepZone>();
			zone.zoneName = "grass";
			zone.zoneMaterial = new Material(Shader.Find("Diffuse"));
			Box("step", zone.gameObject, new Vector3(6, 0, -1), new Vector3(2, 0.1f, 2), false, true).AddComponent<FootstepCollider>();

			Box("label3d", root, new Vector3(-6, 2, 0), Vector3.one, true, true).AddComponent<Text3D>();
		}

		/// <summary>A language's game data "NAME": its words (of the letter objects, the first three with pictures), its letters (the
		/// letter objects of its menu's letters), its letter menu "menu_ID" (its letters named as the letters, in the given order) and the restriction
		/// lists the editor builds, each holding all the words.</summary>
		static GameDataAlphabet AlphabetData(GameObject root, GameObject alphabet, string name, string id, string[] words, string menu, Dictionary<char, GameObject> letters) {
			var data = Child(root, name).AddComponent<GameDataAlphabet>();
			data.id = id;
			data.words = words.Select(w => new GameDataAlphabetWordClass { name = w.ToLower(), letterObjects = w.Select(c => letters[c]).ToArray() }).ToArray();
			data.imageFlags = words.Select((w, i) => i < 3 ? 1 : 0).ToArray();
			data.letters = menu.Select(c => new GameDataAlphabetLetterClass { name = c.ToString(), @object = letters[c] }).ToArray();
			GameObject parent = Child(alphabet, "menu_" + id);
			data.order = menu.Select((c, i) => Box(c.ToString(), parent, new Vector3(i - (menu.Length - 1) / 2f, 3.5f, 0), Vector3.one * 0.8f, true, true)).ToArray();
			data.orderScale = new float[menu.Length];
			for (int i = 0; i < data.restrictionList.Length; i++)
				data.restrictionList[i] = new GameDataAlphabetLetterRestrictionClass { letters = new GameObject[0], words = data.words, wordIndexes = Enumerable.Range(0, words.Length).ToArray() };
			return data;
		}

		/// <summary>The alphabet word game: the letter objects, the Hungarian game data "GameData" and the English "GameData en"
		/// (five words each, paired by their pictures; a language after the first is played as the task, while its control button
		/// "Feladat" is pressed) and their manager "GameDataManager" with the letter menus (the first language
		/// entry is the menu, in the order TEALMKR), the drag-and-drop part "DragLogic" (hit plane, hierarchy, bounds, its alphabet control), the word logic
		/// "AlphabetLogic" (XML child 1) with its pool, trays and cube prototype and its control, the alphabet quiz window "WindowAbc"
		/// with the word sounds "szavak_hu" and the pictures' names per language, and the language button "LangButton"; the editor tools. The menu is entered when the service is ready.</summary>
		static LogicDragAndDropAlphabet BuildAlphabet(GameObject root) {
			kCameraControl camera = MainCamera(root);
			GameObject alphabet = Child(root, "Alphabet");
			GameObject letterParent = Child(alphabet, "letters");
			var letters = "ALMKRTEPGDN".ToDictionary(c => c, c => Box(c.ToString(), letterParent, new Vector3(0, -50, 0), Vector3.one * 0.8f, true, true));
			var data = AlphabetData(root, alphabet, "GameData", "hu", new[] { "ALMA", "TEA", "KERT", "KAR", "ELEM" }, "TEALMKR", letters);
			var english = AlphabetData(root, alphabet, "GameData en", "en", new[] { "APPLE", "TEA", "GARDEN", "ARM", "ELEMENT" }, "ADEGLMNPRT", letters);
			var manager = Child(root, "GameDataManager").AddComponent<GameDataManagerAlphabet>();
			manager.gameData = new[] { data, english };
			manager.langId = data.id;
			manager.menus = new[] { data.order[0].transform.parent.gameObject, english.order[0].transform.parent.gameObject };
			manager.menuText = Child(alphabet, "menuText").AddComponent<kText2D>();

			GameObject plane = Box("HitPlane", alphabet, new Vector3(0, 0, 5), new Vector3(40, 0.01f, 40), true, true);
			plane.renderer.enabled = false;
			plane.layer = 8;
			var hierarchy = alphabet.AddComponent<DragAndDropHierarchy>();
			hierarchy.meshParent = Child(alphabet, "meshParent"); hierarchy.clickParent = Child(alphabet, "clickParent");
			var bounds = Box("Bounds", alphabet, new Vector3(0, 0, 9), new Vector3(10, 0.1f, 4), false, false).AddComponent<DragAndDropBounds>();
			GameObject dragGo = Child(root, "DragLogic");
			var drag = dragGo.AddComponent<LogicDragAndDrop>();
			drag.xmlChildIndex = 2; drag.mainCamera = camera; drag.settings.hitPlane = plane;
			drag.settings.bounds = new[] { bounds };
			drag.settings.moveCamera = false;
			var dragControl = dragGo.AddComponent<LogicControlDragAndDropAlphabet>();
			dragControl.logic = drag; dragControl.dragAndDropHierarchy = hierarchy;

			GameObject windowGo = Child(root, "WindowAbc");
			var window = windowGo.AddComponent<WindowQuizAlphabet>();
			window.Reset();
			window.enabled = false;
			window.top = 480;
			window.xmlChildIndex = 1; window.imageLoader = windowGo.AddComponent<ImageLoader>(); window.noImage = new Texture2D(64, 64);
			GameObject sounds = Child(alphabet, "szavak_hu");
			GameObject alma = Child(sounds, "alma");
			alma.AddComponent<AudioSource>();
			alma.AddComponent<ExternalAudio>().fileName = "narration";
			window.externalSzavak = new[] { sounds, Child(alphabet, "szavak_en") };
			window.gameDataManager = manager;
			window.psData = Child(alphabet, "pictures").AddComponent<PictureSoundDataAlphabet>();
			window.psData.noLangWords = data.words.Select((w, i) => new NoLangWordClassAlphabet { names = new[] { w.name, english.words[i].name } }).ToArray();

			GameObject logicGo = Child(root, "AlphabetLogic");
			var logic = logicGo.AddComponent<LogicDragAndDropAlphabet>();
			logic.xmlChildIndex = 1; logic.menuGameCamera = logic.puzzleFeladatGameCamera = camera.camera;
			logic.gameDataManager = manager; logic.gameData = data; logic.dragAndDropHierarchy = hierarchy;
			logic.logicControlDragAndDrop = dragControl; logic.windowQuizAlphabet = window;
			logic.logicBetuKeresoAlphabet = Child(alphabet, "BetuKereso").AddComponent<LogicBetuKeresoAlphabet>();
			dragControl.logicAlphabet = logic; manager.logicDragAndDropAlphabet = logic; data.logicDragAndDropAlphabet = logic;
			manager.logicBetuKeresoAlphabet = logic.logicBetuKeresoAlphabet;
			manager.logicKezdoBetukAlphabet = Child(alphabet, "KezdoBetuk").AddComponent<LogicKezdoBetukAlphabet>();
			logic.gamePool = Child(alphabet, "gamePool");
			logic.gamePool.transform.position = new Vector3(0, -20, 0);
			logic.gameReferences = Child(alphabet, "gameReferences");
			logic.gameReferences.transform.position = new Vector3(0, 0, 8);
			logic.trayContainer = Child(alphabet, "trayContainer");
			logic.trayContainer.transform.position = new Vector3(0, 0, 3);
			logic.tray = Box("tray", logic.trayContainer, new Vector3(0, 0, 3), new Vector3(1, 0.1f, 1), false, true);
			logic.tray.SetActive(false);
			logic.cubePrototype = Box("proto", alphabet, new Vector3(0, -50, 0), Vector3.one * 0.8f, false, false);
			logic.camera1 = (kCameraOrbit)camera;
			logicGo.AddComponent<LogicControl>().logic = logic;
			Child(root, "LangButton").AddComponent<SetLanguageScriptAlphabet>();
			BuildAlphabetEditorTools(root, data, window);
			return logic;
		}

		/// <summary>The quiz windows: "Scale" (its title from XML child 0; a content script gives its question and state),
		/// "TortTopoCsatak" (its content from its WindowInfo), and the quiz windows "Idospiral" and "Urgevar", each run by its control
		/// on the question group of XML child 1 (the logic in its child), started as a content script does (`send NAME DoEnterLogic true`).</summary>
		static void BuildQuizWindows(GameObject root) {
			var scale = Child(root, "Scale").AddComponent<WindowQuizScale>();
			scale.Reset();
			scale.enabled = false;
			GameObject tort = Child(root, "TortTopoCsatak");
			var info = tort.AddComponent<WindowInfo>();
			info.text = "A törtek összeadása";
			var tortWindow = tort.AddComponent<WindowQuizTortTopoCsatak>();
			tortWindow.Reset();
			tortWindow.enabled = false;
			tortWindow.windowInfo = info;
			tortWindow.left = 350;
			Quiz(Child(root, "Idospiral").AddComponent<WindowQuizIdospiral>(), 700);
			Quiz(Child(root, "Urgevar").AddComponent<WindowQuizUrgevar>(), 700);
		}

		/// <summary>A quiz window run by its control (four questions in random order, going on 2 s after an answer or at Next)
		/// over a quiz logic in its child.</summary>
		static LogicControl Quiz(WindowQuiz window, int left) {
			window.Reset();
			window.enabled = false;
			window.left = left;
			var control = window.gameObject.AddComponent<LogicControl>();
			control.windowQuiz = window;
			control.enterOnStart = false;
			control.scores.maxQuestion = 4;
			control.autoContinueDelay = 2f;
			control.logic = Child(window.gameObject, window.name + " Logic").AddComponent<Logic>();
			control.logic.xmlChildIndex = 1;
			return control;
		}
	}
}
