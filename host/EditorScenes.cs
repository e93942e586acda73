// The editor tools' inspector fields in the projects' scenes, wired to the project's editor files as the inspector holds them.
using System;
using System.IO;
using UnityEngine;

namespace Host {

	public static partial class Scenes {

		/// <summary>The alphabet's editor tools on the files of stubs/server/projects/abc/editor/: "GameData" imports its words from
		/// szavak.xml (child 0; each letter "klikk_NAME" a child of the letters' parent) as the editor opens the scene, saved with its
		/// import ticked; the pictures' names per language come from its child 1 (kept updated); "MultiLanguageLoader" clones the
		/// sound prototype in "szavak_en" for each file of szoHangok.txt and writes the English words' CSV from wordsToMultiLanguage.txt.
		/// The English data has no XML: its words are kept as saved.</summary>
		static void BuildAlphabetEditorTools(GameObject root, GameDataAlphabet data, WindowQuizAlphabet window) {
			string dir = Path.Combine(options.serverDir, "projects", "abc", "editor");
			Func<string, TextAsset> file = name => new TextAsset(File.ReadAllText(Path.Combine(dir, name)));
			data.editorXML = window.psData.editorXML = file("szavak.xml");
			data.objectsParent = data.letters[0].@object.transform.parent.gameObject;
			data.editor.update = true;
			window.psData.xmlChildIndex = 1;
			window.psData.editorUpdate = true;
			var loader = Child(root, "MultiLanguageLoader").AddComponent<MultiLanguageLoaderAlphabet>();
			loader.soundProto = Child(window.externalSzavak[1], "proto");
			loader.soundProto.AddComponent<AudioSource>();
			loader.soundProto.AddComponent<ExternalAudio>();
			loader.szoHangok = file("szoHangok.txt");
			loader.wordsToMultiLanguage = file("wordsToMultiLanguage.txt");
		}
	}
}
