using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The service's data: passed dbinits, languages, external files and audio (the project's own files: ServiceStartTests).</summary>
	public class DataTests {

		/// <summary>Records the external file events that kEvents sends.</summary>
		public class Receiver : MonoBehaviour {
			public List<object[]> loaded = new List<object[]>();
			public List<object[]> errors = new List<object[]>();
			// The control bar's thumbnails load by their path as id; the tests' own ids have no '/'.
			void OnExternalLoaded(object[] p) { if (!((string)p[0]).Contains("/")) loaded.Add(p); }
			void OnExternalLoadError(object[] p) { if (!((string)p[0]).Contains("/")) errors.Add(p); }
		}

		/// <summary>A copy of the sample server (service folder and the sample project); returns the project folder.</summary>
		static string CopyOfSample() {
			string root = Path.Combine(Path.GetTempPath(), "renderplayer-tests", Guid.NewGuid().ToString("N"));
			Copy(Path.Combine(World.Server, "service"), Path.Combine(root, "service"));
			Copy(Path.Combine(World.Server, "projects", "sample"), Path.Combine(root, "projects", "sample"));
			return Path.Combine(root, "projects", "sample");
		}

		static void Copy(string from, string to) {
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}

		static void Replace(string file, string from, string to) {
			string text = File.ReadAllText(file);
			Assert.Contains(from, text);
			File.WriteAllText(file, text.Replace(from, to));
		}

		// The dbinit the host passes (ExternalInitialize) with the additive overrides a launcher adds
		[Fact]
		public void APassedDbinitWithAdditiveOverridesReplacesTheProjectFileAndABrokenOneIsALoadError() {
			World.Fresh();
			string passed = "{\"id\":\"passed\",\"settings\":{\"languages\":[\"hu\",\"en\"],\"language\":\"hu\",\"volume\":0.5}}";
			World.Start(World.Sample, service => {
				service.transform.Find(kConstants.MAIN_DATA).GetComponent<kDataSource>().SetPassedDbinitString(passed);
				var dbinitData = service.transform.Find(kConstants.MAIN_DATA).gameObject.AddComponent<DbInitData>();
				dbinitData.additiveDbInitJsons = new[] { JsonMapper.ToObject("{\"settings\":{\"language\":\"en\"}}") };
			});
			Assert.Equal("passed", kJson.JsonToString(kData.dbinit["id"]));
			Assert.Equal(0.5f, kJson.JsonToFloat(kData.dbinit["settings"]["volume"]));
			Assert.Equal("en", kData.language.id);

			World.Fresh();
			var calls = World.Calls();
			var broken = Host.Scenes.BuildService(World.Sample);
			broken.transform.Find(kConstants.MAIN_DATA).GetComponent<kDataSource>().SetPassedDbinitString("{\"id\":");
			World.Frames(60);
			Assert.Contains("OnDataLoadError", calls);
			Assert.DoesNotContain("OnReady", calls);
		}

		[Fact]
		public void TheDefaultLanguageLoadsFirstAndAnotherLoadsWhenChosen() {
			World.Ready();
			Assert.Equal("hu", kData.language.id);
			Assert.Null(k.data.GetLanguageStruct("en").dbinit);
			Assert.NotNull(k.data.GetLanguageStruct("hu").flags.large);
			var calls = World.Record();
			k.control.SetSecondaryLanguage("en");
			World.Until(() => k.data.GetLanguageStruct("en").service != null);
			World.Frames(1);
			Assert.Equal("hu", kData.language.id);
			Assert.Equal("en", k.data.secondaryLanguageId);
			Assert.Contains("OnUpdateDbinitData(settings, secondaryLanguage, en)", calls);
			// A secondary language that the languages submenu lacks is not written back.
			calls.Clear();
			k.control.SetSecondaryLanguage("xx");
			Assert.Equal("xx", kGlobals.secondaryLanguageId);
			Assert.DoesNotContain(calls, c => c.StartsWith("OnUpdateDbinitData(settings, secondaryLanguage"));
		}

		// A language chosen while another loads in the background is the one changed to once its own files are in.
		[Fact]
		public void ALanguageChosenWhileAnotherLoadsIsSetWhenItsOwnFilesAreIn() {
			World.Fresh();
			string project = CopyOfSample();
			string server = Path.GetDirectoryName(Path.GetDirectoryName(project));
			Replace(Path.Combine(project, "dbinit.json"), "[\"hu\", \"en\"]", "[\"hu\", \"en\", \"de\"]");
			Copy(Path.Combine(project, "languages", "en"), Path.Combine(project, "languages", "de"));
			Copy(Path.Combine(server, "service", "languages", "en"), Path.Combine(server, "service", "languages", "de"));
			World.Start(project);
			k.control.SetSecondaryLanguage("en");
			World.Frames(1);
			k.control.SetLanguage("de");
			World.Until(() => Array.TrueForAll(k.languageData.pendingLanguageDataLoad, p => p.stage == PendingLanguageDataLoadStage.Done));
			Assert.Equal("de", kData.language.id);
			Assert.Equal("en", k.data.secondaryLanguageId);
		}

		// Internal data (the load-failed display's blank scene): the languages are sorted by their order once read.
		[Fact]
		public void InternalLanguagesAreSortedByTheirOrderOnceRead() {
			World.Fresh();
			Application.LoadLevelAdditive("BlankAssetScene");
			World.Frames(1);
			k.service.Initialize();
			World.Until(() => k.data.GetLanguageStruct("en") != null && k.data.GetLanguageStruct("en").service != null);
			Assert.Equal(new[] { "hu", "en" }, Array.ConvertAll(kData.languages, l => l.id));
		}

		// The narration phases of config.xml read with a dot decimal separator on a comma-decimal locale.
		[Fact]
		public void NarrationPhasesReadTheirTimesOnACommaDecimalLocale() {
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			try {
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("hu-HU");
				World.Ready();
				NarrationPhaseManagerConfigLanguageStruct hu = k.configData.config.narrationPhaseManager.narrations[0].languages[0];
				Assert.Equal(0.25f, hu.length);
				Assert.Equal(0.1f, hu.phases[1].from);
			} finally {
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		// Fallbacks: no language data XML is only a warning, no flag takes the default one, the service
		// language file comes from beside the application when the service folder lacks it; no dbinit.lang is an error.
		[Fact]
		public void LanguageStagesFallBackWhenFilesAreMissing() {
			World.Fresh();
			string project = CopyOfSample();
			string server = Path.GetDirectoryName(Path.GetDirectoryName(project));
			File.Delete(Path.Combine(project, "languages", "hu", "data", "data.xml"));
			File.Delete(Path.Combine(server, "service", "flags", "large", "flag_hu.png"));
			string appService = Path.Combine(Application.dataPath, "..", "service", "js", "languages", "hu");
			Directory.CreateDirectory(appService);
			File.Move(Path.Combine(server, "service", "languages", "hu", "service.lang"), Path.Combine(appService, "service.lang"));
			World.Start(project);
			Assert.Null(kData.language.dataXML);
			Assert.Equal(Resources.Load(kConstants.FLAG_DEFAULT_LARGE, typeof(Texture2D)), kData.language.flags.large);
			Assert.True(kJson.JsonContainsKey(kData.language.service, "pages/help"));

			File.Move(Path.Combine(appService, "service.lang"), Path.Combine(server, "service", "languages", "hu", "service.lang"));
			World.Fresh();
			File.Delete(Path.Combine(project, "languages", "hu", "dbinit.lang"));
			var calls = World.Calls();
			Host.Scenes.BuildService(project);
			World.Frames(120);
			Assert.Contains("OnDataLoadError", calls);
			Assert.DoesNotContain("OnReady", calls);
		}

		// Serbian Latin has no files of its own; it reads the Serbian (Cyrillic) ones transliterated.
		[Fact]
		public void SerbianLatinReadsTheSerbianFilesTransliterated() {
			World.Fresh();
			string project = CopyOfSample();
			string server = Path.GetDirectoryName(Path.GetDirectoryName(project));
			JsonData dbinit = JsonMapper.ToObject(File.ReadAllText(Path.Combine(project, "dbinit.json")));
			dbinit["settings"]["languages"] = JsonMapper.ToObject("[\"sr_la\", \"hu\"]");
			dbinit["settings"]["language"] = "sr_LA";
			File.WriteAllText(Path.Combine(project, "dbinit.json"), dbinit.ToJson());
			Directory.Move(Path.Combine(project, "languages", "en"), Path.Combine(project, "languages", "sr"));
			Replace(Path.Combine(project, "languages", "sr", "dbinit.lang"), "Sample project", "Пример пројекта Џеј");
			Directory.Move(Path.Combine(server, "service", "languages", "en"), Path.Combine(server, "service", "languages", "sr"));
			World.Start(project);
			Assert.Equal("sr_la", kData.language.id);
			Assert.Equal("Primer projekta Džej", kJson.JsonToString(kData.language.dbinit["title"]));
		}

		[Fact]
		public void ExternalFilesLoadByIdAndPathAndReportLoadedOrError() {
			World.Ready();
			var receiver = new GameObject("receiver").AddComponent<Receiver>();
			k.events.AddToReceivers(receiver.gameObject, MessageSendingMethod.Send, false);
			k.external.LoadText("xml", "data/data.xml", "hu");
			k.external.LoadTexture("flag", "file://" + World.Server + "/service/flags/large/flag_en.png");
			k.external.LoadAudio("voice", "audio/narration.wav", "hu", false);
			k.external.LoadText("none", "nothing.txt");
			World.Until(() => receiver.loaded.Count + receiver.errors.Count == 4);
			Assert.Contains("Első ablak", kExternal.files["xml"].text);
			Assert.Equal(FileType.Texture, kExternal.files["flag"].type);
			Assert.True(kExternal.files["voice"].audioClip.length > 0);
			Assert.Equal("none", receiver.errors[0][0]);
			Assert.False(k.external.IsLoaded("none"));
			k.external.Unload("xml");
			Assert.False(k.external.IsLoaded("xml"));
			k.external.LoadText("late", "data/data.xml", "en");
			k.external.CancelAllLoads();
			World.Frames(5);
			Assert.Equal(4, receiver.loaded.Count + receiver.errors.Count);
			// A cancelled load leaves no entry: the next load of the id reads the file.
			Assert.False(k.external.IsLoaded("late"));
			k.external.LoadText("late", "data/data.xml", "en");
			World.Until(() => receiver.loaded.Count == 4);
			Assert.Equal(false, receiver.loaded[3][4]);
		}

		// The player bar loads the scene's narration when the service is ready and again on a language change, taking
		// the current language's clip, and the first clip comes back.
		[Fact]
		public void TheNarrationFollowsTheLanguage() {
			World.Ready();
			var source = GameObject.Find("Narration").GetComponent<AudioSource>();
			World.Until(() => source.clip.name == "narration.wav");
			AudioClip hu = source.clip;
			k.control.SetLanguage("en");
			World.Until(() => kData.language.id == "en" && source.clip != hu && source.clip.name == "narration.wav");
			k.control.SetLanguage("hu");
			World.Until(() => source.clip == hu);
		}

		// The scene's music, missing from the project, falls back to the category music, which the host page is asked for.
		[Fact]
		public void MissingMusicAsksThePageForTheCategoryMusic() {
			World.Fresh();
			string project = CopyOfSample();
			string server = Path.GetDirectoryName(Path.GetDirectoryName(project));
			File.WriteAllText(Path.Combine(server, "service", "js", "categories.json"), "{}");
			File.Delete(Path.Combine(project, "music", "music.wav"));
			var calls = World.Start(project);
			var music = GameObject.Find("Music").GetComponent<ExternalAudio>();
			World.Until(() => calls.Contains("OnRequestForLoadingCategoryMusic"));
			Assert.EndsWith("/music/music.wav", music.GetURL());
			Assert.False(music.IsLoaded());
		}

		// kExternal: the uppercase region retry, a second load of a loaded id, an id already taken
		[Fact]
		public void ExternalLoadsRetryTheUppercaseRegionAndReuseLoadedIds() {
			World.Fresh();
			string project = CopyOfSample();
			Directory.CreateDirectory(Path.Combine(project, "languages", "pt_BR"));
			File.WriteAllText(Path.Combine(project, "languages", "pt_BR", "note.txt"), "olá");
			World.Start(project);
			var receiver = new GameObject("receiver").AddComponent<Receiver>();
			k.events.AddToReceivers(receiver.gameObject, MessageSendingMethod.Send, false);
			k.external.LoadText("note", "note.txt", "pt_br");
			World.Until(() => receiver.loaded.Count == 1);
			Assert.EndsWith("/languages/pt_BR/note.txt", (string)receiver.loaded[0][1]);
			Assert.Equal("olá", kExternal.files["note"].text);
			k.external.LoadText("note", "other.txt", "hu");
			World.Frames(1);
			Assert.Equal(true, receiver.loaded[1][4]);
			k.external.StartCoroutine(k.external.LoadText("note", "other.txt", "hu", true));
			World.Frames(1);
			Assert.Equal(2, receiver.loaded.Count);
			Assert.Empty(receiver.errors);
			// A second load of an id still downloading hears of it only after the first has set its content.
			k.external.LoadText("twice", "note.txt", "pt_BR");
			k.external.LoadText("twice", "note.txt", "pt_BR");
			World.Until(() => receiver.loaded.Count == 4);
			Assert.Equal(new object[] { false, true }, new[] { receiver.loaded[2][4], receiver.loaded[3][4] });
		}
	}
}
