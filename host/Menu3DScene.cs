// The 3D-menu project's scene: its service scene, the menu's data, search and wall, and the category logos of the
// loading screen, made from the menu's data.
using System;
using System.IO;
using UnityEngine;

namespace Host {

	public static partial class Scenes {

		/// <summary>The 3D-menu project: its service scene and the menu built from its main bundle's menu3d.json.</summary>
		public static GameObject BuildMenu3DScene() {
			return BuildMenu3DScene(BuildBundleScene("3dmenu"), LoadedBundle("3dmenu").Load<TextAsset>("menu3d.json"));
		}

		/// <summary>The menu "MENU3D" and the ambient light switch in the service scene, from the menu's data (the editor opens the
		/// project's folder, whose menu3d.json is the file its bundle packs).</summary>
		public static GameObject BuildMenu3DScene(GameObject root, TextAsset json) {
			BuildMenu3D(Child(root, "MENU3D"), LitJson.JsonMapper.ToObject(json.text));
			BuildAmbientLightSwitch(root);
			return root;
		}

		/// <summary>The menu on the object: its data, a search with an index per language (made and serialized at its
		/// start, as the editor would), the Menu3DManager settings, the RenderPlayerMenuControl that opens projects, the
		/// editor's category table (RenderPlayerMenuProjectLogoManager) and a
		/// wall of four rows over the synthetic categories, laid out and tiled at its first update (the editor's create
		/// and createWall flags).</summary>
		public static RenderPlayerMenuDataManager BuildMenu3D(GameObject menu, LitJson.JsonData json) {
			RenderPlayerMenuDataManager manager = BuildMenu3DData(menu, json);
			var search = Child(menu, "search").AddComponent<RenderPlayerMenuSearch>();
			search.keyword = "";
			foreach (string lang in manager.source.languages) {
				var index = Child(search.gameObject, "searchData_" + lang).AddComponent<RenderPlayerMenuSearchData>();
				index.languageId = lang;
				index.createSearchData = true;
				index.serialize = true;
				search.languageData = search.languageData.AddArrays(new[] { index });
			}
			var menu3D = menu.AddComponent<Menu3DManager>();
			menu3D.data.settings.excludedScenes = Strings(json["settings"]["excludedScenes"]);
			menu3D.data.settings.elementDummy = Child(menu, "elementDummy").AddComponent<RenderPlayerMenuData>();
			menu3D.data.settings.projectDummy = Child(menu, "projectDummy").AddComponent<RenderPlayerMenuProjectData>();
			menu.AddComponent<RenderPlayerMenuControl>();
			menu.AddComponent<RenderPlayerMenuProjectLogoManager>().renderPlayerMenuDataManager = manager;
			var wall = Child(menu, "wall").AddComponent<Menu3DWall>();
			wall.rows = new GameObject[4];
			for (int i = 0; i < wall.rows.Length; i++) {
				wall.rows[i] = Child(wall.gameObject, "row" + i);
				wall.rows[i].transform.localPosition = new Vector3(0, (1.5f - i) * 2, 0);
			}
			wall.projectTile = Tile<Menu3DProject>("projectTile");
			wall.categoryTile = Tile<Menu3DCategory>("categoryTile");
			wall.sceneData.syntheticCategories = manager.syntheticCategories;
			wall.sceneData.minimumSceneCount = 3;
			wall.sceneData.create = true;
			wall.sceneData.createWall = true;
			return manager;
		}

		/// <summary>A tile prefab: a thin box with a renderer, a collider and the tile's script.</summary>
		private static GameObject Tile<T>(string name) where T : Menu3DTile {
			return EngineLoop.BuildPrefab(() => {
				var tile = new GameObject(name);
				tile.transform.localScale = new Vector3(1.8f, 1.8f, 0.1f);
				tile.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
				tile.AddComponent<BoxCollider>();
				tile.AddComponent<T>();
				return tile;
			});
		}

		/// <summary>The menu's data on the object: the data manager with the main and sub categories, the synthetic
		/// categories and the projects (titles and keywords per language, their synthetic category).</summary>
		public static RenderPlayerMenuDataManager BuildMenu3DData(GameObject menu, LitJson.JsonData json) {
			var manager = menu.AddComponent<RenderPlayerMenuDataManager>();
			manager.source.languages = Strings(json["languages"]);
			var mains = new System.Collections.Generic.List<RenderPlayerMenuMainCategoryData>();
			foreach (LitJson.JsonData mainJson in json["mainCategories"]) {
				var main = Child(menu, (string)mainJson["id"]).AddComponent<RenderPlayerMenuMainCategoryData>();
				main.id = (string)mainJson["id"];
				main.title = new GUITextData();
				main.titles = Texts(mainJson["titles"]);
				foreach (LitJson.JsonData subJson in mainJson["subCategories"]) {
					var sub = Child(main.gameObject, (string)subJson["id"]).AddComponent<RenderPlayerMenuSubCategoryData>();
					sub.id = (string)subJson["id"];
					sub.title = new GUITextData();
					sub.titles = Texts(subJson["titles"]);
					sub.mainCategory = main;
					main.subCategories = main.subCategories.AddArrays(new[] { sub });
				}
				mains.Add(main);
			}
			manager.mainCategories = mains.ToArray();
			foreach (LitJson.JsonData syntheticJson in json["syntheticCategories"]) {
				var synthetic = Child(menu, "synthetic_" + (string)syntheticJson["id"]).AddComponent<RenderPlayerMenuSyntheticCategoryData>();
				synthetic.id = (string)syntheticJson["id"];
				synthetic.title = new GUITextData();
				synthetic.titles = Texts(syntheticJson["titles"]);
				synthetic.SetType();
				manager.syntheticCategories = manager.syntheticCategories.AddArrays(new[] { synthetic });
			}
			foreach (LitJson.JsonData projectJson in json["projects"]) {
				var project = Child(menu, "project_" + (string)projectJson["id"]).AddComponent<RenderPlayerMenuProjectData>();
				project.id = (string)projectJson["id"];
				project.available = (bool)projectJson["available"];
				project.priority = (int)projectJson["priority"];
				project.languages = Strings(projectJson["languages"]);
				project.icons = Strings(projectJson["icons"]);
				project.title = new GUITextData();
				project.keyword = new GUITextData();
				foreach (GUITextLanguageData t in Texts(projectJson["titles"])) project.AddTitle(t);
				foreach (GUITextLanguageData t in Texts(projectJson["keywords"])) project.AddKeyword(t);
				project.subCategory = manager.GetSubCategory((string)projectJson["main"], (string)projectJson["sub"]);
				project.mainCategory = project.subCategory.mainCategory;
				project.subCategory.projects = project.subCategory.projects.AddArrays(new[] { project });
				project.mainSyntheticCategory = manager.GetSyntheticCategory((string)projectJson["synthetic"]);
				project.mainSyntheticCategory.AddProject(project);
				project.syntheticCategories = new[] { project.mainSyntheticCategory };
				manager.projects = manager.projects.AddArrays(new[] { project });
			}
			return manager;
		}

		/// <summary>The loading screen's category logos: the logo image, a placeholder sprite per category type and the
		/// project-to-category table that RenderPlayerMenuProjectLogoManager writes from the 3D menu's data (the menu
		/// project's menu3d.json in the checkout, whatever --server names), as the editor saved them with the loading screen.</summary>
		public static void BuildLoadingLogos(GameObject screen, RenderPlayerLoadingProgressData data) {
			data.logoImage = Child(screen, "Logo").AddComponent<UnityEngine.UI.Image>();
			foreach (RenderPlayerMenuSyntheticCategoryType type in Enum.GetValues(typeof(RenderPlayerMenuSyntheticCategoryType))) {
				if (type == RenderPlayerMenuSyntheticCategoryType.None) continue;
				var logo = new RenderPlayerLoadingProgressLogoData();
				logo.categoryType = type;
				logo.sprite = new Sprite();
				logo.sprite.name = "logo_" + type;
				data.logos = data.logos.AddArrays(new[] { logo });
			}
			data.logoData = ScriptableObject.CreateInstance<SerializableRenderPlayerMenuProjectLogoData>();
			string file = Path.Combine(HostOptions.FindServer(), "projects", "MOZ", "tool", "3dmenu", "menu3d.json");
			EngineLoop.BuildPrefab(() => {
				GameObject menu = new GameObject("menu3DLogoManager");
				var logoManager = menu.AddComponent<RenderPlayerMenuProjectLogoManager>();
				logoManager.renderPlayerMenuDataManager = BuildMenu3DData(menu, LitJson.JsonMapper.ToObject(File.ReadAllText(file)));
				data.logoData.projectData = logoManager.GetProjectData();
				return menu;
			});
		}

		private static string[] Strings(LitJson.JsonData list) {
			var result = new string[list.Count];
			for (int i = 0; i < list.Count; i++) result[i] = (string)list[i];
			return result;
		}

		private static GUITextLanguageData[] Texts(LitJson.JsonData texts) {
			var result = new System.Collections.Generic.List<GUITextLanguageData>();
			foreach (string id in texts.Keys) result.Add(new GUITextLanguageData(id, new GUITextData { rawText = (string)texts[id], text = (string)texts[id] }));
			return result.ToArray();
		}
	}
}
