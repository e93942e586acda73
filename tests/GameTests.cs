using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>Drag-and-drop and alphabet games (issue 13), chemistry game, shadow puzzle and shape floor (issue 14), each in a scene
	/// built from the first commit's components under the sample project's service scene.</summary>
	public class GameTests {

		static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, bool collider, bool renderer) {
			var go = new GameObject(name);
			go.transform.parent = parent; go.transform.position = position; go.transform.localScale = size;
			if (collider) go.AddComponent<BoxCollider>();
			if (renderer) {
				go.AddComponent<MeshFilter>();
				go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
			}
			return go;
		}

		static Vector2 Screen(Vector3 world) {
			Vector3 p = k.cameraManager.GetCurrentCamera().camera.WorldToScreenPoint(world);
			return new Vector2(p.x, p.y);
		}

		static void Mouse(Vector2 p) { Input.SetMousePosition(new Vector3(p.x, p.y, 0)); }

		/// <summary>Holds the button on a still cursor, then moves it over ten frames and lets go after a rest, as a hand drags.</summary>
		static void Drag(Vector3 from, Vector3 to, Action<int> step = null) {
			Vector2 a = Screen(from), b = Screen(to);
			Mouse(a);
			World.Frames(1);
			Input.SetMouseButton(0, true);
			World.Frames(1);
			for (int s = 1; s <= 10; s++) {
				Mouse(Vector2.Lerp(a, b, s / 10f));
				World.Frames(1);
				if (step != null) step(s);
			}
			World.Frames(10);
			Input.SetMouseButton(0, false);
			World.Frames(2);
		}

		/// <summary>Drags the item by a point of it that the cursor reaches first (the others may hide part of it), so that it ends at
		/// the given place: the item follows the cursor's point on the floor plane.</summary>
		static void DragItem(DragAndDropClick item, Vector3 to, Action<int> step = null) {
			var camera = k.cameraManager.GetCurrentCamera().camera;
			Bounds b = item.collider.bounds;
			var floor = new Plane(Vector3.up, Vector3.zero);
			foreach (float fx in new[] { 0.5f, 0.2f, 0.8f })
				foreach (float fz in new[] { 0.2f, 0.5f, 0.8f }) {
					Vector3 p = new Vector3(Mathf.Lerp(b.min.x, b.max.x, fx), b.max.y, Mathf.Lerp(b.min.z, b.max.z, fz));
					Ray ray = camera.ScreenPointToRay(camera.WorldToScreenPoint(p));
					var first = Physics.RaycastAll(ray, Mathf.Infinity, camera.cullingMask).Where(h => h.collider.gameObject.layer != 8).OrderBy(h => h.distance).FirstOrDefault();
					if (first.collider != item.collider) continue;
					float d;
					floor.Raycast(ray, out d);
					Vector3 grab = ray.GetPoint(d);
					Drag(grab, grab + to - item.transform.parent.position, step);
					return;
				}
			Assert.Fail(item.name + " is hidden");
		}

		/// <summary>A drag-and-drop scene: the hit plane, three items (mesh and click object each) named by the data XML's ids, a bound to share them out over, the window, the logic and its control.</summary>
		static LogicDragAndDrop DragAndDrop(bool moveCamera, bool twoBounds = false) {
			var camera = k.cameraManager.GetCurrentCamera();
			var root = new GameObject("DnD");
			var plane = Box("HitPlane", root.transform, new Vector3(0, 0, 5), new Vector3(40, 0.01f, 40), true, false);
			plane.layer = 8;
			var meshParent = new GameObject("meshParent"); meshParent.transform.parent = root.transform;
			var clickParent = new GameObject("clickParent"); clickParent.transform.parent = root.transform;
			string[] ids = { "alma", "korte", "szilva" };
			for (int i = 0; i < 3; i++) {
				Box(ids[i], meshParent.transform, new Vector3(-2 + 2 * i, 0, 3), Vector3.one * 0.8f, false, true);
				Box(ids[i], clickParent.transform, new Vector3(-2 + 2 * i, 0, 3), Vector3.one * 0.8f, true, false);
			}
			var hierarchy = root.AddComponent<DragAndDropHierarchy>();
			hierarchy.meshParent = meshParent; hierarchy.clickParent = clickParent;
			var bounds = Box("Bounds", root.transform, new Vector3(0, 0, 8), new Vector3(6, 0.1f, 2), false, false).AddComponent<DragAndDropBounds>();
			var window = new GameObject("WindowDnD").AddComponent<WindowDragAndDrop>();
			window.Reset();
			var go = new GameObject("LogicDnD");
			var logic = go.AddComponent<LogicDragAndDrop>();
			logic.xmlChildIndex = 2; logic.mainCamera = camera; logic.windowQuiz = window; logic.settings.hitPlane = plane;
			logic.settings.bounds = new[] { bounds };
			if (twoBounds) logic.settings.bounds = new[] { bounds, Box("Small", root.transform, new Vector3(0, 0, 14), new Vector3(3, 0.1f, 2), false, false).AddComponent<DragAndDropBounds>() };
			logic.settings.moveCamera = moveCamera;
			var control = go.AddComponent<LogicControl>();
			control.logic = logic; control.windowQuiz = window; control.scores.maxQuestion = 3; control.autoContinueDelay = 0.1f;
			World.Frames(5);
			return logic;
		}

		[Fact]
		public void ADragAndDropRoundSharesTheItemsOutAndCountsEachDroppedOnItsPlaceRight() {
			World.Ready();
			var logic = DragAndDrop(false);
			var items = UnityEngine.Object.FindObjectsOfType<DragAndDropClick>();
			Assert.Equal(3, items.Length);
			Assert.All(items, item => Assert.True(item.transform.parent.position.z > 7f && item.GetOcclusion()));
			var window = (WindowDragAndDrop)logic.windowQuiz;
			foreach (var item in items) {
				DragItem(item, item.GetOriginalPosition(), step => { if (step == 5) Assert.Contains("Hol a" + (item.name == "alma" ? "z " : " ") + item.name, World.Screen().Replace("ö", "o")); });
				Assert.Equal(DragAndDropClickPositionState.Correct, item.GetPositionState());
				World.Frames(30);
			}
			Assert.Equal(3, logic.logicControl.scores.scoreRight);
			Assert.True(logic.logicControl.IsFinished());
			World.Frames(3);
			Assert.Contains("Kiváló", World.Screen());
		}

		[Fact]
		public void AnItemDroppedAwayFromItsPlaceStaysWrongAndDraggingAtTheScreenEdgePansTheCamera() {
			World.Ready();
			var logic = DragAndDrop(true);
			var item = UnityEngine.Object.FindObjectsOfType<DragAndDropClick>()[0];
			DragItem(item, item.GetOriginalPosition() + new Vector3(1.5f, 0, 0));
			Assert.Equal(DragAndDropClickPositionState.Wrong, item.GetPositionState());
			Assert.Equal(0, logic.logicControl.scores.scoreRight);
			var camera = k.cameraManager.GetCurrentCamera();
			Vector3 cameraBefore = camera.transform.position, targetBefore = camera.target.position;
			Vector2 a = Screen(item.transform.parent.position);
			Drag(item.transform.parent.position, item.transform.parent.position, step => Mouse(Vector2.Lerp(a, new Vector2(UnityEngine.Screen.width - 5, a.y), step / 10f)));
			Assert.True(camera.transform.position.x > cameraBefore.x + 0.1f);
			Assert.Equal(camera.transform.position.x - cameraBefore.x, camera.target.position.x - targetBefore.x, 3);
		}

		static readonly string[] AlphabetWords = { "ALMA", "TEA", "KERT" };

		/// <summary>An alphabet word game scene: the letter objects, the language's game data and its manager with the letter menu, the
		/// drag-and-drop part (hit plane, hierarchy, bounds, logic and its alphabet control), the word logic with its pool, trays and
		/// cube prototype, and the alphabet quiz window.</summary>
		static LogicDragAndDropAlphabet Alphabet(out GameDataAlphabet data, out GameObject[] menuLetters) {
			var camera = k.cameraManager.GetCurrentCamera();
			var root = new GameObject("Alphabet");
			var letterParent = new GameObject("letters");
			letterParent.transform.parent = root.transform;
			var letters = "ALMKRTE".ToDictionary(c => c, c => Box(c.ToString(), letterParent.transform, new Vector3(0, -50, 0), Vector3.one * 0.8f, true, true));
			var dataGo = new GameObject("GameData");
			dataGo.SetActive(false);
			data = dataGo.AddComponent<GameDataAlphabet>(); data.id = "hu";
			data.words = AlphabetWords.Select(w => new GameDataAlphabetWordClass { name = w.ToLower(), letterObjects = w.Select(c => letters[c]).ToArray() }).ToArray();
			data.imageFlags = AlphabetWords.Select(w => 1).ToArray();
			data.letters = letters.Values.Select(o => new GameDataAlphabetLetterClass { name = o.name, @object = o }).ToArray();
			var menu = new GameObject("menu_hu");
			menuLetters = Enumerable.Range(0, 7).Select(i => Box("menu" + i, menu.transform, new Vector3(-7 + i, 3.5f, 0), Vector3.one * 0.8f, true, false)).ToArray();
			data.order = menuLetters; data.orderScale = new float[7];
			for (int i = 0; i < data.restrictionList.Length; i++)
				data.restrictionList[i] = new GameDataAlphabetLetterRestrictionClass { letters = new GameObject[0], words = data.words, wordIndexes = Enumerable.Range(0, AlphabetWords.Length).ToArray() };
			var managerGo = new GameObject("GameDataManager");
			managerGo.SetActive(false);
			var manager = managerGo.AddComponent<GameDataManagerAlphabet>();
			manager.gameData = new[] { data };
			manager.menus = new[] { menu };
			manager.menuText = new GameObject("menuText").AddComponent<kText2D>();

			var plane = Box("HitPlane", root.transform, new Vector3(0, 0, 5), new Vector3(40, 0.01f, 40), true, false);
			plane.layer = 8;
			var hierarchy = new GameObject("Hierarchy").AddComponent<DragAndDropHierarchy>();
			hierarchy.meshParent = new GameObject("meshParent"); hierarchy.clickParent = new GameObject("clickParent");
			var bounds = Box("Bounds", root.transform, new Vector3(0, 0, 9), new Vector3(10, 0.1f, 4), false, false).AddComponent<DragAndDropBounds>();
			var dragGo = new GameObject("DragLogic");
			dragGo.SetActive(false);
			var drag = dragGo.AddComponent<LogicDragAndDrop>();
			drag.xmlChildIndex = 2; drag.mainCamera = camera; drag.settings.hitPlane = plane;
			drag.settings.bounds = new[] { bounds };
			drag.settings.moveCamera = false;
			var dragControl = dragGo.AddComponent<LogicControlDragAndDropAlphabet>();
			dragControl.logic = drag; dragControl.dragAndDropHierarchy = hierarchy;

			var logicGo = new GameObject("AlphabetLogic");
			logicGo.SetActive(false);
			var logic = logicGo.AddComponent<LogicDragAndDropAlphabet>();
			logic.xmlChildIndex = 1; logic.testMode = true; logic.menuGameCamera = logic.puzzleFeladatGameCamera = camera.camera;
			logic.gameDataManager = manager; logic.gameData = data; logic.dragAndDropHierarchy = hierarchy;
			logic.logicControlDragAndDrop = dragControl;
			logic.logicBetuKeresoAlphabet = new GameObject("BetuKereso").AddComponent<LogicBetuKeresoAlphabet>();
			dragControl.logicAlphabet = logic; manager.logicDragAndDropAlphabet = logic;
			manager.logicBetuKeresoAlphabet = logic.logicBetuKeresoAlphabet;
			manager.logicKezdoBetukAlphabet = new GameObject("KezdoBetuk").AddComponent<LogicKezdoBetukAlphabet>();
			data.logicDragAndDropAlphabet = logic; logic.gamePool = new GameObject("gamePool");
			logic.gamePool.transform.position = new Vector3(0, -20, 0); logic.gameReferences = new GameObject("gameReferences");
			logic.gameReferences.transform.position = new Vector3(0, 0, 8); logic.trayContainer = new GameObject("trayContainer");
			logic.trayContainer.transform.position = new Vector3(0, 0, 3);
			logic.tray = Box("tray", logic.trayContainer.transform, new Vector3(0, 0, 3), new Vector3(1, 0.1f, 1), false, true);
			logic.tray.SetActive(false);
			logic.cubePrototype = Box("proto", root.transform, new Vector3(0, -50, 0), Vector3.one * 0.8f, false, false);
			logic.camera1 = new GameObject("Orbit").AddComponent<kCameraOrbit>(); logic.camera1.zoomDistance = 10;

			var windowGo = new GameObject("WindowAbc");
			windowGo.SetActive(false);
			var window = windowGo.AddComponent<WindowQuizAlphabet>();
			window.Reset();
			window.xmlChildIndex = 1; window.imageLoader = windowGo.AddComponent<ImageLoader>(); window.noImage = new Texture2D(64, 64);
			window.externalSzavak = new[] { new GameObject("szavak_hu") };
			window.gameDataManager = manager; logic.windowQuizAlphabet = window;
			var control = logicGo.AddComponent<LogicControl>(); control.logic = logic;
			foreach (var go in new[] { dataGo, managerGo, dragGo, logicGo, windowGo }) go.SetActive(true);
			k.events.AddToReceivers(managerGo, MessageSendingMethod.Send, false);
			k.events.DoCustomEvent("OnReady", new object[1]);
			World.Frames(2);
			return logic;
		}

		static void ClickAt(Vector3 world) {
			Mouse(Screen(world));
			World.Frames(1);
			Input.SetMouseButton(0, true);
			World.Frames(1);
			Input.SetMouseButton(0, false);
			World.Frames(2);
		}

		[Fact]
		public void TheAlphabetWordGamePlaysTheMenuLettersWordsCubeByCubeOnTheirTraysAndThenOffersTheEvaluation() {
			World.Ready();
			GameDataAlphabet data;
			GameObject[] menuLetters;
			var logic = Alphabet(out data, out menuLetters);
			var hierarchy = logic.dragAndDropHierarchy;
			var window = logic.windowQuizAlphabet;
			ClickAt(menuLetters[2].transform.position);
			Assert.Equal(6, data.selectedIndex);
			World.Frames(3);
			Assert.True(logic.IsActive());
			Assert.Equal(AlphabetWords.Length, logic.maxQuestion);
			for (int word = 0; word < AlphabetWords.Length; word++) {
				Assert.Equal(word + 1, logic.questionIndex);
				string name = AlphabetWords[word];
				Assert.Equal("images/" + name.ToLower() + ".png", window.currentImageURL);
				Assert.Equal(name.Length, logic.trayContainerElements.Length);
				var cubes = hierarchy.clickObjects.Take(name.Length).ToArray();
				Assert.Equal(name, string.Concat(cubes.Select(c => c.transform.parent.name.Substring(1, 1))));
				Assert.True(hierarchy.clickObjects.Length > name.Length);
				foreach (var cube in cubes) {
					DragItem(cube, cube.GetOriginalPosition());
					World.Frames(5);
				}
				Assert.Equal(name.Length, logic.currentWordGoodCharNumber);
				Assert.Contains((word + 1) + "/3", World.Screen());
				World.Frames(60);
			}
			Assert.Equal(QuizButtonState.Evaluate, window.GetButtonState());
			World.Frames(2);
			Assert.Contains("Kiváló", World.Screen());
		}

		[Fact]
		public void TheAlphabetEditorToolsImportTheWordsBuildTheRestrictionListsCloneTheSoundsAndWriteTheWordCsv() {
			World.Fresh();
			Application.isPlaying = false;
			var letterParent = new GameObject("letters");
			var letters = "ALMTE".Select(c => { var o = new GameObject(c.ToString()); o.transform.parent = letterParent.transform; return o; }).ToArray();
			Func<string, string> word = w => string.Join(",", w.Select(c => "klikk_" + c));
			var dataGo = new GameObject("GameData");
			dataGo.SetActive(false);
			var data = dataGo.AddComponent<GameDataAlphabet>(); data.objectsParent = letterParent;
			data.editorXML = new TextAsset("<data><szavak>" +
				"<w nolang_obj=\"alma\" nolang_image=\"1\" nolang_word=\"" + word("ALMA") + "\" />" +
				"<w nolang_obj=\"tea\" nolang_image=\"0\" nolang_word=\"" + word("TEA") + "\" />" +
				"<w nolang_obj=\"tel\" nolang_image=\"1\" nolang_word=\"" + word("TEL") + "\" /></szavak></data>");
			data.logicDragAndDropAlphabet = new GameObject("AlphabetLogic").AddComponent<LogicDragAndDropAlphabet>();
			data.order = "TEALM".Select(c => letters.First(o => o.name == c.ToString())).ToArray();
			var pictures = dataGo.AddComponent<PictureSoundDataAlphabet>();
			pictures.editorXML = new TextAsset("<data><kepek><w nolang_image=\"alma\" en=\"apple\" /><w nolang_image=\"tea\" en=\"tea\" /></kepek></data>");
			pictures.editorUpdate = true;
			var soundParent = new GameObject("szavak_hu");
			var proto = new GameObject("proto");
			proto.transform.parent = soundParent.transform;
			proto.AddComponent<AudioSource>();
			proto.AddComponent<ExternalAudio>();
			var loader = new GameObject("Loader").AddComponent<MultiLanguageLoaderAlphabet>();
			loader.soundProto = proto; loader.szoHangok = new TextAsset("alma.wav\nteA.wav");
			loader.wordsToMultiLanguage = new TextAsset("alma;apple\r\ntea;tea\r\ntel;phone\r\n".TrimEnd());
			dataGo.SetActive(true);
			World.Frames(1);
			Assert.Equal(new[] { "alma", "tea", "tel" }, data.words.Select(w => w.name));
			Assert.Equal(new[] { 1, 0, 1 }, data.imageFlags);
			Assert.Equal("TEL", string.Concat(data.words[2].letterObjects.Select(o => o.name)));
			var a = data.letters.First(l => l.name == "A");
			Assert.Equal(new[] { "A", null, "__A", "___A" }, a.wordList.Select(w => w == null ? null : w.name));
			Assert.Equal(new[] { 0, 1 }, a.wordList[2].wordIndexes.Concat(a.wordList[3].wordIndexes).OrderBy(i => i));
			Assert.Equal(new[] { "apple", "tea" }, pictures.noLangWords.Select(w => w.names[1]));
			// the editor's serializer gives the empty slots their empty lists when the scene is saved
			foreach (var letter in data.letters)
				for (int i = 0; i < letter.wordList.Length; i++) if (letter.wordList[i] == null) letter.wordList[i] = new GameDataAlphabetWordListClass();
			data.selectedIndex = 4; data.createRestrictionDatabase = true; loader.executeSoundLoad = true;
			loader.executeWordLetterLoad = true;
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "HtmlData", "data"));
			World.Frames(1);
			Func<int, string> words = n => string.Join(" ", data.restrictionList[n - 1].words.Select(w => w.name).OrderBy(w => w));
			Assert.Equal(new[] { "", "", "tea", "tea tel", "alma tea tel" }, Enumerable.Range(1, 5).Select(words));
			Assert.Equal("TEAL", string.Concat(data.restrictionList[3].letters.Select(o => o.name)));
			Assert.Equal(new[] { "alma", "teA" }, loader.soundNames);
			var clone = soundParent.transform.Find("teA");
			Assert.Equal("szavak/teA", clone.GetComponent<ExternalAudio>().fileName);
			Assert.Equal("apple;1;a;p;p;l;e;1\ntea;1;t;e;a;;;0\nphone;1;p;h;o;n;e;0\n",
				File.ReadAllText(Path.Combine(Application.dataPath, "HtmlData", "data", "szavak_angol_jav.csv")));
		}

		[Fact]
		public void TheAlphabetDataFollowsTheLanguageByIdAndTheMenuShowsTheWordCountOfTheHoveredLetters() {
			World.Ready();
			GameDataAlphabet hu;
			GameObject[] menuLetters;
			var logic = Alphabet(out hu, out menuLetters);
			var manager = logic.gameDataManager;
			var enGo = new GameObject("GameData en");
			var en = enGo.AddComponent<GameDataAlphabet>(); en.id = "en";
			var enMenu = new GameObject("menu_en");
			manager.gameData = new[] { hu, en };
			manager.menus = new[] { manager.menus[0], enMenu };
			hu.restrictionList[6].words = hu.words.Take(2).ToArray();
			Mouse(Screen(menuLetters[1].transform.position));
			World.Frames(2);
			Assert.Equal(0, manager.gameDataIndex);
			Assert.False(enMenu.activeSelf);
			Assert.Equal("(2)", manager.menuText.text);
			Assert.Equal(1.2f, hu.orderScale[6]);
			var window = logic.windowQuizAlphabet; window.psData = new GameObject("pictures").AddComponent<PictureSoundDataAlphabet>();
			window.psData.noLangWords = new[] { new NoLangWordClassAlphabet { names = new[] { "alma", "apple" } } };
			k.events.AddToReceivers(logic.gameObject, MessageSendingMethod.Send, false);
			new GameObject("language").AddComponent<SetLanguageScriptAlphabet>().SetLanguage("en");
			World.Until(() => manager.langId == "en");
			World.Frames(1);
			Assert.Same(en, manager.GetCurrentGameData());
			Assert.Equal(1, manager.gameDataIndex);
			Assert.True(enMenu.activeSelf);
			Assert.False(manager.menus[0].activeSelf);
			window.LoadCurrentQuestionImage("apple");
			Assert.Equal("images/alma.png", window.currentImageURL);
		}

		/// <summary>A chemistry scene: three atoms (two H, one O) with their labels, the brush cursor, the side menu's GUITextures and
		/// the type icons, the evaluation window and the game.</summary>
		static ChemGame Chem(out GameObject[] atoms) {
			var camera = k.cameraManager.GetCurrentCamera();
			new GameObject("Evaluate").AddComponent<ChemGameEvaluate>().Reset();
			var root = new GameObject("Chem");
			root.SetActive(false);
			var atomsParent = new GameObject("atoms");
			var texts = new GameObject("texts");
			var cursor = new GameObject("cursor");
			Box("cursorPlane", cursor.transform, new Vector3(0, 0, -5), Vector3.one * 0.1f, false, true);
			Box("cursorPlaneColor", cursor.transform, new Vector3(0, 0, -4.4f), Vector3.one * 0.1f, false, true);
			string[] names = { "H1", "H2", "O1" };
			Vector3[] positions = { new Vector3(-2, 0, 3), new Vector3(2, 0, 3), new Vector3(0, 0, 3) };
			var objects = atoms = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				atoms[i] = Box(names[i], atomsParent.transform, positions[i], Vector3.one, true, true);
				Box("t" + names[i], texts.transform, positions[i] + Vector3.up * 0.2f, Vector3.one * 0.1f, false, true);
			}
			var chem = root.AddComponent<ChemGame>();
			chem.gameCamera = camera; chem.atomsParent = atomsParent; chem.textsParent = texts; chem.cursorObj = cursor;
			chem.XMLChildNum = 3; chem.controls = new ChemGameControlClass();
			chem.blinkCurveRight = chem.blinkCurveWrong = AnimationCurve.Linear(0, 0, 1, 1);
			var menu = chem.menuHandler;
			var menuRoot = new GameObject("menu");
			Func<string, GUITexture> texture = n => { var g = new GameObject(n); g.transform.parent = menuRoot.transform; return g.AddComponent<GUITexture>(); };
			menu.window = texture("window"); menu.header = texture("header"); menu.body = texture("body"); menu.footer = texture("footer");
			menu.icon = texture("icon"); menu.evaluate = texture("evaluate");
			menu.evaluate.gameObject.AddComponent<GUIText>();
			menu.evaluate.gameObject.AddComponent<GUITextBlink>();
			var types = new[] { new AtomTypeContainerClass { name = "H", color = Color.white }, new AtomTypeContainerClass { name = "O", color = Color.red } };
			menu.items = new IconHandler[2];
			for (int t = 0; t < 2; t++) {
				var g = texture("item" + t).gameObject; g.transform.position = new Vector3(0.05f, 0.8f - 0.1f * t, 0);
				g.AddComponent<GUIText>();
				var icon = g.AddComponent<IconHandler>();
				icon.label = types[t].name; icon.atomContainerTypeID = t; icon.logic = chem; icon.color = types[t].color;
				menu.items[t] = types[t].iconHandler = icon;
			}
			Func<int, AtomContainerClass> atom = i => new AtomContainerClass { atomObj = objects[i], textObj = texts.transform.GetChild(i).gameObject, typeID = i / 2 };
			types[0].atoms = new[] { atom(0), atom(1) };
			types[1].atoms = new[] { atom(2) };
			chem.gameData = types;
			k.events.AddToReceivers(root, MessageSendingMethod.Send, false);
			root.SetActive(true);
			World.Frames(3);
			return chem;
		}

		[Fact]
		public void AChemistryRoundRevealsTheAtomsOfThePickedTypeMarksAWrongPickAndEvaluatesAtTheEnd() {
			World.Ready();
			GameObject[] atoms;
			var chem = Chem(out atoms); chem.controls.play = true;
			World.Frames(3);
			Assert.True(chem.isPlaying);
			Assert.Equal(3, chem.atomCount);
			var evaluate = chem.menuHandler.evaluate;
			ClickAt(atoms[0].transform.position);
			Assert.Equal(1, chem.revealedCount);
			Assert.Equal("Helyes", evaluate.GetComponent<GUIText>().text);
			ClickAt(atoms[2].transform.position);
			Assert.Equal(1, chem.revealedCount);
			Assert.Equal("Hibás", evaluate.GetComponent<GUIText>().text);
			var icon = chem.menuHandler.items[1].GetComponent<GUITexture>();
			Mouse(icon.GetScreenRect().center);
			Input.PressMouseButton(0);
			World.Frames(2);
			Assert.Equal(1, chem.selectedTypeID);
			ClickAt(atoms[2].transform.position);
			World.Frames(40);
			chem.selectedTypeID = 0;
			ClickAt(atoms[1].transform.position);
			World.Frames(40);
			Assert.Equal(3, chem.revealedCount);
			Assert.False(chem.isPlaying);
			Assert.Equal("Vége, értékelés", evaluate.GetComponent<GUIText>().text);
			World.Frames(3);
			Assert.Contains("Jó", World.Screen());
			Assert.Contains("2", World.Screen());
			World.Click("Újra");
			World.Frames(2);
			Assert.True(chem.isPlaying);
			Assert.Equal(0, chem.revealedCount);
		}

		[Fact]
		public void TickingATypesUpdateInTheEditorRebuildsItsAtomsBondsLabelsAndColourFromTheScene() {
			World.Ready();
			GameObject[] atoms;
			var chem = Chem(out atoms); Application.isPlaying = false;
			var rod = Box("rod", atoms[1].transform, atoms[1].transform.position + Vector3.right * 0.5f, Vector3.one * 0.2f, false, true);
			Box("second child", atoms[1].transform, atoms[1].transform.position, Vector3.one * 0.2f, false, false);
			Box("far label", chem.textsParent.transform, atoms[1].transform.position + Vector3.up * 3, Vector3.one * 0.1f, false, true);
			var blue = new Color(0, 0, 1, 1);
			foreach (var atom in atoms.Take(2)) atom.renderer.sharedMaterial.color = blue;
			var h = chem.gameData[0];
			h.atoms = new AtomContainerClass[0]; h.iconHandler.color = Color.black; h.update = true;
			World.Frames(1);
			Assert.False(h.update);
			Assert.Equal(new[] { "H1", "H2" }, h.atoms.Select(a => a.atomObj.name));
			Assert.Null(h.atoms[0].rodObj);
			Assert.Same(rod, h.atoms[1].rodObj);
			Assert.Equal(new[] { "tH1", "tH2" }, h.atoms.Select(a => a.textObj.name));
			Assert.Equal(blue, h.color);
			Assert.Equal(blue, h.iconHandler.color);
			Assert.Single(chem.gameData[1].atoms);
		}

		[Fact]
		public void AShadowPuzzlePieceDraggedNearItsPlaceSnapsOntoTheGridAndSolvesTheLayout() {
			World.Ready(root => World.AddCamera<kCameraFixed>(root, "Puzzle Camera", new Vector3(6, 2, -10)));
			k.cameraManager.Match("Puzzle Camera");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			var root = new GameObject("Puzzle");
			root.SetActive(false);
			var logicGo = new GameObject("PuzzleLogic"); logicGo.transform.parent = root.transform;
			var logic = logicGo.AddComponent<ShadowPuzzleLogic>(); logic.gameCamera = k.cameraManager.GetCurrentCamera();
			Func<string, bool, Rigidbody> reference = (n, kinematic) => { var g = new GameObject(n); g.transform.parent = root.transform;
			var body = g.AddComponent<Rigidbody>(); body.isKinematic = kinematic; return body; };
			logic.referenceKinematicRigidBody = reference("kinematic", true);
			// the stand-in moves no dynamic bodies, so the pieces stay kinematic and are placed at their smoothed target
			logic.referenceDynamicRigidBody = reference("dynamic", true); logic.referenceFreeRigidBody = reference("free", true);
			var layoutGo = new GameObject("Layout0"); layoutGo.transform.parent = root.transform;
			var grid = Box("grid", layoutGo.transform, new Vector3(0, -1, 3), new Vector3(4, 1, 4), true, true);
			grid.layer = 8;
			var gridElement = grid.AddComponent<PuzzleElement>(); gridElement.stable = true;
			gridElement.surfaces.upper = new[] { new Vector3(0, 0.5f, 0) };
			var piece = Box("piece", layoutGo.transform, new Vector3(3, 0, 3), Vector3.one, true, true); piece.layer = 8;
			var element = piece.AddComponent<PuzzleElement>();
			element.surfaces.lower = new[] { new Vector3(0, -0.5f, 0) };
			piece.AddComponent<Rigidbody>().isKinematic = true;
			var target = Box("piece", layoutGo.transform, new Vector3(0, 0, 3), Vector3.one, false, true); target.layer = 9;
			target.AddComponent<PuzzleElement>();
			var layout = layoutGo.AddComponent<PuzzleLayoutData>();
			logic.field = logicGo.AddComponent<ShadowPuzzleField>(); logic.field.gridPuzzleElement = gridElement;
			logic.pieces = logicGo.AddComponent<ShadowPuzzlePieces>();
			logic.pieces.layoutParents = new[] { layout };
			gridElement.puzzleLayoutData = element.puzzleLayoutData = layout;
			root.SetActive(true);
			World.Frames(2);
			Assert.Equal(3, layout.puzzleElements.Length);
			Drag(piece.transform.position, new Vector3(0.3f, 0, 3.2f), step => { if (step == 1) Assert.Same(piece, logic.clickHandler.selectedElement); });
			World.Frames(30);
			Assert.True(Vector3.Distance(new Vector3(0, 0, 3), piece.transform.position) < 0.05f);
			Assert.True(element.stable);
			Assert.False(logic.solved);
			// the check a resting piece makes when it turns kinematic
			logic.CheckInPlace();
			Assert.True(element.inPlace);
			Assert.True(logic.solved);
		}

		[Fact]
		public void AShortClickOnTheShapeGamesFloorReachesItsLogicButAHoldOrADragDoesNot() {
			World.Ready();
			var logic = new GameObject("Shapes").AddComponent<LogicAlakzatokKirakasa>();
			var floor = Box("floor", null, new Vector3(0, 0, 3), new Vector3(10, 0.1f, 10), true, false);
			floor.AddComponent<FloorHandlerAlakzatokKirakasa>();
			World.Frames(2);
			Vector2 p = Screen(floor.transform.position);
			Func<int, Vector2, bool> press = (frames, moved) => {
				logic.lastClickedFloor = null; logic.selectedShape = logic.gameObject;
				Mouse(p);
				World.Frames(1);
				Input.SetMouseButton(0, true);
				World.Frames(frames);
				Mouse(p + moved);
				Input.SetMouseButton(0, false);
				World.Frames(2);
				return logic.lastClickedFloor == floor && logic.selectedShape == null;
			};
			Assert.True(press(1, Vector2.zero));
			Assert.False(press(15, Vector2.zero));
			Assert.False(press(1, new Vector2(30, 0)));
			// a press that leaves the floor (OnMouseExit) and comes back is no click
			logic.lastClickedFloor = null;
			Mouse(p);
			World.Frames(1);
			Input.SetMouseButton(0, true);
			World.Frames(1);
			Mouse(new Vector2(5, 5));
			World.Frames(1);
			Mouse(p);
			Input.SetMouseButton(0, false);
			World.Frames(2);
			Assert.Null(logic.lastClickedFloor);
		}

		[Fact]
		public void TheItemsAreSharedOutOverTheBoundsByTheirVolume() {
			World.Ready();
			var logic = DragAndDrop(false, true);
			var places = UnityEngine.Object.FindObjectsOfType<DragAndDropClick>().Select(item => item.transform.parent.position.z).ToArray();
			Assert.Equal(2, places.Count(z => z > 6.9f && z < 9.1f));
			Assert.Equal(1, places.Count(z => z > 12.9f && z < 15.1f));
		}

		[Fact]
		public void HoveringAnAtomPreviewsTheBrushAndEndingEarlyCountsTheUnrevealedAtomsWrong() {
			World.Ready();
			GameObject[] atoms;
			var chem = Chem(out atoms); chem.controls.play = true;
			World.Frames(3);
			Mouse(Screen(atoms[1].transform.position));
			World.Frames(30);
			float preview = atoms[1].renderer.material.GetFloat("_Fill");
			Assert.InRange(preview, 0.35f, 0.41f);
			Assert.Equal(0f, atoms[0].renderer.material.GetFloat("_Fill"));
			ClickAt(atoms[0].transform.position);
			World.Frames(40);
			Assert.InRange(atoms[1].renderer.material.GetFloat("_Fill"), 0f, preview * 0.7f);
			chem.controls.end = true;
			World.Frames(3);
			Assert.False(chem.isPlaying);
			Assert.False(chem.controls.end);
			Assert.Contains("Elégséges", World.Screen());
		}
	}
}
