/*
 * Plays the sample and abc projects' games through the host by simulated pointer input, and checks
 * game state and on-screen text after each step. Each test begins with World.Ready or World.Edit,
 * which rebuilds the scene. After that the helpers share the current camera from k.cameraManager
 * and the global Input mouse state. ScreenPoint turns world points into the bottom-left pixel
 * coordinates that Mouse, Drag and ClickAt feed to Input. DragItem picks a visible point on an
 * item by raycasting, then hands Drag a start and end on a horizontal plane so that the item's
 * parent lands at the wanted x and z. Commands sent through Host.Program.Run give coordinates with
 * y counted from the top, so tests flip y with Screen.height for those.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The games of the sample projects' scenes as the host builds them: chemistry, drag and drop, the shadow puzzle and
	/// the shape floor in "sample", the alphabet game in "abc"; played by the pointer as a hand plays them.</summary>
	public class GameTests {

		/// <summary>
		/// GameObject.Find searches only active objects; when the name is missing it returns null,
		/// so the test fails with a null reference rather than an assertion message.
		/// </summary>
		static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

		static Vector2 ScreenPoint(Vector3 world) {
			// WorldToScreenPoint returns pixels counted from the bottom-left, with depth in z; the
			// depth is dropped.
			Vector3 p = k.cameraManager.GetCurrentCamera().camera.WorldToScreenPoint(world);
			return new Vector2(p.x, p.y);
		}

		/// <summary>
		/// Takes the same bottom-left pixel coordinates that ScreenPoint returns; z is always 0.
		/// </summary>
		static void Mouse(Vector2 p) { Input.SetMousePosition(new Vector3(p.x, p.y, 0)); }

		/// <summary>Holds the button on a still cursor, then moves it over ten frames and lets go after a rest, as a hand drags.</summary>
		static void Drag(Vector3 from, Vector3 to, Action<int> step = null) {
			Vector2 start = ScreenPoint(from), end = ScreenPoint(to);
			// The cursor rests one frame over the start before the press, so the press is handled
			// over the object under it.
			Mouse(start);
			World.Frames(1);
			Input.SetMouseButton(0, true);
			World.Frames(1);
			// Ten moves, each to s/10 of the way; for example step 5 sits halfway. The optional
			// step callback runs after that move's frame has passed, and it may move the cursor
			// again.
			for (int s = 1; s <= 10; s++) {
				Mouse(Vector2.Lerp(start, end, s / 10f));
				World.Frames(1);
				if (step != null) step(s);
			}
			// The button stays held ten frames at the last position before release; then two
			// frames let the release be handled.
			World.Frames(10);
			Input.SetMouseButton(0, false);
			World.Frames(2);
		}

		/// <summary>Drags the item by a point of it that the cursor reaches first (the others may hide part of it), so that it ends at
		/// the given place (its height kept): the item follows the cursor's point on the hit plane's top, which is moved to it.</summary>
		static void DragItem(LogicDragAndDrop logic, DragAndDropClick item, Vector3 to, Action<int> step = null) {
			var camera = k.cameraManager.GetCurrentCamera().camera;
			Bounds b = item.collider.bounds;
			// A horizontal plane at the parent's height raised by half the hit plane collider's
			// height. Grab points are taken on this plane, so the drag offset is measured at the
			// height the item is dragged on.
			var floor = new Plane(Vector3.up, item.transform.parent.position + Vector3.up * logic.settings.hitPlane.collider.bounds.extents.y);
			// Nine sample points on the top face of the item's bounds. The middle column (fx 0.5)
			// is tried first, then 0.2 and 0.8, each with fz 0.2, 0.5 and 0.8.
			foreach (float fx in new[] { 0.5f, 0.2f, 0.8f })
				foreach (float fz in new[] { 0.2f, 0.5f, 0.8f }) {
					Vector3 p = new Vector3(Mathf.Lerp(b.min.x, b.max.x, fx), b.max.y, Mathf.Lerp(b.min.z, b.max.z, fz));
					Ray ray = camera.ScreenPointToRay(camera.WorldToScreenPoint(p));
					// Nearest hit along the ray, skipping the hit plane. When nothing is hit,
					// FirstOrDefault gives a default RaycastHit whose collider is null, so the
					// point is skipped below.
					var first = Physics.RaycastAll(ray, Mathf.Infinity, camera.cullingMask).Where(h => h.collider.gameObject != logic.settings.hitPlane).OrderBy(h => h.distance).FirstOrDefault();
					if (first.collider != item.collider) continue;
					float d;
					// The return value is ignored; d is the distance along the ray to the plane.
					floor.Raycast(ray, out d);
					Vector3 grab = ray.GetPoint(d);
					// The grab point moves by the item's x/z offset with y zeroed. For example,
					// with the parent at (0,0,8) and a target of (0,0,9.5), the cursor moves by
					// (0,0,1.5) on the plane.
					Drag(grab, grab + Vector3.Scale(to - item.transform.parent.position, new Vector3(1, 0, 1)), step);
					return;
				}
			// Reached only when every sample point's first hit was some other collider.
			Assert.Fail(item.name + " is hidden");
		}

		/// <summary>Points at the place a frame before a short press there, as a hand clicks.</summary>
		static void ClickAt(Vector2 screen) {
			// The cursor rests one frame before the press; the button is then held for exactly one
			// frame, and two frames follow the release.
			Mouse(screen);
			World.Frames(1);
			Input.SetMouseButton(0, true);
			World.Frames(1);
			Input.SetMouseButton(0, false);
			World.Frames(2);
		}

		static void ClickAt(Vector3 world) { ClickAt(ScreenPoint(world)); }

		[Fact]
		public void ADragAndDropRoundSharesTheItemsOutAndCountsEachDroppedOnItsPlaceRight() {
			World.Ready();
			var logic = Find<LogicDragAndDrop>("LogicDnD");
			var items = UnityEngine.Object.FindObjectsOfType<DragAndDropClick>();
			Assert.Equal(3, items.Length);
			// All three items start beyond z = 7 and report occlusion before any drag.
			Assert.All(items, item => Assert.True(item.transform.parent.position.z > 7f && item.GetOcclusion()));
			// A drop 1.5 units off the original place must be marked Wrong and must not raise the
			// right-answer score.
			DragItem(logic, items[0], items[0].GetOriginalPosition() + new Vector3(0, 0, 1.5f));
			Assert.Equal(DragAndDropClickPositionState.Wrong, items[0].GetPositionState());
			Assert.Equal(0, logic.logicControl.scores.scoreRight);
			foreach (var item in items) {
				// Halfway through each drag (step 5) the screen must show the prompt with the
				// item's name. For "alma" the expected text has "az" instead of "a", and "ö" is
				// replaced by "o" before the comparison.
				DragItem(logic, item, item.GetOriginalPosition(), step => { if (step == 5) Assert.Contains("Hol a" + (item.name == "alma" ? "z " : " ") + item.name, World.Screen().Replace("ö", "o")); });
				Assert.Equal(DragAndDropClickPositionState.Correct, item.GetPositionState());
				// Thirty frames between drops let each drop be processed before the next drag
				// starts.
				World.Frames(30);
			}
			Assert.Equal(3, logic.logicControl.scores.scoreRight);
			Assert.True(logic.logicControl.IsFinished());
			World.Frames(3);
			Assert.Contains("Kiváló", World.Screen());
		}

		[Fact]
		public void DraggingAtTheScreenEdgePansTheCameraAndItsTarget() {
			World.Ready();
			var logic = Find<LogicDragAndDrop>("LogicDnD");
			// Edge panning happens only with moveCamera on, so it is switched on after the scene
			// is ready.
			logic.settings.moveCamera = true;
			var item = UnityEngine.Object.FindObjectsOfType<DragAndDropClick>()[0];
			var camera = k.cameraManager.GetCurrentCamera();
			Vector3 cameraBefore = camera.transform.position, targetBefore = camera.target.position;
			Vector2 start = ScreenPoint(item.transform.parent.position);
			// Start and end are the same point, so Drag's own moves keep the cursor still. The
			// callback then moves it toward 5 px from the right edge; at step 10 it reaches
			// Screen.width - 5 and stays there through Drag's ten held frames.
			Drag(item.transform.parent.position, item.transform.parent.position, step => Mouse(Vector2.Lerp(start, new Vector2(Screen.width - 5, start.y), step / 10f)));
			Assert.True(camera.transform.position.x > cameraBefore.x + 0.1f);
			// The camera and its target must pan by the same x, to three decimals.
			Assert.Equal(camera.transform.position.x - cameraBefore.x, camera.target.position.x - targetBefore.x, 3);
		}

		[Fact]
		public void TheItemsAreSharedOutOverTheBoundsByTheirVolume() {
			// Runs before the game starts. It adds a second, smaller bound centred at z = 14 next
			// to the scene's first bound.
			World.Ready(root => {
				var logic = root.transform.Find("LogicDnD").GetComponent<LogicDragAndDrop>();
				var small = new GameObject("Small").AddComponent<DragAndDropBounds>();
				small.transform.position = new Vector3(0, 0, 14);
				small.transform.localScale = new Vector3(3, 0.1f, 2);
				logic.settings.bounds = new[] { logic.settings.bounds[0], small };
			});
			var places = UnityEngine.Object.FindObjectsOfType<DragAndDropClick>().Select(item => item.transform.parent.position.z).ToArray();
			// Two of the three items land in the first bound's z range (about 7–9) and one lands
			// in the small bound's range (about 13–15).
			Assert.Equal(2, places.Count(z => z > 6.9f && z < 9.1f));
			Assert.Equal(1, places.Count(z => z > 12.9f && z < 15.1f));
		}

		/// <summary>Shares that round to more items than there are (two equal bounds, three items) or fewer (three equal bounds, four
		/// items, the fourth a copy of the last) still place every item in a bound.</summary>
		[Fact]
		public void EveryItemEndsInABoundWhenTheRoundedSharesMissTheItemCount() {
			// With 2 bounds there are three items over two equal bounds; with 3 bounds a fourth
			// item is added, giving four items over three equal bounds.
			foreach (int count in new[] { 2, 3 }) {
				World.Ready(root => {
					var logic = root.transform.Find("LogicDnD").GetComponent<LogicDragAndDrop>();
					var first = logic.settings.bounds[0];
					// Index 0 keeps the scene's bound; every other slot is a copy of it. The
					// bounds are then placed 3 units apart at z = 8, 11, 14.
					logic.settings.bounds = Enumerable.Range(0, count).Select(i => i == 0 ? first : UnityEngine.Object.Instantiate(first.gameObject).GetComponent<DragAndDropBounds>()).ToArray();
					for (int i = 0; i < count; i++) logic.settings.bounds[i].transform.position = new Vector3(0, 0, 8 + 3 * i);
					// This returns from the setup lambda only, so the fourth item is added only in
					// the three-bound round.
					if (count < 3) return;
					// maxQuestion is raised to 4 and the third child of each parent is copied,
					// giving both a fourth click object and a fourth mesh.
					logic.GetComponent<LogicControl>().scores.maxQuestion = 4;
					foreach (string parent in new[] { "DnD/clickParent", "DnD/meshParent" })
						UnityEngine.Object.Instantiate(root.transform.Find(parent).GetChild(2).gameObject).transform.parent = root.transform.Find(parent);
				});
				var places = UnityEngine.Object.FindObjectsOfType<DragAndDropClick>().Select(item => item.transform.parent.position.z).ToArray();
				Assert.Equal(count + 1, places.Length);
				// Every item's z must fall within the span of the bounds. For count 3 this is 6.9
				// to 15.1.
				Assert.All(places, z => Assert.InRange(z, 6.9f, 9.1f + 3 * (count - 1)));
			}
		}

		/// <summary>The abc project's alphabet game, entered at its menu, its words in the data's order (test mode) or at random.</summary>
		static LogicDragAndDropAlphabet Alphabet(bool testMode = true) {
			World.Ready(project: "abc");
			var logic = Find<LogicDragAndDropAlphabet>("AlphabetLogic");
			// Set after World.Ready, before the menu is clicked, so the word order is chosen with
			// this mode.
			logic.testMode = testMode;
			return logic;
		}

		/// <summary>Drags the current word's cubes (the first click objects) onto their trays.</summary>
		static void PlayWord(LogicDragAndDropAlphabet logic) {
			// The first thisCubePoolObjects.Length click objects are the current word's cubes;
			// ToArray fixes the list before any drag.
			foreach (var cube in logic.dragAndDropHierarchy.clickObjects.Take(logic.thisCubePoolObjects.Length).ToArray()) {
				// Dragged onto its own original position, which is expected to count as its tray.
				DragItem((LogicDragAndDrop)logic.logicControlDragAndDrop.logic, cube, cube.GetOriginalPosition());
				World.Frames(5);
			}
		}

		[Fact]
		public void TheAlphabetWordGamePlaysTheMenuLettersWordsCubeByCubeOnTheirTraysAndThenOffersTheEvaluation() {
			var logic = Alphabet();
			var data = Find<GameDataAlphabet>("GameData");
			var hierarchy = logic.dragAndDropHierarchy;
			var window = logic.windowQuizAlphabet;
			Assert.True(logic.IsActive());
			// Clicking the third menu letter must select index 6 of the data.
			ClickAt(data.order[2].transform.position);
			Assert.Equal(6, data.selectedIndex);
			World.Frames(3);
			string[] words = data.words.Select(w => w.name.ToUpper()).ToArray();
			Assert.Equal(words.Length, logic.maxQuestion);
			for (int word = 0; word < words.Length; word++) {
				// questionIndex counts from 1.
				Assert.Equal(word + 1, logic.questionIndex);
				string name = words[word];
				Assert.Equal("images/" + name.ToLower() + ".png", window.currentImageURL);
				Assert.Equal(name.Length, logic.trayContainerElements.Length);
				// The second character of each cube's parent name is its letter, so the first
				// cubes spell the word in order.
				Assert.Equal(name, string.Concat(hierarchy.clickObjects.Take(name.Length).Select(c => c.transform.parent.name.Substring(1, 1))));
				// There are more click objects than letters, so extra cubes are in play besides
				// the word's own.
				Assert.True(hierarchy.clickObjects.Length > name.Length);
				PlayWord(logic);
				Assert.Equal(name.Length, logic.currentWordGoodCharNumber);
				// The screen shows progress as "current/total".
				Assert.Contains((word + 1) + "/" + words.Length, World.Screen());
				World.Frames(60);
			}
			Assert.Equal(QuizButtonState.Evaluate, window.GetButtonState());
			World.Frames(2);
			Assert.Contains("Kiváló", World.Screen());
			// After a restart the same letter and task are chosen again. The language is then
			// switched by a host command, and the game must switch to the second data set and
			// begin again at question 1.
			World.Click("Újra");
			ClickAt(data.order[2].transform.position);
			World.Click("Feladat");
			Host.Program.Run("send service SetLanguage en");
			World.Until(() => logic.gameDataManager.langId == "en");
			World.Frames(3);
			Assert.Same(logic.gameDataManager.gameData[1], logic.gameData);
			Assert.Equal(1, logic.questionIndex);
		}

		[Fact]
		public void TheAlphabetEditorToolsImportTheWordsBuildTheRestrictionListsCloneTheSoundsAndWriteTheWordCsv() {
			// Opens the abc project in the editor, where the import and build steps below are
			// triggered through host "set" commands.
			World.Edit("abc");
			var data = Find<GameDataAlphabet>("GameData");
			Assert.Equal(new[] { "alma", "tea", "kert" }, data.words.Select(w => w.name));
			Assert.Equal("KERT", string.Concat(data.words[2].letterObjects.Select(o => o.name)));
			var letterA = data.letters.First(l => l.name == "A");
			// wordList is indexed by position; slot 1 is empty. The names of the other slots are
			// the letter with leading underscores.
			Assert.Equal(new[] { "A", null, "__A", "___A" }, letterA.wordList.Select(w => w == null ? null : w.name));
			Assert.Equal(new[] { 0, 1 }, letterA.wordList[2].wordIndexes.Concat(letterA.wordList[3].wordIndexes).OrderBy(i => i));
			Assert.Equal(new[] { "apple", "tea", "garden" }, Find<PictureSoundDataAlphabet>("pictures").noLangWords.Select(w => w.names[1]));
			Host.Program.Run("set GameData GameDataAlphabet selectedIndex 6");
			Host.Program.Run("set GameData GameDataAlphabet createRestrictionDatabase true");
			// Setting the build flag must reset selectedIndex from 6 back to 0.
			Assert.Equal(0, data.selectedIndex);
			// words(n) gives the sorted names of restriction list n, counted from 1 and joined by
			// spaces.
			Func<int, string> words = n => string.Join(" ", data.restrictionList[n - 1].words.Select(w => w.name).OrderBy(w => w));
			// The seven lists grow as more words fit; the first two are empty.
			Assert.Equal(new[] { "", "", "tea", "tea", "alma tea", "alma tea", "alma kert tea" }, Enumerable.Range(1, 7).Select(words));
			Assert.Equal("TEAL", string.Concat(data.restrictionList[3].letters.Select(o => o.name)));
			Host.Program.Run("set MultiLanguageLoader MultiLanguageLoaderAlphabet executeSoundLoad true");
			var loader = Find<MultiLanguageLoaderAlphabet>("MultiLanguageLoader");
			// A trailing newline is added to the source text before the load runs.
			loader.wordsToMultiLanguage = new TextAsset(loader.wordsToMultiLanguage.text + "\n");
			Host.Program.Run("set MultiLanguageLoader MultiLanguageLoaderAlphabet executeWordLetterLoad true");
			Assert.Equal("szavak/tea", GameObject.Find("szavak_en/tea").GetComponent<ExternalAudio>().fileName);
			// One line per word, separated by ";". The letters fill six slots, padded with empty
			// fields; for example "tea" has t, e, a and three empty slots.
			Assert.Equal("apple;1;a;p;p;l;e;;1\ntea;1;t;e;a;;;;1\ngarden;1;g;a;r;d;e;n;0\n",
				File.ReadAllText(Path.Combine(Application.dataPath, "HtmlData", "data", "szavak_angol_jav.csv")));
		}

		[Fact]
		public void AnAlphabetMenuLetterWithFewerThanFiveWordsPlaysThoseWordsAndThenOffersTheEvaluation() {
			var logic = Alphabet(false);
			var data = Find<GameDataAlphabet>("GameData");
			// Index 6 of the restriction list, which the third menu letter selects, is given just
			// two words and their indexes.
			data.restrictionList[6].words = data.words.Take(2).ToArray();
			data.restrictionList[6].wordIndexes = new[] { 0, 1 };
			ClickAt(data.order[2].transform.position);
			World.Frames(3);
			// In random mode the words asked are exactly those two, in any order.
			Assert.Equal(new[] { "alma", "tea" }, logic.randomQuestionWords.Select(w => w.name).OrderBy(w => w));
			for (int word = 0; word < 2; word++) {
				PlayWord(logic);
				World.Frames(60);
			}
			Assert.Equal(QuizButtonState.Evaluate, logic.windowQuizAlphabet.GetButtonState());
		}

		[Fact]
		public void TheAlphabetDataFollowsTheLanguageByIdTheMenuShowsTheWordCountOfTheHoveredLettersAndTheEnglishTaskPlaysItsWordsAtRandom() {
			var logic = Alphabet(false);
			var manager = logic.gameDataManager;
			GameDataAlphabet hu = manager.gameData[0], en = manager.gameData[1];
			var enMenu = manager.menus[1];
			hu.restrictionList[6].words = hu.words.Take(2).ToArray();
			// Hovering the second menu letter (not clicking it) for two frames updates the menu
			// text.
			Mouse(ScreenPoint(hu.order[1].transform.position));
			World.Frames(2);
			Assert.Equal(0, manager.gameDataIndex);
			Assert.False(enMenu.activeSelf);
			// The shown count comes from the restriction list's word count, here the two words set
			// above.
			Assert.Equal("(2)", manager.menuText.text);
			Assert.Equal(1.2f, hu.orderScale[6]);
			var window = logic.windowQuizAlphabet;
			World.Click("Feladat");
			Host.Program.Run("send LangButton SetLanguage en");
			World.Until(() => manager.langId == "en");
			World.Frames(1);
			Assert.Same(en, manager.GetCurrentGameData());
			Assert.Equal(1, manager.gameDataIndex);
			Assert.True(enMenu.activeSelf);
			Assert.False(manager.menus[0].activeSelf);
			// The English word "apple" must map to the image named by its Hungarian word.
			window.LoadCurrentQuestionImage("apple");
			Assert.Equal("images/alma.png", window.currentImageURL);
			string[] asked = logic.randomQuestionWords.Select(w => w.name).ToArray();
			// The random order holds the same words as the English data, but not in the data's
			// order.
			Assert.Equal(en.words.Select(w => w.name).OrderBy(w => w), asked.OrderBy(w => w));
			Assert.NotEqual(en.words.Select(w => w.name), asked);
			foreach (string word in asked) {
				World.Frames(3);
				PlayWord(logic);
				World.Frames(60);
			}
			World.Frames(2);
			Assert.Contains("Excellent", World.Screen());
		}

		/// <summary>The sample's chemistry game "Chem" with its atoms (two H, one O), started as a content script starts it.</summary>
		static ChemGame Chem(out GameObject[] atoms) {
			World.Ready();
			var chem = Find<ChemGame>("Chem");
			// Every type's atom objects, sorted by name. By the later tests, atoms[0] and atoms[1]
			// are the H atoms and atoms[2] is the O atom.
			atoms = chem.gameData.SelectMany(t => t.atoms).Select(a => a.atomObj).OrderBy(a => a.name).ToArray();
			return chem;
		}

		[Fact]
		public void AChemistryRoundRevealsTheAtomsOfThePickedTypeMarksAWrongPickAndEvaluatesAtTheEnd() {
			GameObject[] atoms;
			var chem = Chem(out atoms);
			Host.Program.Run("send Chem StartGame");
			Assert.True(chem.isPlaying);
			Assert.Equal(3, chem.atomCount);
			var evaluate = chem.menuHandler.evaluate;
			// With the starting type selected, an H atom is revealed and the evaluate text reports
			// a right pick.
			ClickAt(atoms[0].transform.position);
			Assert.Equal(1, chem.revealedCount);
			Assert.Equal("Helyes", evaluate.GetComponent<GUIText>().text);
			// Clicking the O atom under the wrong type reveals nothing and marks the pick wrong.
			ClickAt(atoms[2].transform.position);
			Assert.Equal(1, chem.revealedCount);
			Assert.Equal("Hibás", evaluate.GetComponent<GUIText>().text);
			// A click on an empty point changes nothing.
			ClickAt(new Vector3(0, 8, 3));
			Assert.Equal(1, chem.revealedCount);
			var icon = chem.menuHandler.items[1].GetComponent<GUITexture>();
			// GetScreenRect gives bottom-left pixels, the same frame ClickAt uses; the second icon
			// selects type 1.
			ClickAt(icon.GetScreenRect().center);
			Assert.Equal(1, chem.selectedTypeID);
			ClickAt(atoms[2].transform.position);
			World.Frames(40);
			// The type is set back directly rather than through its icon.
			chem.selectedTypeID = 0;
			ClickAt(atoms[1].transform.position);
			World.Frames(40);
			Assert.Equal(3, chem.revealedCount);
			Assert.False(chem.isPlaying);
			Assert.Equal("Vége, értékelés", evaluate.GetComponent<GUIText>().text);
			World.Frames(3);
			Assert.Contains("Jó", World.Screen());
			// The evaluation screen includes the count 2.
			Assert.Contains("2", World.Screen());
			World.Click("Újra");
			World.Frames(2);
			Assert.True(chem.isPlaying);
			Assert.Equal(0, chem.revealedCount);
		}

		[Fact]
		public void TickingATypesUpdateInTheEditorRebuildsItsAtomsBondsLabelsAndColourFromTheScene() {
			World.Edit("sample");
			var chem = Find<ChemGame>("Chem");
			var atoms = chem.gameData.SelectMany(t => t.atoms).Select(a => a.atomObj).OrderBy(a => a.name).ToArray();
			var rod = new GameObject("rod");
			// A child with a MeshRenderer under H2 must become its rod; the second child has no
			// renderer.
			rod.transform.parent = atoms[1].transform;
			rod.AddComponent<MeshRenderer>();
			new GameObject("second child").transform.parent = atoms[1].transform;
			// A label placed under the texts parent, 3 units above H2.
			var far = new GameObject("far label");
			far.transform.parent = chem.textsParent.transform;
			far.transform.position = atoms[1].transform.position + Vector3.up * 3;
			var blue = new Color(0, 0, 1, 1);
			foreach (var atom in atoms.Take(2)) atom.renderer.sharedMaterial.color = blue;
			var h = chem.gameData[0];
			// The atom list is cleared and the icon is blackened first, so the asserts below can
			// only pass through the rebuild.
			h.atoms = new AtomContainerClass[0]; h.iconHandler.color = Color.black;
			Host.Program.Run("set Chem ChemGame gameData.0.update true");
			// The update flag clears itself once the rebuild has run.
			Assert.False(h.update);
			Assert.Equal(new[] { "H1", "H2" }, h.atoms.Select(a => a.atomObj.name));
			Assert.Null(h.atoms[0].rodObj);
			Assert.Same(rod, h.atoms[1].rodObj);
			Assert.Equal(new[] { "tH1", "tH2" }, h.atoms.Select(a => a.textObj.name));
			Assert.Equal(blue, h.color);
			Assert.Equal(blue, h.iconHandler.color);
			// The other type is left with its single atom.
			Assert.Single(chem.gameData[1].atoms);
		}

		[Fact]
		public void HoveringAnAtomPreviewsTheBrushAndEndingEarlyCountsTheUnrevealedAtomsWrong() {
			GameObject[] atoms;
			var chem = Chem(out atoms);
			Host.Program.Run("send Chem StartGame");
			Mouse(ScreenPoint(atoms[1].transform.position));
			// Thirty frames of hovering fill H2's preview to between 0.35 and 0.41; the atom that
			// is not hovered stays at 0.
			World.Frames(30);
			float preview = atoms[1].renderer.material.GetFloat("_Fill");
			Assert.InRange(preview, 0.35f, 0.41f);
			Assert.Equal(0f, atoms[0].renderer.material.GetFloat("_Fill"));
			ClickAt(atoms[0].transform.position);
			World.Frames(40);
			// After another atom is clicked, H2's preview must fade below 70% of its earlier
			// value.
			Assert.InRange(atoms[1].renderer.material.GetFloat("_Fill"), 0f, preview * 0.7f);
			// Ending early counts the unrevealed atoms wrong, and that shows in the grade on
			// screen.
			Host.Program.Run("send Chem DoEndGame");
			World.Frames(3);
			Assert.False(chem.isPlaying);
			Assert.Contains("Elégséges", World.Screen());
		}

		[Fact]
		public void AShadowPuzzlePieceDraggedNearItsPlaceFromTheTableComesToRestOnTheGridAndSolvesTheLayout() {
			World.Ready();
			Host.Program.Run("send MAIN_CAMERA Match Puzzle Camera");
			// Waits until the camera has finished switching to the puzzle camera, so screen
			// positions are final.
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			var logic = Find<ShadowPuzzleLogic>("PuzzleLogic");
			var piece = logic.pieces.layoutParents[0].puzzleElements.First(e => e.gameObject.layer == logic.gameLayer && e.name == "piece");
			Assert.Equal(3, logic.pieces.layoutParents[0].puzzleElements.Length);
			Vector3 target = logic.pieces.layoutParents[0].puzzleElements.First(e => e.gameObject.layer == logic.piecesLayer).transform.position;
			// Host drag commands take y from the top, so the bottom-left screen y is flipped.
			Func<Vector3, string> at = w => { Vector2 p = ScreenPoint(w); return p.x + " " + (Screen.height - p.y); };
			// A drop 5 units off the place must leave the layout unsolved.
			Host.Program.Run("drag " + at(piece.transform.position) + " " + at(target + new Vector3(5, 0, 0)));
			World.Frames(60);
			Assert.False(logic.solved);
			Host.Program.Run("drag " + at(piece.transform.position) + " " + at(target + new Vector3(0.3f, 0, 0.2f)));
			// Right after a drop within (0.3, 0, 0.2) of the place, the piece is under physics.
			Assert.False(piece.rigidbody.isKinematic);
			// Waits up to 60 frames for the piece to settle; once solved it turns kinematic.
			World.Until(() => logic.solved, 60);
			Assert.True(piece.rigidbody.isKinematic);
			Assert.True(piece.inPlace && piece.stable);
			World.Frames(30);
			Assert.True(Vector3.Distance(target, piece.transform.position) < 0.05f);
			// the engine's message for each physics step the piece rests on the grid, which has no rigidbody
			piece.OnCollisionStay(new Collision { collider = logic.field.gridPuzzleElement.collider });
		}

		[Fact]
		public void AShortClickOnTheShapeGamesFloorReachesItsLogicButAHoldOrADragDoesNot() {
			World.Ready();
			var logic = Find<LogicAlakzatokKirakasa>("Shapes");
			var floor = GameObject.Find("floor");
			Vector2 p = ScreenPoint(floor.transform.position);
			string at = p.x + " " + (Screen.height - p.y);
			// Resets the logic's click state, runs one host command, and then reports whether the
			// floor click reached the logic, which sets the floor and clears the selection.
			Func<string, bool> reaches = command => {
				logic.lastClickedFloor = null; logic.selectedShape = logic.gameObject;
				Host.Program.Run(command);
				return logic.lastClickedFloor == floor && logic.selectedShape == null;
			};
			Assert.True(reaches("clickat " + at));
			// A drag that starts and ends on the same point counts as a hold and must not reach
			// the logic; neither must a 30 px drag.
			Assert.False(reaches("drag " + at + " " + at));
			Assert.False(reaches("drag " + at + " " + (p.x + 30) + " " + (Screen.height - p.y)));
			// With occlusion off on the floor handler, a short click must still reach the logic.
			Host.Program.Run("set floor FloorHandlerAlakzatokKirakasa occlusion false");
			Assert.True(reaches("clickat " + at));
		}
	}
}
