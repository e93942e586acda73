/*
 * Tests the 3D-menu project's data and views in two ways. Some open 3dmenu through the launcher's
 * server menu as a user does (Menu). Others open it for editing with World.Edit and drive its
 * managers by "set" commands that set fields and flags. Tiles are found by their project id and
 * clicked at the screen point where the main camera shows them. Visibility is checked on the
 * screen dump's label lines via Shown. A few tests build components such as the search index or
 * the skin manager directly on a fresh world.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The 3D menu's data, search, logos and wall as the 3D-menu project's prefab builds them, and the small
	/// launcher behaviours: startup help, internal skins, platform behaviour, ambient light, full-screen texture.</summary>
	public class MenuTests {

		/// <summary>The 3D-menu project opened from the server menu, as a user opens it, and started.</summary>
		static RenderPlayerMenuDataManager Menu() {
			// Waits for OnReady before the lookup, so the data manager built by the project's
			// prefab exists when FindObjectOfType runs.
			LauncherTests.Launcher();
			var calls = LauncherTests.LoadFromMenu("3dmenu");
			World.Until(() => calls.Contains("OnReady"));
			return (RenderPlayerMenuDataManager)UnityEngine.Object.FindObjectOfType(typeof(RenderPlayerMenuDataManager));
		}

		static Menu3DProject Tile(string projectId) {
			// Single throws when no tile or more than one tile shows the project, so a duplicate
			// tile also fails the test.
			return UnityEngine.Object.FindObjectsOfType<Menu3DProject>().Single(t => t.project.id == projectId);
		}

		/// <summary>Clicks the centre of a project's tile on the wall, where the main camera shows it.</summary>
		public static void ClickTile(string projectId) {
			// WorldToScreenPoint counts y from the bottom of the screen while clickat counts it
			// from the top, hence Screen.height - p.y. Invariant formatting keeps a decimal point
			// whatever the culture.
			Vector3 p = Camera.main.WorldToScreenPoint(Tile(projectId).transform.position);
			Host.Program.Run(FormattableString.Invariant($"clickat {p.x} {Screen.height - p.y}"));
		}

		static bool Shown(string title) {
			// Matches a label line of the screen dump by its exact title followed by " @", so a
			// title that is only part of a longer one does not count.
			return World.Screen().Contains("[label] " + title + " @");
		}

		[Fact]
		public void MenuDataGivesTextsPerLanguageWithTheEnglishFallbackAndShowsAvailableUndeniedProjects() {
			var menu = Menu();
			var akropolisz = menu.GetProject("akropolisz");
			// No German title exists here, so "de" gives the English one. The project has a
			// Hungarian version but not an English one.
			Assert.Equal("Athéni Akropolisz", akropolisz.GetTitleText("hu"));
			Assert.Equal("Acropolis of Athens", akropolisz.GetTitleText("de"));
			Assert.True(akropolisz.HasLanguage("hu"));
			Assert.False(akropolisz.HasLanguage("en"));
			Assert.True(menu.GetProject("sample").HasIcon("narration"));
			Assert.False(menu.GetProject("vizimalom").IsVisible());
			// A denied filter state hides even an available project, and vizimalom is hidden
			// without it.
			akropolisz.filterState = RenderPlayerMenuProjectDataFilterState.Denied;
			Assert.False(akropolisz.IsVisible());
			Assert.Same(menu.GetSyntheticCategory("okor"), akropolisz.mainSyntheticCategory);
			// Setting title and keywords for "de" falls back to English too: the keywords become
			// "Athens" and "temple".
			akropolisz.SetTitle("de");
			akropolisz.SetKeyword("de");
			Assert.Equal("Acropolis of Athens", akropolisz.title.GetText());
			Assert.Equal(new[] { "Athens", "temple" }, akropolisz.keywordList);

			var sample = menu.GetProject("sample");
			// Serialized data set up from the live project answers titles given a style and a
			// width of 1000, per language.
			sample.serializedData = ScriptableObject.CreateInstance<SerializableRenderPlayerMenuProjectData>();
			sample.serializedData.Setup(sample, true);
			Assert.Equal("Sample project", sample.GetTitleText("en", new GUIStyle(), 1000));
			Assert.Equal("Mintaprojekt", sample.GetTitleText("hu", new GUIStyle(), 1000));
		}

		[Fact]
		public void ASearchLeavesTheMatchingTilesAShortOrUnknownWordOrWordsWithNoCommonProjectAllAndALanguageChangeSearchesInThatLanguage() {
			var menu = Menu();
			// The upper-case query "PIRA" still keeps the pyramids tile and hides the sample and
			// the BIO/allat subcategory.
			Host.Program.Run("send search Search PIRA");
			Assert.True(Shown("Egyiptomi piramisok"));
			Assert.False(Shown("Mintaprojekt"));
			Assert.False(menu.GetSubCategory("BIO", "allat").visible);
			Host.Program.Run("send search Search athén templom");
			Assert.Equal("akropolisz", string.Join(" ", menu.projects.Where(p => p.IsVisible()).Select(p => p.id)));
			// A one-letter word, words with no project in common, and an unknown word each leave
			// every tile shown, and the subcategory hidden before is visible again.
			Host.Program.Run("send search Search p");
			Assert.True(Shown("Mintaprojekt") && Shown("Egyiptomi piramisok"));
			Host.Program.Run("send search Search piramisok colosseum róma");
			Assert.True(Shown("Mintaprojekt") && Shown("Egyiptomi piramisok"));
			Host.Program.Run("send search Search xyz");
			Assert.True(Shown("Mintaprojekt") && Shown("Egyiptomi piramisok"));
			Assert.True(menu.GetSubCategory("BIO", "allat").visible);
			SearchInEnglish();
		}

		/// <summary>Switches the menu to English and searches "pyramid" there: the pyramids' tile stays, the sample's goes.</summary>
		void SearchInEnglish() {
			Host.Program.Run("send RENDERPLAYER_MANAGER ExecuteValdatroBookRequest {\"SetLanguage\":{\"id\":\"en\"}}");
			World.Until(() => Shown("Sample project"));
			Host.Program.Run("send search Search pyramid");
			Assert.True(Shown("Egyptian pyramids"));
			Assert.False(Shown("Sample project"));
		}

		[Fact]
		public void ASearchInALanguageWhoseIndexIsMadeAtItsStartUsesThatIndex() {
			Menu();
			var search = (RenderPlayerMenuSearch)UnityEngine.Object.FindObjectOfType(typeof(RenderPlayerMenuSearch));
			// The language data is emptied and rebuilt by UpdateLanguageData, so the English
			// search below runs on an index made at that point.
			search.languageData = new RenderPlayerMenuSearchData[0];
			search.UpdateLanguageData();
			SearchInEnglish();
		}

		[Fact]
		public void AnExpansionStepReachesTheEndOfTheIndexPastShortWordsAndThenItsLastBatch() {
			World.Fresh();
			var search = new GameObject("search").AddComponent<RenderPlayerMenuSearch>();
			var child = new GameObject("searchData_hu");
			child.transform.parent = search.transform;
			var data = child.AddComponent<RenderPlayerMenuSearchData>();
			var project = new GameObject("piramisok").AddComponent<RenderPlayerMenuProjectData>();
			// Eleven short words and "piramis" are all mapped to the one project. Each
			// ExpandSearchData call lets a shorter prefix reach it: "pirami" after the first,
			// "piram" after the second.
			data.searchData = "a az s is ki be le de ha ne ő piramis".Split(' ').Select(w => new RenderPlayerMenuSearchDataStruct(w, project)).ToArray();
			World.Frames(1);
			data.InitSearchTable();
			data.ExpandSearchData();
			Assert.Same(project, data.FindProject("pirami").Single());
			data.ExpandSearchData();
			Assert.Same(project, data.FindProject("piram").Single());
		}

		[Fact]
		public void ATileShowsItsProjectsTitleInTheCurrentLanguageAndItsImageAndAClickOpensTheProjectUnderItsCategoryLogo() {
			Menu();
			Assert.True(Shown("Mintaprojekt") && Shown("Technika"));
			Assert.False(Shown("Vízimalom"));
			Assert.Equal("sample", Tile("sample").GetComponent<Renderer>().material.mainTexture.name);
			Host.Program.Run("send RENDERPLAYER_MANAGER ExecuteValdatroBookRequest {\"SetLanguage\":{\"id\":\"en\"}}");
			World.Until(() => Shown("Sample project") && Shown("Technology"));
			var calls = World.Calls();
			ClickTile("sample");
			// The category logo must appear, within the limit of 30, before the project reaches
			// OnReady, and the project started is sample.
			World.Until(() => World.Screen().Contains("[image] logo_Technology"), 30);
			World.Until(() => calls.Contains("OnReady"));
			Assert.StartsWith("sample", k.service.name);
		}

		[Fact]
		public void TheCategoryTableSetsTheSyntheticCategoriesWritesItsHtmlAndTheLoadingScreenShowsTheProjectsLogo() {
			World.Edit("MOZ/tool/3dmenu");
			var menu = (RenderPlayerMenuDataManager)UnityEngine.Object.FindObjectOfType(typeof(RenderPlayerMenuDataManager));
			// Clearing the main category and then setting setMainSyntheticCategory assigns okor to
			// piramisok again, while szeleromu stays without one. writeTable writes
			// categoryTable.html into the data folder.
			menu.GetProject("piramisok").mainSyntheticCategory = null;
			Host.Program.Run("set MENU3D RenderPlayerMenuProjectLogoManager setMainSyntheticCategory true");
			Host.Program.Run("set MENU3D RenderPlayerMenuProjectLogoManager writeTable true");
			Assert.Same(menu.GetSyntheticCategory("okor"), menu.GetProject("piramisok").mainSyntheticCategory);
			Assert.Null(menu.GetProject("szeleromu").mainSyntheticCategory);
			Assert.Contains("piramisok", File.ReadAllText(Path.Combine(Application.persistentDataPath, "categoryTable.html")));

			var screen = Host.Scenes.BuildLoadingScreen().GetComponent<RenderPlayerLoadingProgressData>();
			// A project in TOR/okor gets the logo_AntiqueHistory sprite, while the 3dmenu
			// project's own path leaves the logo image disabled.
			screen.SetupLogo("TOR", "okor", "colosseum");
			Assert.Equal("logo_AntiqueHistory", screen.logoImage.sprite.name);
			screen.SetupLogo("MOZ", "tool", "3dmenu");
			Assert.False(screen.logoImage.enabled);
		}

		[Fact]
		public void TheOptimizerMovesTheBestScoredProjectIntoTheSmallestCategoryPastAMenuCategory() {
			World.Edit("MOZ/tool/3dmenu");
			var menu = (RenderPlayerMenuDataManager)UnityEngine.Object.FindObjectOfType(typeof(RenderPlayerMenuDataManager));
			var kozepkor = menu.GetSyntheticCategory("kozepkor");
			var elefant = menu.GetProject("afrikaielefant");
			// Marking technika as a menu category makes the optimizer pass over it. After one
			// iteration the elephant, just added to kozepkor, has kozepkor as its main category.
			menu.GetSyntheticCategory("technika").type = RenderPlayerMenuSyntheticCategoryType.Menu;
			kozepkor.AddProject(elefant);
			Host.Program.Run("set MENU3D RenderPlayerMenuProjectLogoManager iteration 1");
			Host.Program.Run("set MENU3D RenderPlayerMenuProjectLogoManager optimizeMainSyntheticCategory true");
			Assert.Same(kozepkor, elefant.mainSyntheticCategory);
		}

		[Fact]
		public void TheWallOfSeveralCategoriesIsAsWideAsTheirSections() {
			World.Edit("MOZ/tool/3dmenu");
			var wall = (Menu3DWall)UnityEngine.Object.FindObjectOfType(typeof(Menu3DWall));
			Host.Program.Run("set MENU3D/wall Menu3DWall sceneData.fullColumnCount 2");
			Host.Program.Run("set MENU3D/wall Menu3DWall sceneData.create true");
			// The row holds four cells per full column: with fullColumnCount 2 that is 8 entries,
			// one of them the elovilag category tile.
			Assert.Equal(wall.sceneData.fullColumnCount * 4, wall.sceneData.dataRow.Length);
			Assert.Contains(wall.sceneData.dataRow, d => d != null && d.name == "synthetic_elovilag");
		}

		[Fact]
		public void TheWallPutsACategoryTileHighPriorityProjectsInTheMiddleRowsDummiesAtTheEndAndSkipsExcludedScenes() {
			World.Edit("MOZ/tool/3dmenu");
			var menu = (RenderPlayerMenuDataManager)UnityEngine.Object.FindObjectOfType(typeof(RenderPlayerMenuDataManager));
			var wall = menu.GetComponentInChildren<Menu3DWall>();
			wall.sceneData.syntheticCategories = new[] { menu.GetSyntheticCategory("okor") };
			// colosseum is excluded, so it never appears in the row, while akropolisz from the
			// same category does.
			Host.Program.Run("set MENU3D Menu3DManager data.settings.excludedScenes.0 colosseum");
			Host.Program.Run("set MENU3D/wall Menu3DWall sceneData.minimumSceneCount 1");
			Host.Program.Run("set MENU3D/wall Menu3DWall sceneData.fullColumnCount 2");
			Host.Program.Run("set MENU3D/wall Menu3DWall sceneData.create true");
			Host.Program.Run("set MENU3D/wall Menu3DWall sceneData.createWall true");
			World.Frames(1);
			var row = wall.sceneData.dataRow;
			// The row starts with triremis, the okor category tile and piramisok, and it ends with
			// the project dummy.
			Assert.Equal(new[] { "project_triremis", "synthetic_okor", "project_piramisok" }, row.Take(3).Select(d => d.name));
			Assert.DoesNotContain(row, d => d.name == "project_colosseum");
			Assert.Contains(row, d => d.name == "project_akropolisz");
			Assert.Same(wall.GetManager().data.settings.projectDummy, row.Last());
			// The wall's second row holds just the category tile and one dummy.
			Assert.Equal(new[] { "synthetic_okor", "projectDummy" }, wall.rows[1].GetComponentsInChildren<Menu3DTile>().Select(t => t.name));
			// emptyReferences removes every tile from the wall.
			Host.Program.Run("set MENU3D/wall Menu3DWall sceneData.emptyReferences true");
			Assert.Empty(wall.GetComponentsInChildren<Menu3DTile>());
		}

		[Fact]
		public void TheStartupHelpShowsOverTheStartedProjectAndClosesAfterItsTimeOrAtAClick() {
			var player = LauncherTests.Launcher();
			var calls = World.Calls();
			string json = "{\"bundleUrl\":\"" + LauncherTests.Url("sample") + "\"}";
			player.RunAsValdatroApp(json);
			World.Until(() => calls.Contains("OnReady"));
			Assert.NotNull(GameObject.Find("StartupHelp(Clone)"));
			// The help closes on its own within the limit of 120 and leaves the windows visible.
			// On the second run a click closes it within 20.
			World.Until(() => GameObject.Find("StartupHelp(Clone)") == null, 120);
			Assert.True(kGlobals.windowsVisible);

			calls.Clear();
			player.RunAsValdatroApp(json);
			World.Until(() => calls.Contains("OnReady"));
			World.Frames(5);
			Assert.NotNull(GameObject.Find("StartupHelp(Clone)"));
			Host.Program.Run("clickat 500 400");
			World.Until(() => GameObject.Find("StartupHelp(Clone)") == null, 20);
		}

		[Fact]
		public void LoadSkinLoadsTheResourcesItsIdNamesOnce() {
			World.Fresh();
			var manager = new GameObject("skins").AddComponent<InternalSkinManager>();
			manager.skinResourcePathDatas = new[] { new InternalSkinResourcePathStruct { id = "(default) Settings", path = "Skins/default/Styles" } };
			manager.Awake();
			// Two loads of the same id started together leave a single skin. GetSkin matches the
			// id case-sensitively, so "Default" finds nothing.
			manager.StartCoroutine(manager.LoadSkin("default"));
			manager.StartCoroutine(manager.LoadSkin("default"));
			World.Frames(10);
			Assert.Single(manager.skins);
			var skin = manager.GetSkin("default");
			Assert.Contains("\"Tool Bar\"", skin.settingsDataString.text);
			Assert.Null(skin.skinLTR);
			Assert.Null(manager.GetSkin("Default"));
		}

		[Fact]
		public void TheLoadingBackgroundFillsTheScreenUntilTheStartTheMenuSetsItsAmbientLightAndAnIosHelpHasNoQuitImage() {
			var player = LauncherTests.Launcher();
			// The platform is set to iPhone before the load, so the startup help below has its
			// quit image off and its change-view image on.
			Application.platform = RuntimePlatform.IPhonePlayer;
			var calls = World.Calls();
			player.RunAsValdatroApp("{\"bundleUrl\":\"" + LauncherTests.Url("3dmenu") + "\"}");
			World.Until(() => GameObject.Find(kConstants.LOADER_OBJECT + "/Background") != null);
			World.Frames(1);
			var background = GameObject.Find(kConstants.LOADER_OBJECT + "/Background").GetComponent<GUITexture>();
			Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), background.GetScreenRect());
			// The background follows a resolution change on the next frame. The finally block
			// restores 1024×768 so later assertions and tests see the usual screen size.
			Screen.SetResolution(800, 600, false);
			try {
				World.Frames(1);
				Assert.Equal(new Rect(0, 0, 800, 600), background.GetScreenRect());
			} finally { Screen.SetResolution(1024, 768, false); }
			World.Until(() => calls.Contains("OnReady"));
			World.Until(() => GameObject.Find(kConstants.LOADER_OBJECT + "/Background") == null);
			// The menu starts with an ambient light of 0.5 grey; sending index 0 to the
			// AmbientLight object sets 0.2 grey on the next frame.
			Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), RenderSettings.ambientLight);
			GameObject.Find("AmbientLight").SendMessage("SetAmbientLightIndex", new object[] { 0 });
			World.Frames(1);
			Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1f), RenderSettings.ambientLight);
			Assert.False(GameObject.Find("StartupHelp(Clone)").transform.Find("quit").gameObject.activeSelf);
			Assert.True(GameObject.Find("StartupHelp(Clone)").transform.Find("changeView").gameObject.activeSelf);
		}
	}
}
