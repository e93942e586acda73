// The service scene's skin resources: the InternalSkinManager that kSkinManager loads skins through,
// with the resource paths its inspector would list.
using System.IO;
using UnityEngine;

namespace Host {

	public static partial class Scenes {

		/// <summary>Gives the GUI object's kSkinManager an InternalSkinManager that knows, for each skin the build
		/// holds (a folder under Resources/Skins), where its settings file (the styles) and fonts are.</summary>
		private static void SkinResources(GameObject gui) {
			GameObject go = new GameObject("InternalSkinManager");
			go.SetActive(false);
			go.transform.parent = gui.transform;
			var skins = go.AddComponent<InternalSkinManager>();
			var paths = new System.Collections.Generic.List<InternalSkinResourcePathStruct>();
			string folder = Path.Combine(Resources.root, kSkinManager.SKINS_PATH);
			foreach (string dir in Directory.Exists(folder) ? Directory.GetDirectories(folder) : new string[0]) {
				string id = Path.GetFileName(dir), path = kSkinManager.SKINS_PATH + "/" + id + "/";
				paths.Add(new InternalSkinResourcePathStruct { id = skins.GetTemplateName(skins.settingsPathNameTemplate, id), path = path + "Styles" });
				paths.Add(new InternalSkinResourcePathStruct { id = skins.GetTemplateName(skins.fontRegularPathNameTemplate, id), path = path + "Font Regular" });
				paths.Add(new InternalSkinResourcePathStruct { id = skins.GetTemplateName(skins.fontBoldPathNameTemplate, id), path = path + "Font Bold" });
			}
			skins.skinResourcePathDatas = paths.ToArray();
			go.SetActive(true);
			gui.GetComponent<kSkinManager>().internalSkinManager = skins;
		}
	}
}
