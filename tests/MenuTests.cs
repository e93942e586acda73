using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The 3D menu's data, search, logos and wall as the 3D-menu project's prefab builds them, and the small
	/// launcher behaviours: startup help, internal skins, platform behaviour, ambient light, full-screen texture (J14-J16).</summary>
	public class MenuTests {

		static RenderPlayerMenuDataManager Menu() {
			World.Fresh();
			var root = new GameObject("menu");
			root.SetActive(false);
			var json = LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(World.Server, "projects", "MOZ", "tool", "3dmenu", "menu3d.json")));
			var menu = Host.Scenes.BuildMenu3D(root, json);
			root.SetActive(true);
			World.Frames(3);
			return menu;
		}

		static string Visible(RenderPlayerMenuDataManager menu) {
			return string.Join(" ", menu.projects.Where(p => p.IsVisible()).Select(p => p.id));
		}

		[Fact]
		public void MenuDataGivesTextsPerLanguageWithTheEnglishFallbackAndShowsAvailableUndeniedProjects() {
			var menu = Menu();
			var akropolisz = menu.GetProject("akropolisz");
			Assert.Equal("Athéni Akropolisz", akropolisz.GetTitleText("hu"));
			Assert.Equal("Acropolis of Athens", akropolisz.GetTitleText("de"));
			Assert.True(akropolisz.HasLanguage("hu"));
			Assert.False(akropolisz.HasLanguage("en"));
			Assert.True(menu.GetProject("sample").HasIcon("narration"));
			Assert.False(menu.GetProject("vizimalom").IsVisible());
			akropolisz.filterState = RenderPlayerMenuProjectDataFilterState.Denied;
			Assert.False(akropolisz.IsVisible());
			Assert.Same(menu.GetSyntheticCategory("okor"), akropolisz.mainSyntheticCategory);
		}

		[Fact]
		public void ASearchPermitsTheMatchingProjectsDeniesTheRestAndAnEmptyOneShowsAll() {
			var menu = Menu();
			var search = menu.GetComponentInChildren<RenderPlayerMenuSearch>();
			search.keyword = "PIRA";
			World.Frames(1);
			Assert.Equal("piramisok", string.Join(" ", menu.projects.Where(p => p.filterState == RenderPlayerMenuProjectDataFilterState.Permitted).Select(p => p.id)));
			Assert.Equal("piramisok", Visible(menu));
			Assert.False(menu.GetSubCategory("BIO", "allat").visible);
			search.keyword = "athén templom";
			World.Frames(1);
			Assert.Equal("akropolisz", Visible(menu));
			search.keyword = "";
			World.Frames(1);
			Assert.All(menu.projects, p => Assert.Equal(RenderPlayerMenuProjectDataFilterState.None, p.filterState));
			Assert.True(menu.GetSubCategory("BIO", "allat").visible);
		}

		[Fact]
		public void TheCategoryTableSetsTheSyntheticCategoriesWritesItsHtmlAndTheLoadingLogoFollowsIt() {
			var menu = Menu();
			var logos = menu.gameObject.AddComponent<RenderPlayerMenuProjectLogoManager>();
			logos.renderPlayerMenuDataManager = menu;
			menu.GetProject("piramisok").mainSyntheticCategory = null;
			logos.setMainSyntheticCategory = true;
			logos.writeTable = true;
			string cwd = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(Application.persistentDataPath);
			try { World.Frames(1); } finally { Directory.SetCurrentDirectory(cwd); }
			Assert.Same(menu.GetSyntheticCategory("okor"), menu.GetProject("piramisok").mainSyntheticCategory);
			Assert.Contains("piramisok", File.ReadAllText(Path.Combine(Application.persistentDataPath, "categoryTable.html")));

			var data = ScriptableObject.CreateInstance<SerializableRenderPlayerMenuProjectLogoData>();
			logos.categoryData = logos.categoryData.Where(c => c.mainCategory && c.subCategory).ToArray();
			data.Setup(logos);
			var screen = new GameObject("loading").AddComponent<RenderPlayerLoadingProgressData>();
			screen.logoImage = screen.gameObject.AddComponent<UnityEngine.UI.Image>();
			screen.logoData = data;
			var okor = new RenderPlayerLoadingProgressLogoData();
			okor.categoryType = RenderPlayerMenuSyntheticCategoryType.AntiqueHistory;
			okor.sprite = new Sprite();
			screen.logos = new[] { okor };
			screen.SetupLogo("TOR", "okor", "colosseum");
			Assert.Same(okor.sprite, screen.logoImage.sprite);
			screen.SetupLogo("BIO", "allat", "hazimacska");
			Assert.False(screen.logoImage.enabled);
		}

		[Fact]
		public void TheWallPutsACategoryTileHighPriorityProjectsInTheMiddleRowsDummiesAtTheEndAndSkipsExcludedScenes() {
			var menu = Menu();
			var wall = menu.GetComponentInChildren<Menu3DWall>();
			wall.GetManager().data.settings.excludedScenes = new[] { "colosseum" };
			wall.sceneData = new Menu3DWallSceneData();
			wall.sceneData.syntheticCategories = new[] { menu.GetSyntheticCategory("okor") };
			wall.sceneData.minimumSceneCount = 1;
			wall.sceneData.fullColumnCount = 2;
			wall.sceneData.create = true;
			World.Frames(1);
			var row = wall.sceneData.dataRow;
			Assert.Equal(new[] { "project_triremis", "synthetic_okor", "project_piramisok" }, row.Take(3).Select(d => d.name));
			Assert.DoesNotContain(row, d => d.name == "project_colosseum");
			Assert.Contains(row, d => d.name == "project_akropolisz");
			Assert.Same(wall.GetManager().data.settings.projectDummy, row.Last());
		}

		[Fact]
		public void TheStartupHelpShowsOverTheStartedProjectAndClosesAfterItsTimeOrAtAClick() {
			var player = LauncherTests.Launcher();
			var calls = World.Calls();
			string json = "{\"bundleUrl\":\"" + LauncherTests.Url("sample") + "\"}";
			player.RunAsValdatroApp(json);
			World.Until(() => calls.Contains("OnReady"));
			Assert.NotNull(GameObject.Find("StartupHelp(Clone)"));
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
			Application.platform = RuntimePlatform.IPhonePlayer;
			var calls = World.Calls();
			player.RunAsValdatroApp("{\"bundleUrl\":\"" + LauncherTests.Url("3dmenu") + "\"}");
			World.Until(() => GameObject.Find(kConstants.LOADER_OBJECT + "/Background") != null);
			World.Frames(1);
			var background = GameObject.Find(kConstants.LOADER_OBJECT + "/Background").GetComponent<GUITexture>();
			Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), background.GetScreenRect());
			Screen.SetResolution(800, 600, false);
			try {
				World.Frames(1);
				Assert.Equal(new Rect(0, 0, 800, 600), background.GetScreenRect());
			} finally { Screen.SetResolution(1024, 768, false); }
			World.Until(() => calls.Contains("OnReady"));
			World.Until(() => GameObject.Find(kConstants.LOADER_OBJECT + "/Background") == null);
			Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), RenderSettings.ambientLight);
			GameObject.Find("AmbientLight").SendMessage("SetAmbientLightIndex", new object[] { 0 });
			World.Frames(1);
			Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1f), RenderSettings.ambientLight);
			Assert.False(GameObject.Find("StartupHelp(Clone)").transform.Find("quit").gameObject.activeSelf);
			Assert.True(GameObject.Find("StartupHelp(Clone)").transform.Find("changeView").gameObject.activeSelf);
		}
	}
}
