/*
 * Drives the sample project's service scene as the host page and the user would, through commands
 * sent with Host.Program.Run, clicks on drawn texts and direct calls. The tests then check the
 * host page's recorded calls, the dbinit JSON, globals, audio state and the drawn screen. Most
 * tests start through Ready, which captures calls as "Name(args)" strings from before the first
 * frame. A few build the scene themselves so they can set the platform, the scene or the culture
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The service scene the host builds, driven as the host page and the user drive it
	/// (host page, messages, settings, language, volume, quit modes).</summary>
	public class ServiceTests {

		/// <summary>The sample project started alone and ready, the host page's calls recorded.</summary>
		static kService Ready(out List<string> calls) {
			// World.Start calls before right after building the scene and before running any
			// frame. So recorded is set by the time World.Ready returns, and Record wraps the
			// name-only recorder Start installed, letting both see every call.
			List<string> recorded = null;
			var service = World.Ready(root => recorded = World.Record());
			calls = recorded;
			return service;
		}

		/// <summary>
		/// For example, Send(service, "OverrideOriginalCamera", "2") runs "send &lt;service
		/// name&gt; OverrideOriginalCamera 2".
		/// </summary>
		static void Send(kService service, string method, string arg) { Host.Program.Run("send " + service.name + " " + method + " " + arg); }

		// ---- the host page interface ----

		[Theory]
		[InlineData("{\"id\":\"passed\",\"settings\":{\"languages\":[\"en\"],\"language\":\"en\"}}", "passed", "Sample project")]
		[InlineData("", "sample", "Minta projekt")]
		public void AWebProjectWaitsForTheHostPageAndStartsOnTheDbinitItPasses(string dbinit, string id, string title) {
			World.Fresh();
			// The WebGL platform is set before the scene is built, so the service asks the page
			// for its init and does not start alone. After 20 frames the request is there and the
			// init has not started. With an empty dbinit the project's own id and title apply,
			// while a passed dbinit gives "passed" and the English title.
			Application.platform = RuntimePlatform.WebGLPlayer;
			var calls = World.Record();
			var service = Host.Scenes.BuildService(World.Sample);
			World.Frames(20);
			Assert.Contains("OnRequestForExternalInit()", calls);
			Assert.DoesNotContain("OnInitStart()", calls);
			Send(service, "SetServicePath", "service");
			Send(service, "ExternalInitialize", dbinit);
			World.Until(() => calls.Contains("OnReady()"));
			Assert.Contains("OnOpen3DMessage(" + id + ")", calls);
			World.Frames(30);
			Assert.Contains(title, World.Screen());
		}

		[Fact]
		public void TheHostPageChoosesTheCameraTheLoaderFadesBackTo() {
			World.Fresh();
			var calls = World.Record();
			var service = Host.Scenes.BuildService(World.Sample);
			var manager = service.transform.Find(kConstants.MAIN_CAMERA).GetComponent<kCameraManager>();
			World.Frames(1);
			// After one frame the manager is at index 1. The override sent before ready makes
			// index 2 the camera it fades back to, and the same object is returned as the original
			// camera.
			Assert.Equal(1, manager.cameraIndex);
			Send(service, "OverrideOriginalCamera", "2");
			World.Until(() => calls.Contains("OnReady()"));
			Assert.Equal(2, manager.cameraIndex);
			Assert.Same(manager.cameras[2], service.GetOriginalCamera());
		}

		[Fact]
		public void TheHostPageSwitchesFullScreenResizesTheSkinAndNamesTheBrowser() {
			var service = Ready(out var calls);
			// The argument is "1" for on and "0" for off. Full screen hides the title, and the
			// dbinit's settings record the flag.
			Send(service, "OnRequestForFullScreen", "1");
			World.Frames(30);
			Assert.True(kGlobals.fullScreen);
			Assert.DoesNotContain("Minta projekt", World.Screen());
			Assert.True((bool)kData.dbinit["settings"]["fullScreen"]);
			Send(service, "OnRequestForFullScreen", "0");
			World.Frames(60);
			Assert.False(kGlobals.fullScreen);
			Assert.Contains("Minta projekt", World.Screen());
			// The page's own requests are not echoed back to it.
			Assert.DoesNotContain(calls, c => c.StartsWith("OnFullScreen"));

			// At a 1.5 scale the skin id becomes default_150, and the help tool button is drawn
			// 60x60 at y = 6.
			Send(service, "OnRequestForSkinResize", "1.5");
			World.Frames(90);
			Assert.Equal("default_150", kSkinManager.skinId);
			Assert.Matches(@"Tool Button help \w+ @\(\d+,6 60x60\)", World.Screen());

			Send(service, "SetBrowser", "Firefox");
			// This key chord shows the browser name set by SetBrowser on the screen.
			Host.Program.Run("key LeftControl+LeftShift+F12");
			Assert.Contains("Browser: Firefox", World.Screen());
		}

		// An internal service in the scene stands in for the host page: it is asked for the init and passes its dbinit.
		[Fact]
		public void AnInternalServiceInTheSceneAnswersTheRequestForTheInitWithItsDbinit() {
			World.Fresh();
			// The before callback runs before the first frame, so internalService is already set
			// when the service asks for its init.
			World.Start(World.Sample, root => {
				var internalService = root.AddComponent<InternalService>();
				internalService.dbinit = new TextAsset("{\"id\":\"passed\",\"settings\":{\"languages\":[\"en\"],\"language\":\"en\"}}");
				root.GetComponent<kService>().internalService = internalService;
			});
			Assert.Equal("passed", kJson.JsonToString(kData.dbinit["id"]));
			Assert.Equal("en", kData.language.id);
		}

		// A second scene of the project starts as the first did; the host page hears the scene change, not ready again.
		[Fact]
		public void ASecondSceneOfTheProjectStartsAndReportsTheSceneChange() {
			var service = Ready(out var calls);
			// The first service is destroyed at once, and the recorder it installed stays on
			// Application.externalCallReceiver. So the calls of both scenes land in one list: two
			// scene changes but one OnReady.
			UnityEngine.Object.DestroyImmediate(service.gameObject);
			Host.Scenes.BuildService(World.Sample);
			World.Frames(120);
			Assert.True(kGlobals.sceneStarted);
			Assert.Equal(2, calls.Count(c => c.StartsWith("OnSceneChanged(")));
			Assert.Single(calls, "OnReady()");
		}

		// ---- messages to the host ----

		[Fact]
		public void QuittingInInternalModeSendsTheServiceStateToTheBookApp() {
			var service = Ready(out var calls);
			// In the default mode the quit goes through and no state update is sent. CancelQuit
			// clears the request before the internal-mode run.
			service.ApplicationQuitRequest(ApplicationQuitEvent.ToolBarExitButton);
			Assert.True(Application.quitRequested);
			Assert.DoesNotContain(calls, c => c.StartsWith("OnSendJsonMsgToMozaBook({\"OnUpdateState\""));
			Application.CancelQuit();

			service.mozaBookCommunicationMode = MozaBookCommunicationMode.InternalService;
			k.control.SetVolume(0.5f);
			service.ApplicationQuitRequest(ApplicationQuitEvent.ToolBarExitButton);
			string sent = calls.FindLast(c => c.StartsWith("OnSendJsonMsgToMozaBook({\"OnUpdateState\""));
			Assert.NotNull(sent);
			// The base64 state starts right after the 9-character "state":" key and runs to the
			// next quote. It decodes to UTF-8 JSON.
			string b64 = sent.Substring(sent.IndexOf("\"state\":\"") + 9).Split('"')[0];
			JsonData state = JsonMapper.ToObject(Encoding.UTF8.GetString(Convert.FromBase64String(b64)));
			Assert.Equal("sample", (string)state["id"]);
			Assert.Equal("intro", (string)state["initButton"]);
			// The volume set to 0.5 is stored as 5.0, ten times its 0–1 value, and the listener is
			// silenced after the quit request.
			Assert.Equal(5.0, (double)state["globals"]["volume"]);
			Assert.Equal("hu", (string)state["globals"]["language"]);
			Assert.Equal(0f, AudioListener.volume);
		}

		[Fact]
		public void ADraggedVolumeIsSentToTheBookAppOnceTheMouseIsReleased() {
			Ready(out var calls);
			calls.Clear();
			// The volume slider is the one drawn above kScreen.rect.top.
			Rect slider = GUI.drawn.Find(d => d.kind == "slider" && d.rect.y < kScreen.rect.top).rect;
			// The drag goes 40 pixels right along the slider's centre line, from x + 2 to x + 42.
			// The invariant culture keeps '.' as the decimal point in the command.
			Host.Program.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {1}", slider.x + 2, slider.center.y, slider.x + 42));
			World.Frames(2);
			Assert.Equal(0.42f, kGlobals.volume, 3);
			Assert.Equal(0.42f, AudioListener.volume, 3);
			// Exactly one message goes out after the drag, with 0.42 written as "4.2".
			Assert.Equal(new[] { "OnSendJsonMsgToMozaBook({\"OnVolumeChanged\":{\"volume\":\"4.2\"}})" }, calls.FindAll(c => c.Contains("OnVolumeChanged")));

			// Held down, nothing is sent; the same value again sends nothing either.
			Input.SetMouseButton(0, true);
			k.control.SetVolume(0.3f);
			World.Frames(3);
			Assert.DoesNotContain(calls, c => c.Contains("\"3\""));
			Input.SetMouseButton(0, false);
			World.Frames(1);
			Assert.Contains("OnSendJsonMsgToMozaBook({\"OnVolumeChanged\":{\"volume\":\"3\"}})", calls);
			calls.Clear();
			k.control.SetVolume(0.3f);
			World.Frames(3);
			Assert.DoesNotContain(calls, c => c.Contains("OnVolumeChanged"));
		}

		// ---- settings ----

		[Fact]
		public void ServiceDefaultsApplyWhereTheDbinitIsSilentAndTheDbinitOverridesThem() {
			Ready(out var calls);
			// service.json: volume 1, popupUptime 3, fontSize 1; the project's dbinit: volume 0.8.
			Assert.Equal(0.8f, kGlobals.volume);
			Assert.Equal(0.8f, AudioListener.volume, 3);
			Assert.Equal(3f, k.popupMenu.uptime);
			Assert.Equal(1f, kJson.JsonToFloat(kData.dbinit["settings"]["fontSize"]));
			Assert.True(k.control.HasExternalsBeenSet());
			Assert.Contains("Tool Button volume Enabled", World.Screen());
			Assert.Contains("OnUpdateDbinitData(settings, volume, 0.8)", calls);
		}

		[Fact]
		public void AValueSenderWritesBackToTheDbinitWithoutChangingTheRuntimeState() {
			Ready(out var calls);
			// A Value sender writes 0.3 to the dbinit and the page, leaves the listener at 0.8 and
			// still moves the slider after a frame.
			k.control.SetVolume(0.3f, SenderType.Value);
			Assert.Equal(0.3, (double)kData.dbinit["settings"]["volume"], 3);
			Assert.Contains("OnUpdateDbinitData(settings, volume, 0.3)", calls);
			Assert.Equal(0.8f, AudioListener.volume, 3);
			World.Frames(1);
			Assert.Contains("[slider] 0.3", World.Screen());

			// A UI sender changes the runtime state and leaves the dbinit alone.
			k.control.SetVolume(0.6f, SenderType.ToolButton);
			Assert.Equal(0.6f, AudioListener.volume, 3);
			Assert.Equal(0.3, (double)kData.dbinit["settings"]["volume"], 3);
		}

		// A minimum version compares part by part: 1.1.36, the service's version, is above 1.1.4
		[Fact]
		public void ASettingAndAGroupWhoseMinimumVersionIsBelowTheServicesStayEnabled() {
			World.Ready();
			var group = new SettingsGroupStruct();
			// Compared as strings, "1.1.36" would sort below "1.1.4". Compared part by part, 36 >
			// 4, so both the group and its setting stay enabled.
			group.JsonToObject("g", JsonMapper.ToObject("{\"order\":1,\"visible\":true,\"minVersion\":\"1.1.4\",\"settings\":{\"s\":"
				+ "{\"type\":\"slider\",\"order\":1,\"visible\":true,\"sliderMin\":0,\"sliderMax\":1,\"sliderValue\":0,\"minVersion\":\"1.1.4\"}}}"));
			Assert.True(group.enabled);
			Assert.True(group.settings[0].enabled);
		}

		// ---- popup menu ----

		[Fact]
		public void ThePopupMenus3DMenuItemAsksToGoBackToTheMenu() {
			Ready(out var calls);
			// The popup opens from the last drawn button that is 48 wide. The menu item needs a
			// confirmation after 20 frames before OnExecuteMenu3D is sent.
			Host.Gestures.Click(GUI.drawn.Last(d => d.kind == "button" && d.rect.width == 48).rect.center);
			World.Click("3D menü");
			World.Frames(20);
			World.Click("Igen");
			Assert.Contains("OnExecuteMenu3D()", calls);
		}

		// A skin the build lacks, chosen on the settings page (the page scrolled to it)
		[Fact]
		public void ASkinThatIsNotInstalledKeepsTheOldOneAndBringsTheBarsBack() {
			Ready(out var calls);
			World.Click("Tool Button settings");
			World.Frames(40);
			// The drag scrolls the settings page up 90 pixels so the skin choice is in reach.
			Host.Program.Run("drag 800 690 800 600");
			World.Frames(30);
			World.Click("dark");
			World.Frames(90);
			// The choice still reaches the dbinit and the page, but the skin id stays default_100
			// and all three bars remain enabled.
			Assert.Contains("OnUpdateDbinitData(settings, skin, dark)", calls);
			Assert.Equal("default_100", kSkinManager.skinId);
			Assert.True(k.toolBar.enabled && k.controlBar.enabled && k.settingsPage.enabled);
			Assert.Contains("Minta projekt", World.Screen());
		}

		// ---- language ----

		[Fact]
		public void ChoosingEnglishOnTheSettingsPageSwitchesTheLanguage() {
			Ready(out var calls);
			World.Click("Tool Button settings");
			World.Frames(60);
			// Choosing English updates the globals, the language data, the title sent to the page,
			// the dbinit and the saved player preference.
			World.Click("English");
			World.Frames(90);
			Assert.Equal("en", kGlobals.languageId);
			Assert.Equal("en", kData.language.id);
			Assert.Contains("OnTitleChanged(Sample project)", calls);
			Assert.Contains("OnUpdateDbinitData(settings, language, en)", calls);
			Assert.Contains("Sample project", World.Screen());
			Assert.Contains("Languages", World.Screen());
			Assert.Equal("en", PlayerPrefs.GetString(kConstants.PLAYERPREFS_USER_SELECTED_LANG));
		}

		// ---- volume, mute, music ----

		[Fact]
		public void TheVolumeIconMutesAndUnmutesAndMusicMutesTheMusic() {
			World.Ready();
			var music = GameObject.Find("Music").GetComponent<ExternalAudio>();
			World.Until(() => music.IsLoaded());
			var source = music.GetAudioSource();

			// Setting 0.5 first gives the unmute a value to return to; it comes back as 0.5, not
			// the dbinit's 0.8. Muting sets the listener, the globals and the dbinit to 0 and
			// disables the icon.
			k.control.SetVolume(0.5f);
			World.Frames(1);
			World.Click("Tool Button volume");
			Assert.Equal(0f, AudioListener.volume);
			Assert.Equal(0f, kGlobals.volume);
			Assert.Equal(0f, kJson.JsonToFloat(kData.dbinit["settings"]["volume"]));
			Assert.Contains("Tool Button volume Disabled", World.Screen());
			World.Click("Tool Button volume");
			Assert.Equal(0.5f, AudioListener.volume, 3);
			Assert.Equal(0.5f, kGlobals.volume, 3);
			Assert.Contains("[slider] 0.5", World.Screen());

			// The service's settings start the music muted; the project's controls show its tool button once it loads.
			Assert.True(source.isPlaying && source.mute);
			Assert.True(k.toolButtons.GetButton("music").visible);
			// Unmuting the music also writes true into the dbinit's settings.
			k.control.SetMusic(true);
			Assert.False(source.mute);
			Assert.True((bool)kData.dbinit["settings"]["music"]);
			k.control.SetMusic(false);
			Assert.True(source.mute);
		}

		// ---- related items, exercise drops ----

		[Fact]
		public void TheRelatedListLoadsAgainAfterAFailedDownloadAndItsItemsShowTheRelatedMenuItem() {
			Ready(out var calls);
			// A download that fails, then an empty list, leave the related item hidden. A later
			// valid list still loads and shows it, so a failure does not block later updates.
			kData.dbinit["settings"]["relatedAddress"] = "related/missing.json";
			k.relatedPage.UpdateRelated();
			World.Frames(10);
			kData.dbinit["settings"]["relatedAddress"] = "related/empty.json";
			k.relatedPage.UpdateRelated();
			World.Frames(10);
			Assert.False(k.popupMenu.GetItem("related").visible);
			kData.dbinit["settings"]["relatedAddress"] = "related/related.json";
			k.relatedPage.UpdateRelated();
			World.Frames(10);
			Assert.True(k.relatedPage.HasRelated());
			Assert.True(k.popupMenu.GetItem("related").visible);
		}

		// The exercise state is JSON on a comma-decimal locale, without a question text in the language data, and for an
		// info whose bold run is too long to be a gap.
		[Fact]
		public void ExerciseDropsSendJsonStateOnACommaDecimalLocale() {
			var culture = CultureInfo.CurrentCulture;
			try {
				// Under hu-HU, culture-aware number formatting uses a comma. The finally block
				// restores the culture so other tests run unaffected.
				CultureInfo.CurrentCulture = new CultureInfo("hu-HU");
				var service = Ready(out var calls);
				service.mozaBookCommunicationMode = MozaBookCommunicationMode.InternalService;
				foreach (var (type, info) in new[] { (ImageDropType.Text, ""), (ImageDropType.Hint, ""), (ImageDropType.Info, "A <b>minta</b> projekt."),
					(ImageDropType.Info, "A <b>minta projekt hosszú, részletes bemutatása</b>.") }) {
					k.infoPage.SetInfo(new InfoStruct { text = info });
					calls.Clear();
					k.textManager.SetScreenshotColors(type);
					World.Frames(3);
					string sent = calls.Find(c => c.StartsWith("OnSendJsonMsgToMozaBook("));
					// The first 24 characters are the call's name and its opening parenthesis, and
					// the last one is the closing parenthesis. What is left is the JSON argument.
					JsonData drop = JsonMapper.ToObject(sent.Substring(24, sent.Length - 25))["OnExerciseDrop"];
					// The decoded state goes through kConverter.SwapBrackets before it is parsed.
					JsonData state = JsonMapper.ToObject(kConverter.SwapBrackets(Encoding.UTF8.GetString(Convert.FromBase64String((string)drop["state"]))));
					Assert.Equal("", (string)state["question_text"]);
					// Only the text drop checks a number. Reading it as 0.3 shows a '.' decimal
					// point was written despite the hu-HU culture.
					if (type == ImageDropType.Text) Assert.Equal(0.3, (double)state["answer_0"]["piny1"], 3);
				}
			} finally {
				CultureInfo.CurrentCulture = culture;
			}
		}

		// ---- quit requests by quit mode ----

		[Fact]
		public void EscapeAndTheExitIconQuitAtOnceByDefault() {
			World.Ready();
			Host.Program.Run("key Escape");
			Assert.True(Application.quitRequested);
			Application.CancelQuit();
			// Clicking at (32, 24), the exit icon, also quits at once.
			Host.Program.Run("clickat 32 24");
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void InDialogModeEscapeAndTheExitIconAskFirstAndOnlyYesQuits() {
			var service = World.Ready();
			service.quitAction = ServiceQuitAction.QuitDialoge;
			Host.Program.Run("key Escape");
			World.Frames(30);
			Assert.Contains("Biztosan kilép?", World.Screen());
			// Declining closes the question without quitting. The exit icon then asks again, and
			// confirming quits.
			World.Click("Nem");
			World.Frames(30);
			Assert.False(Application.quitRequested);
			Assert.DoesNotContain("Biztosan kilép?", World.Screen());
			Host.Program.Run("clickat 32 24");
			World.Frames(30);
			World.Click("Igen");
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void InExternalModeAQuitRequestGoesToTheHost() {
			var service = Ready(out var calls);
			service.quitAction = ServiceQuitAction.ExternalApplicationQuitEvent;
			Host.Program.Run("key Escape");
			// In external mode nothing quits locally, and the page is told the key that asked.
			Assert.False(Application.quitRequested);
			Assert.Contains("OnExternalApplicationQuit(EscapeKeyCode)", calls);
		}
	}
}
