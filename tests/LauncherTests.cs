/*
 * Exercises the launcher scene from start-up to hand-over. Each test starts from a fresh world via
 * Launcher, which builds the launcher and runs three frames. It then drives the launcher by
 * clicking menu texts, sending host commands or calling player methods. Loads are watched through
 * a call list taken before the action, and the test waits on its "OnReady" or "OnInitStart"
 * entries. Several tests run a second launcher on the first run's data folder to check what
 * persists between runs: sort order, the offline bundle list and cached bundle versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The launcher scene the host builds: start-up, server menu, bundle loads and hand-over.</summary>
	public class LauncherTests {

		/// <summary>
		/// A fresh world is made from the mode only when no options are passed, so callers that
		/// prepared options themselves keep their data and server folders.
		/// </summary>
		public static RenderPlayer Launcher(string mode = null, Host.HostOptions o = null) {
			if (o == null) o = World.Fresh(mode);
			var player = Host.Scenes.BuildLauncher(o);
			World.Frames(3);
			return player;
		}

		/// <summary>A project's folder as the code forms local URLs: "file:///" and the absolute path.</summary>
		public static string Url(string project) { return "file:///" + Path.Combine(World.Server, "projects", "MOZ", "tool", project); }

		/// <summary>
		/// Keeps the list's own order and drops items marked as filtered, so sort and filter
		/// results can be compared as plain arrays.
		/// </summary>
		static string[] Items(RenderPlayer player) { return player.menuList.Where(i => !i.isFiltered).Select(i => i.menuText).ToArray(); }

		/// <summary>
		/// The call list is taken before the clicks so the calls made by the load land in it;
		/// callers then wait on it with World.Until.
		/// </summary>
		public static List<string> LoadFromMenu(string project) {
			var calls = World.Calls();
			World.Click("MOZ");
			World.Click("tool");
			World.Click(project);
			return calls;
		}

		[Fact]
		public void StartupSavesTheOpenTimeAndTurnsOfflineWhenTheServerIsUnreachable() {
			var o = World.Fresh();
			var player = Host.Scenes.BuildLauncher(o);
			// The test URL is changed before any frame runs, so the connectivity check made during
			// the first frames already hits a path that does not exist.
			player.internetTestUrl = "file:///" + Path.Combine(World.Server, "missing");
			World.Frames(3);
			Assert.True(player.GetOfflineModeOn());
			Assert.Contains("Offline Mode!!", World.Screen());
			Assert.True(long.Parse(PlayerPrefs.GetString("RENDERPLAYER_APPLICATION_OPEN_TIMESTAMP")) > 0);
		}

		[Fact]
		public void ServerMenuDescendsToProjectsWithPreviewsGoesBackAndSwitchesToTestBundles() {
			var player = Launcher();
			Assert.False(player.GetOfflineModeOn());
			Assert.Equal(new[] { "MOZ" }, Items(player));
			World.Click("MOZ");
			World.Click("tool");
			// Server order is sample, abc, 3dmenu; after the sort click in the next test the same
			// items read 3dmenu, abc, sample.
			Assert.Equal(new[] { "sample", "abc", "3dmenu" }, Items(player));
			World.Frames(3);
			Assert.All(player.menuList, i => Assert.NotNull(i.picture));
			World.Click("Vissza");
			Assert.Equal(new[] { "tool" }, Items(player));
			World.Click("Vissza");
			// After returning to the top level, this switches the menu to the test bundles, where
			// the same path lists only sample.
			World.Click("TESZT");
			World.Click("MOZ");
			World.Click("tool");
			Assert.Equal(new[] { "sample" }, Items(player));
			World.Click("Kilépés");
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void SortAndFilterChooseProjectsAndTheOrderIsKeptForTheNextRun() {
			var player = Launcher();
			World.Click("MOZ");
			World.Click("tool");
			World.Click("Rendezés");
			Assert.Equal(new[] { "3dmenu", "abc", "sample" }, Items(player));
			// The click and the typing below narrow the list to the items matching what was typed:
			// "s" leaves only sample, "men" leaves only 3dmenu.
			Host.Program.Run("clickat 307 81");
			Host.Program.Run("type s");
			Assert.Equal(new[] { "sample" }, Items(player));
			Assert.Contains("[button] a ", World.Screen());
			World.Click("X");
			World.Click("Szűrés");
			Host.Program.Run("clickat 307 81");
			Host.Program.Run("type men");
			Assert.Equal(new[] { "3dmenu" }, Items(player));

			// The second launcher keeps the first one's data folder, so the sort choice saved
			// there is read back and shown as "Rendezés:\nABC".
			string data = Application.persistentDataPath;
			var o = World.Fresh();
			o.dataDir = data;
			Host.Scenes.Setup(o);
			player = Launcher(null, o);
			World.Click("MOZ");
			World.Click("tool");
			Assert.Contains("Rendezés:\nABC", World.Screen());
			Assert.Equal(new[] { "3dmenu", "abc", "sample" }, Items(player));
			Host.Program.Run("clickat 307 81");
			Host.Program.Run("type men");
			Assert.Equal(new[] { "3dmenu" }, Items(player));
		}

		[Fact]
		public void TheHostPageOpensAProjectByItsJsonWithTheSessionPostfixAndItReachesReady() {
			var player = Launcher();
			var calls = World.Calls();
			// The JSON carries a session id and a query; the launcher joins them into the postfix
			// checked below and stores the id in player prefs.
			Host.Program.Run("send RENDERPLAYER_MANAGER RunAsValdatroApp {\"bundleUrl\":\"" + Url("sample") + "\",\"webSessionID\":\"s1\",\"mozabook_query\":\"q\"}");
			World.Until(() => calls.Contains("OnReady"));
			// Worked value: webSessionID "s1" and mozabook_query "q" give
			// "?PHPSESSID=s1&m3dplayer_version=1.0.1&mozabook_query=q", with the version in
			// between.
			Assert.Equal("?PHPSESSID=s1&m3dplayer_version=1.0.1&mozabook_query=q", player.GetUrlSessionPostFix());
			Assert.Equal("s1", PlayerPrefs.GetString(kConstants.PLAYERPREFS_LAST_MOZABOOK_SESSION_ID));
			Assert.NotNull(GameObject.Find("StartupHelp(Clone)"));
		}

		[Fact]
		public void AProjectChosenInTheServerMenuLoadsItsBundlesByTheirVersionFilesCachesThemAndReachesReady() {
			var player = Launcher();
			var calls = LoadFromMenu("sample");
			World.Until(() => calls.Contains("OnReady"));
			Assert.StartsWith("sample", k.service.name);
			Assert.Equal(DataAccessMode.Internal, k.dataSource.accessMode);
			Assert.Contains("Minta projekt", World.Screen());
			// The language-text bundle's recorded info is JSON while the main bundle's is not, and
			// the main bundle is cached at version 1.
			var langtext = RenderPlayer.offlineBundleManager.GetOfflineBundleStruct("sample_langtext");
			Assert.True(langtext.bundleInfo.IsJson());
			Assert.False(RenderPlayer.offlineBundleManager.GetOfflineBundleStruct("sample").bundleInfo.IsJson());
			Assert.True(Caching.IsVersionCached("sample.unity3d", 1));
			Assert.Contains("sample_langtext", PlayerPrefs.GetString("RENDERPLAYER_OFFLINE_BUNDLE_LIST"));
		}

		[Fact]
		public void ABundleWhoseRecordedVersionIsBadAgainstTheServersIsNotLoaded() {
			var player = Launcher();
			var calls = LoadFromMenu("sample");
			World.Until(() => calls.Contains("OnReady"));
			// The recorded timestamp of a bundle that loaded before is set to DateTime.MinValue,
			// so that the next load from the test server finds it bad against the server's
			// version.
			RenderPlayer.offlineBundleManager.GetOfflineBundleStruct("sample_langtext").bundleInfo.timeStamp = DateTime.MinValue;
			calls.Clear();
			player.ClearRunningScene();
			World.Frames(2);
			// After the failed check no init starts, the menu is back at level 0 and no instance
			// of the bundle is left in the scene.
			player.StartCoroutine(player.LoadFromTestServer("sample"));
			World.Frames(60);
			Assert.DoesNotContain("OnInitStart", calls);
			Assert.Equal(0, player.GetMenuLevel());
			Assert.Null(GameObject.Find("sample(Clone)"));
		}

		[Fact]
		public void OfflineModeListsTheCachedBundlesLoadsThemFromTheCacheAndClearingEmptiesBoth() {
			var player = Launcher();
			var calls = LoadFromMenu("sample");
			World.Until(() => calls.Contains("OnReady"));

			string data = Application.persistentDataPath;
			var o = World.Fresh();
			o.dataDir = data;
			// The server folder points to a subfolder that does not exist, so this second launcher
			// starts offline and lists only what the first run cached.
			o.serverDir = Path.Combine(data, "unreachable");
			Host.Scenes.Setup(o);
			player = Host.Scenes.BuildLauncher(o);
			World.Frames(3);
			Assert.True(player.GetOfflineModeOn());
			// The offline list shows the cached project by its full category path rather than by
			// menu level.
			Assert.Equal(new[] { "MOZ/tool/sample" }, Items(player));
			calls = World.Calls();
			World.Click("sample");
			World.Until(() => calls.Contains("OnReady"));

			player.ClearRunningScene();
			player.SetDevelopmentMenuToMain();
			World.Frames(3);
			// Clicking "cache" clears the offline list, its player-prefs key and the cached
			// version of the bundle, as the three assertions check.
			World.Click("cache");
			World.Frames(3);
			Assert.Empty(RenderPlayer.offlineBundleManager.offlineList);
			Assert.False(PlayerPrefs.HasKey("RENDERPLAYER_OFFLINE_BUNDLE_LIST"));
			Assert.False(Caching.IsVersionCached("sample.unity3d", 1));
		}

		[Fact]
		public void TheLoadingScreenFillsThenTheServiceStartsWithTheOverridesAndTheLauncherSettings() {
			var player = Launcher();
			// The override sets settings.volume to 0.3; after OnReady the merged init data reads
			// 0.3 at three decimal places.
			player.dbInitOverrides = new[] { new TextAsset("{\"settings\":{\"volume\":0.3}}") };
			RenderPlayer.loadingProgress.showProgress = true;
			var calls = LoadFromMenu("sample");
			World.Until(() => calls.Contains("OnInitStart"));
			Assert.NotNull(RenderPlayer.loadingProgress.GetLoaderObject());
			// While the service is starting, its initialization list holds a delay entry and the
			// progress is still below 1. It reaches exactly 1 at OnReady.
			Assert.Contains(k.service.initializationProcessData, p => p.target is RenderPlayerServiceInitializationDelay);
			Assert.True(RenderPlayer.loadingProgress.currentState < 1);
			World.Until(() => calls.Contains("OnReady"));
			Assert.Equal(1, RenderPlayer.loadingProgress.currentState);
			Assert.Equal(0.3, (double)kData.dbinit["settings"]["volume"], 3);
			Assert.EndsWith("/projects/MOZ/tool/sample", k.dataSource.GetBundlePath());
			Assert.Equal(player.startAction, k.service.startAction);
		}

		[Fact]
		public void TheNextProjectComesFromTheRelatedItemTheBackTo3DMenuRequestAndOpen3D() {
			var player = Launcher();
			var calls = LoadFromMenu("sample");
			World.Until(() => calls.Contains("OnReady"));
			calls.Clear();
			// Asking for the 3D menu from a running project loads 3dmenu and passes the current
			// project's id as its starterId.
			k.events.DoExecuteMenu3D();
			World.Until(() => calls.Contains("OnReady"));
			Assert.StartsWith("3dmenu", k.service.name);
			Assert.Equal("sample", (string)kData.dbinit["settings"]["starterId"]);
			Assert.Equal("3D menü", (string)kData.language.dbinit["title"]);

			calls.Clear();
			var related = new RelatedStruct();
			related.id = "sample";
			related.category = "MOZ/tool";
			// A related item names its id and category path; the test checks that OnExecuteRelated
			// is recorded before the new project's OnInitStart.
			k.events.DoExecuteRelated(related);
			World.Until(() => calls.Contains("OnReady"));
			Assert.True(calls.IndexOf("OnExecuteRelated") < calls.IndexOf("OnInitStart"));
			Assert.StartsWith("sample", k.service.name);

			calls.Clear();
			// Open3D takes category, subcategory and project id as separate arguments.
			new GameObject("control").AddComponent<RenderPlayerMenuControl>().Open3D("MOZ", "tool", "3dmenu");
			World.Until(() => calls.Contains("OnReady"));
			Assert.StartsWith("3dmenu", k.service.name);
		}

		[Fact]
		public void ALanguageChangeLoadsThatLanguagesNarrationAndFocusLossPausesTheProject() {
			var player = Launcher();
			var calls = LoadFromMenu("sample");
			World.Until(() => calls.Contains("OnReady"));
			var narration = GameObject.Find("Narration").GetComponent<AudioSource>();
			World.Until(() => narration.clip.name == "narration");
			// The language switch loads the English narration bundle. The narration source then
			// holds the dummy clip rather than the Hungarian clip it played before.
			Host.Program.Run("send RENDERPLAYER_MANAGER ExecuteValdatroBookRequest {\"SetLanguage\":{\"id\":\"en\"}}");
			World.Until(() => player.GetComponents<RenderPlayerBundleWWW>().Any(w => w.bundleID == "sample_langnarr_en" && !w.loadFailed));
			World.Until(() => kData.language.id == "en" && narration.clip.name == kConstants.DUMMY_AUDIO_CLIP_NAME);

			// Losing focus sets the time scale and the listener volume to 0. Regaining focus sets
			// the time scale back to 1 and the volume to a non-zero value.
			player.OnApplicationFocus(false);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(0, AudioListener.volume);
			player.OnApplicationFocus(true);
			Assert.Equal(1, Time.timeScale);
			Assert.NotEqual(0, AudioListener.volume);
		}

		[Fact]
		public void ANarrationContainerIsDownloadedInTheCurrentLanguageAndItsInstanceMade() {
			var player = Launcher();
			var calls = LoadFromMenu("sample");
			World.Until(() => player.GetComponents<RenderPlayerBundleWWW>().Any(w => w.bundleID == "sample_langnarr_hu"));
			// as a scene's container holds it: its flags unset
			var container = new AssetBundleContainer { id = "sample", type = AssetBundleType.ProjectBundleNarr, loadFailed = false };
			// The request is filled in from the current language, so the container's URL ends in
			// the _hu narration bundle and its instance carries that name.
			player.NewAssetBundleLoadRequest(container);
			World.Until(() => container.isDone);
			Assert.EndsWith("/langnarrs/sample_langnarr_hu.unity3d", container.bundleUrl);
			Assert.Equal("sample_langnarr_hu(Clone)", container.bundleInstance.name);
		}

		[Fact]
		public void QuittingAProjectGoesBackToThe3DMenuOnlyWhenOpenedFromItAndSaysGoodbyeToTheHost() {
			var player = Launcher();
			// With returnToMenu3D set, the first Escape from a project opened from the 3D menu
			// reopens 3dmenu. The second Escape leaves the projects and shows the server menu
			// again.
			player.returnToMenu3D = true;
			var calls = LoadFromMenu("3dmenu");
			World.Until(() => calls.Contains("OnReady"));
			calls.Clear();
			MenuTests.ClickTile("sample");
			World.Until(() => calls.Contains("OnReady"));
			calls.Clear();
			Host.Program.Run("key Escape");
			World.Until(() => calls.Contains("OnReady"));
			Assert.StartsWith("3dmenu", k.service.name);
			Host.Program.Run("key Escape");
			World.Frames(3);
			Assert.False(player.IsProjectRun());
			Assert.Contains("MOZ", World.Screen());
			// Quitting sends a final message to the host page, which shows in the call list.
			player.OnApplicationQuit();
			Assert.Contains("OnSendJsonMsgToMozaBook", calls);
		}

		[Fact]
		public void AWebPlayerQuitsWhenANewerInstanceStartsOrNothingOpenedItAndABookPlayerSaysNotFound() {
			var player = Launcher("ValdatroWeb_Windows");
			// The field is set to 0 before frames run; after 30 frames the player has not quit,
			// and a stored open time other than the one it saved makes it quit within 60 frames.
			player.valdatroWebMultiAppTestInSeconds = 0;
			World.Frames(30);
			Assert.False(Application.quitRequested);
			PlayerPrefs.SetString("RENDERPLAYER_APPLICATION_OPEN_TIMESTAMP", "1");
			World.Frames(60);
			Assert.True(Application.quitRequested);

			player = Launcher("ValdatroWeb_Windows");
			// With an open URL set, a web player that was not opened from outside quits at once. A
			// book-mode player shows "Not found" and stays open instead.
			player.valdatroWebOpenUrl = "http://example.org/open";
			player.ThereWasNoExternalOpen();
			Assert.True(Application.quitRequested);

			player = Launcher("ValdatroBook_Windows");
			player.ThereWasNoExternalOpen();
			World.Until(() => World.Screen().Contains("Not found"));
			Assert.False(Application.quitRequested);
		}

		[Fact]
		public void AFailedLoadShowsItsErrorInTheUsersLanguageOverTheBlankSceneAndAnyButtonQuits() {
			var player = Launcher("ValdatroWeb_Windows");
			PlayerPrefs.SetString(kConstants.PLAYERPREFS_USER_SELECTED_LANG, "hu");
			// Binding port 0 makes the system pick a free port, which is read and released so the
			// HTTP listener below can take it.
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			using (var server = new System.Net.HttpListener()) {
				server.Prefixes.Add("http://127.0.0.1:" + port + "/");
				server.Start();
				System.Threading.Tasks.Task.Run(() => {
					while (server.IsListening) {
						// Every request gets 404. Once the listener stops at the end of the using
						// block, GetContext throws and the background task returns.
						try { var context = server.GetContext(); context.Response.StatusCode = 404; context.Response.Close(); } catch (Exception) { return; }
					}
				});
				player.RunAsValdatroApp("{\"bundleUrl\":\"http://127.0.0.1:" + port + "/MOZ/tool/sample\"}");
				// The fetch runs on another thread: frames run until it has answered, however long that takes here.
				var clock = System.Diagnostics.Stopwatch.StartNew();
				while (!World.Screen().Contains("[button] OK") && clock.Elapsed.TotalSeconds < 60) { System.Threading.Thread.Sleep(5); World.Frames(1); }
			}
			// The user language was set to "hu" before the load, so the 404 shows as that
			// language's not-found text over BlankAssetScene. OK then quits.
			Assert.Contains("Nem található", World.Screen());
			Assert.NotNull(GameObject.Find("BlankAssetScene"));
			World.Click("OK");
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void WwwErrorsMapToTheirIdsAndAnUnknownOneKeepsThePreviousId() {
			var player = Launcher();
			string[] errors = { "403 Forbidden", "404 Not Found", "408 Request Timeout", "Couldn't open file /x", "Couldn't resolve host 'x'" };
			string[] ids = { "errorForbidden", "errorNotFound", "errorTimeout", "errorTimeout", "errorHostNotFound" };
			// The two arrays are paired by index: each WWW error text is passed in, and the
			// private field read by reflection must then hold the id at the same position.
			for (int i = 0; i < errors.Length; i++) {
				player.SetBundleLoadFailedErrorIdFromWWWError(errors[i]);
				Assert.Equal(ids[i], typeof(RenderPlayer).GetField("bundleLoadFailedErrorId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(player));
			}
		}

		[Fact]
		public void TheSelfUpdaterDownloadsANewerVersionAndUnpacksItOverTheDataFolderOnQuitUnlessDisabled() {
			var player = Launcher("ValdatroBook_Windows");
			var updater = player.GetComponent<RenderPlayerSelfUpdater>();
			string server = "file:///" + Path.Combine(World.Server, "update");
			// A disable.selfupdate file in the data folder's parent stops the download, so no
			// update.zip appears. Once the file is deleted, the same call downloads it.
			File.WriteAllText(Path.Combine(Application.dataPath, "..", "disable.selfupdate"), "");
			updater.InitSelfUpdateWithBaseUrl(server);
			World.Frames(10);
			Assert.False(File.Exists(Path.Combine(Application.dataPath + "/update.zip")));
			File.Delete(Path.Combine(Application.dataPath, "..", "disable.selfupdate"));
			updater.InitSelfUpdateWithBaseUrl(server);
			World.Until(() => File.Exists(Application.dataPath + "/update.zip"));
			World.Frames(2);
			Assert.False(File.Exists(Path.Combine(Application.dataPath, "update_applied.txt")));
			// The downloaded archive is unpacked on quit, not on download: update_applied.txt is
			// absent before Application.Quit and present after it.
			Application.Quit();
			Assert.True(File.Exists(Path.Combine(Application.dataPath, "update_applied.txt")));
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void ABookPlayerUnpacksATestUpdateAtOnceAndQuits() {
			var player = Launcher("ValdatroBook_Windows");
			// A test_update.zip already in the data folder makes the book player unpack it inside
			// InitSelfUpdateWithBaseUrl and request quit, with no frames run.
			File.Copy(Path.Combine(World.Server, "update", "files", "update.zip"), Application.dataPath + "/test_update.zip");
			player.GetComponent<RenderPlayerSelfUpdater>().InitSelfUpdateWithBaseUrl("file:///" + Path.Combine(World.Server, "update"));
			Assert.True(File.Exists(Path.Combine(Application.dataPath, "update_applied.txt")));
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void LocalAppDataModeListsTheProjectsUnderTheDataFolderAndForcedDownloadLeavesTheCacheAlone() {
			var player = Launcher();
			string source = Path.Combine(World.Server, "projects", "MOZ", "tool", "sample", "bundles");
			// Copies the sample's bundles under the data folder with their relative layout kept,
			// as MOZ/tool/sample/bundles, which local app data mode lists.
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories)) {
				string copy = Path.Combine(Application.persistentDataPath, "MOZ", "tool", "sample", "bundles", Path.GetRelativePath(source, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			World.Click("Lokális App Data");
			World.Frames(2);
			Assert.Equal(new[] { "MOZ/tool/sample" }, Items(player));
			Assert.Contains("Lokális App Data mód", World.Screen());
			// Forced download sets the ignore-cache flag, so the load below reaches OnReady yet
			// leaves no cached version and no offline-list entry.
			World.Click("Kényszerítés");
			Assert.True(player.GetIgnoreCachedBundleLoading());
			var calls = World.Calls();
			World.Click("MOZ/tool/sample");
			World.Until(() => calls.Contains("OnReady"));
			Assert.False(Caching.IsVersionCached("sample.unity3d", 1));
			Assert.Null(RenderPlayer.offlineBundleManager.GetOfflineBundleStruct("sample"));
		}
	}
}
