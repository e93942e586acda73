// The 3D-menu project's scene: its service scene, the menu's data, search and wall, and the category logos of the
// loading screen, made from the menu's data.
using System;
using System.IO;
using UnityEngine;

namespace Host {

	public static partial class Scenes {

		/// <summary>The 3D-menu project: its service scene and the menu built from its main bundle's menu3d.json.</summary>
		public static GameObject BuildMenu3DScene() {
			GameObject root = BuildBundleScene("3dmenu");
			TextAsset json = LoadedBundle("3dmenu").Load<TextAsset>("menu3d.json");
			BuildMenu3D(Child(root, "MENU3D"), LitJson.JsonMapper.ToObject(json.text));
			return root;
		}

		/// <summary>The menu's data on the object: the data manager with the main and sub categories, the synthetic
		/// categories and the projects (titles and keywords per language), a search with an index per language
		/// (made and serialized at its start, as the editor would), the Menu3DManager settings and a wall of four
		/// rows over the synthetic categories, laid out at its first update.</summary>
		public static RenderPlayerMenuDataManager BuildMenu3D(GameObject menu, LitJson.JsonData json) {
			var manager = menu.AddComponent<RenderPlayerMenuDataManager>();
			manager.source.languages = Strings(json["languages"]);
			var mains = new System.Collections.Generic.List<RenderPlayerMenuMainCategoryData>();
			foreach (LitJson.JsonData m in json["mainCategories"]) {
				var main = Child(menu, (string)m["id"]).AddComponent<RenderPlayerMenuMainCategoryData>();
				main.id = (string)m["id"];
				main.title = new GUITextData();
				main.titles = Texts(m["titles"]);
				foreach (LitJson.JsonData sd in m["subCategories"]) {
					var sub = Child(main.gameObject, (string)sd["id"]).AddComponent<RenderPlayerMenuSubCategoryData>();
					sub.id = (string)sd["id"];
					sub.title = new GUITextData();
					sub.titles = Texts(sd["titles"]);
					sub.mainCategory = main;
					main.subCategories = main.subCategories.AddArrays(new[] { sub });
				}
				mains.Add(main);
			}
			manager.mainCategories = mains.ToArray();
			foreach (LitJson.JsonData c in json["syntheticCategories"]) {
				var synthetic = Child(menu, "synthetic_" + (string)c["id"]).AddComponent<RenderPlayerMenuSyntheticCategoryData>();
				synthetic.id = (string)c["id"];
				synthetic.title = new GUITextData();
				synthetic.titles = Texts(c["titles"]);
				synthetic.SetType();
				manager.syntheticCategories = manager.syntheticCategories.AddArrays(new[] { synthetic });
			}
			foreach (LitJson.JsonData pd in json["projects"]) {
				var project = Child(menu, "project_" + (string)pd["id"]).AddComponent<RenderPlayerMenuProjectData>();
				project.id = (string)pd["id"];
				project.available = (bool)pd["available"];
				project.priority = (int)pd["priority"];
				project.languages = Strings(pd["languages"]);
				project.icons = Strings(pd["icons"]);
				project.title = new GUITextData();
				project.keyword = new GUITextData();
				foreach (GUITextLanguageData t in Texts(pd["titles"])) project.AddTitle(t);
				foreach (GUITextLanguageData t in Texts(pd["keywords"])) project.AddKeyword(t);
				project.subCategory = manager.GetSubCategory((string)pd["main"], (string)pd["sub"]);
				project.mainCategory = project.subCategory.mainCategory;
				project.subCategory.projects = project.subCategory.projects.AddArrays(new[] { project });
				project.mainSyntheticCategory = manager.GetSyntheticCategory((string)pd["synthetic"]);
				project.mainSyntheticCategory.AddProject(project);
				manager.projects = manager.projects.AddArrays(new[] { project });
			}
			var search = Child(menu, "search").AddComponent<RenderPlayerMenuSearch>();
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
			var wall = Child(menu, "wall").AddComponent<Menu3DWall>();
			wall.rows = new GameObject[] { Child(wall.gameObject, "row0"), Child(wall.gameObject, "row1"), Child(wall.gameObject, "row2"), Child(wall.gameObject, "row3") };
			wall.sceneData.syntheticCategories = manager.syntheticCategories;
			wall.sceneData.create = true;
			return manager;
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
