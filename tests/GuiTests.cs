/*
 * Tests the sample project's on-screen service parts (bars, menus, pages, windows, dialogs, texts)
 * by clicks, drags and host commands, checking drawn controls, globals and recorded calls. Ready
 * starts the service fresh and records host calls from before the build. It registers an EventLog
 * as a receiver of k.events before the project is ready, waits for OnReady and 30 more frames,
 * then clears the recorded calls. Tests then read the log's entries, the call strings, the
 * World.Screen dump and the GUI.drawn list. Texts are located through At, whose y counts from the
 * top as Host.Gestures and drag commands expect; mouse hover needs Screen.height - y.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>Records the service's own events (those that never reach the host page) with their first argument.</summary>
	public class EventLog : MonoBehaviour {
		/// <summary>
		/// Each entry is the event name, a space, and the first argument's id; with no arguments
		/// the entry ends with the space.
		/// </summary>
		public List<string> events = new List<string>();
		/// <summary>
		/// Only the first argument is recorded.
		/// </summary>
		void Add(string name, object[] p) { events.Add(name + " " + (p != null && p.Length > 0 ? Id(p[0]) : "")); }
		/// <summary>
		/// Button, icon and menu structs give their id, a text gives its raw text, and a thumbnail
		/// gives its parent button's id. Anything else gives ToString, or "null".
		/// </summary>
		static string Id(object o) {
			if (o is ToolButtonStruct toolButton) return toolButton.id;
			if (o is ControlButtonStruct controlButton) return controlButton.id;
			if (o is ControlIconStruct controlIcon) return controlIcon.id;
			if (o is PopupMenuItemStruct menuItem) return menuItem.id;
			if (o is kText2D text) return text.GetRawText();
			if (o is ThumbnailStruct thumbnail) return thumbnail.parent.id;
			return o == null ? "null" : o.ToString();
		}
		/// <summary>
		/// These handlers are reached by name once Ready registers this object with k.events using
		/// MessageSendingMethod.Send.
		/// </summary>
		void OnToolButtonClick(object[] p) { Add("OnToolButtonClick", p); }
		void OnToolButtonChange(object[] p) { Add("OnToolButtonChange", p); }
		void OnControlButtonClick(object[] p) { Add("OnControlButtonClick", p); }
		void OnControlIconClick(object[] p) { Add("OnControlIconClick", p); }
		void OnPopupMenuItemClick(object[] p) { Add("OnPopupMenuItemClick", p); }
		void OnText2DClick(object[] p) { Add("OnText2DClick", p); }
		void OnThumbnailShow(object[] p) { Add("OnThumbnailShow", p); }
		void OnScreenshotModeEnabled(object[] p) { Add("OnScreenshotModeEnabled", p); }
	}

	/// <summary>Runs an action inside the next frame's Update, where the program's own callers run.</summary>
	public class InFrame : MonoBehaviour {
		/// <summary>
		/// One frame is run so that Update has executed the action by the time Run returns.
		/// </summary>
		public static void Run(Action action) { new GameObject("InFrame").AddComponent<InFrame>().action = action; World.Frames(1); }
		Action action;
		/// <summary>
		/// The action is cleared so it runs only once, even though Destroy takes effect later.
		/// </summary>
		void Update() { if (action != null) action(); action = null; Destroy(gameObject); }
	}

	/// <summary>The service's on-screen parts on the sample project: bars, menus, pages, windows, dialogs and texts.</summary>
	public class GuiTests {

		/// <summary>
		/// The host's calls as strings such as "OnReady()", filled by World.Record.
		/// </summary>
		List<string> calls;
		EventLog log;

		/// <summary>The sample project started alone and ready, its bars slid in; host calls and service events recorded.</summary>
		void Ready(Action beforeStart = null) {
			// Recording starts before the build so that startup calls are captured.
			World.Fresh();
			calls = World.Record();
			Host.Scenes.BuildService(World.Sample);
			// The event hub must exist before the log can be registered.
			World.Until(() => k.events != null);
			log = new GameObject("EventLog").AddComponent<EventLog>();
			k.events.AddToReceivers(log.gameObject, MessageSendingMethod.Send, false);
			// beforeStart runs after the log is registered but before the project reports ready.
			if (beforeStart != null) beforeStart();
			World.Until(() => calls.Contains("OnReady()"));
			World.Frames(30);
			// Cleared so that each test sees only the calls it caused.
			calls.Clear();
		}

		static Vector2 At(string text) { return Host.Program.FindControl(text); }

		/// <summary>Clicks the menu button (the 48 px button above the control bar) that opens the popup menu.</summary>
		static void MenuButton() { Host.Gestures.Click(GUI.drawn.Last(d => d.kind == "button" && d.rect.width == 48).rect.center); }

		// ---- bars and menus ----

		[Fact]
		public void ToolBarShowsTheServiceButtonsAndAClickRunsTheirAction() {
			Ready();
			string screen = World.Screen();
			Assert.Contains("Minta projekt", screen);
			// Finds each tool button's label position in the screen dump. A disabled button is
			// looked up by its bare prefix, any other by its "Enabled" label. All four must be
			// present and in this left-to-right order.
			var order = new[] { "help", "info", "settings", "volume" }.Select(id => screen.IndexOf("Tool Button " + id + " Disabled") >= 0 ? screen.IndexOf("Tool Button " + id) : screen.IndexOf("Tool Button " + id + " Enabled")).ToArray();
			Assert.True(order.All(i => i >= 0) && order.SequenceEqual(order.OrderBy(i => i)), screen);
			Assert.Equal("Súgó", k.toolButtons.GetButton("help").hint);
			World.Click("Tool Button info");
			World.Frames(30);
			Assert.Contains("OnToolButtonClick info", log.events);
			Assert.Equal("info", k.pageManager.GetCurrentPage().GetId());
			Assert.Contains("Tool Button info Enabled", World.Screen());
			// Opening a page is reported to the host as a settings update naming the page.
			Assert.Contains("OnUpdateDbinitData(settings, page, info)", calls);
		}

		[Fact]
		public void ControlBarClickSelectsTheSceneButtonAndHoverShowsItsThumbnail() {
			Ready();
			// Waits until the parts button has its thumbnail, so hovering can show it.
			World.Until(() => k.controlButtons.GetButton("parts").thumbnail);
			Vector2 p = At("Bevezetés");
			// At gives y from the top, while the mouse position counts from the bottom.
			Input.SetMousePosition(new Vector3(p.x, Screen.height - p.y, 0));
			World.Frames(30);
			// Hovering the "Bevezetés" button shows no thumbnail; hovering "Részek" does.
			Assert.False(k.thumbnail.enabled);
			p = At("Részek");
			Input.SetMousePosition(new Vector3(p.x, Screen.height - p.y, 0));
			World.Frames(30);
			Assert.True(k.thumbnail.enabled);
			Assert.Contains("OnThumbnailShow parts", string.Join("|", log.events));
			// The thumbnail is drawn as a texture taller than 50 px, ending at or above the
			// button.
			Assert.Contains(GUI.drawn, d => d.kind == "texture" && d.rect.yMax <= At("Részek").y && d.rect.height > 50);
			// Moving 40 px aside hides the thumbnail within two frames.
			Input.SetMousePosition(new Vector3(p.x + 40, Screen.height - p.y, 0));
			World.Frames(2);
			Assert.False(k.thumbnail.enabled);
			World.Click("Részek");
			Assert.Contains("OnControlButtonClick parts", log.events);
			Assert.Equal("parts", k.controlButtons.GetCurrentButton().id);
			Assert.Contains("OnUpdateDbinitData(settings, startButton, parts)", calls);
		}

		[Fact]
		public void LogoGoesFullScreenAndAClickOnTheWatermarkComesBack() {
			Ready();
			// The logo is the 80 px wide button.
			Host.Gestures.Click(GUI.drawn.First(d => d.kind == "button" && d.rect.width == 80).rect.center);
			Assert.Contains("OnFullScreen(True)", calls);
			World.Frames(60);
			Assert.True(kGlobals.fullScreen);
			Assert.DoesNotContain("Bevezetés", World.Screen());
			Assert.True(k.watermark.enabled);
			Host.Gestures.Click(k.watermark.GetRect().center);
			Assert.Contains("OnFullScreen(False)", calls);
			World.Frames(60);
			Assert.Contains("Bevezetés", World.Screen());
			Assert.False(k.watermark.enabled);
			Assert.True(k.menuButtonBar.enabled);
			// With the menu button hidden first, leaving full screen must not turn its bar back
			// on.
			k.control.SetMenuButtonVisible(false);
			k.control.SetFullScreen(false);
			Assert.False(k.menuButtonBar.enabled);
		}

		[Fact]
		public void AQueuedToolButtonSettingIsAppliedOnceAndALaterDirectOneHolds() {
			Ready();
			k.toolButtons.AddPendingButtonVisibility("help", false);
			// A pending setting for an id with no button must be passed over.
			k.toolButtons.AddPendingButtonVisibility("none", true);
			World.Frames(2);
			Assert.False(k.toolButtons.GetVisible("help"));
			// A direct setting made after the pending one has been applied must not be overridden
			// by it.
			k.toolButtons.SetVisible("help", true);
			World.Frames(2);
			Assert.Contains("Tool Button help", World.Screen());
		}

		[Fact]
		public void ASkinWithoutTheExitIconStyleKeepsTheTitleIcon() {
			Ready();
			// Renaming the style means lookup by its name fails; the title icon left of the title
			// must still be drawn 40 px wide.
			k.skinManager.GetCurrentGUISkin().FindStyle("Tool Bar Title Icon Exit").name = "Unused";
			World.Frames(2);
			Assert.Equal(40, GUI.drawn.Last(d => d.kind == "button" && d.rect.xMax <= At("Minta projekt").x).rect.width);
		}

		[Fact]
		public void ContrastBarShowsWhileContrastChangesAndFadesAfterItsUptime() {
			Ready();
			k.control.SetContrastVisible(true);
			// The value 1.5 in the range 0..2 gives a bar value of (1.5 - 0) / (2 - 0) = 0.75.
			k.control.SetContrast(1.5f, 0f, 2f);
			World.Frames(3);
			Assert.True(k.contrastBar.enabled);
			Assert.Equal(0.75f, k.contrastBar.GetValue(), 3);
			Assert.Equal(2, GUI.drawn.Count(d => d.kind == "box" && d.rect.height > 300));
			// After 90 frames without changes the bar hides.
			World.Frames(90);
			Assert.False(k.contrastBar.enabled);
		}

		// ---- pages, windows, dialogs and texts ----

		[Fact]
		public void PagesFromTheToolBarAndPopupMenuOpenOneAtATimeSlideInAndCloseWithTheirButton() {
			Ready();
			World.Click("Tool Button help");
			World.Frames(10);
			// The title's x is read mid-slide; 40 frames later it must be further left.
			float sliding = At("Súgó").x;
			World.Frames(40);
			Assert.True(At("Súgó").x < sliding);
			Assert.Contains("OnUpdateDbinitData(settings, page, help)", calls);
			MenuButton();
			World.Click("Beállítások");
			World.Frames(40);
			Assert.Equal("settings", k.pageManager.GetCurrentPage().GetId());
			// Opening settings from the popup menu replaces help, and the last page update sent
			// names settings.
			Assert.Equal("OnUpdateDbinitData(settings, page, settings)", calls.Last(c => c.StartsWith("OnUpdateDbinitData(settings, page")));
			Assert.DoesNotContain("A minta projekt használata", World.Screen());
			Assert.Contains("Tool Button help Disabled", World.Screen());
			Assert.Contains("Betűméret", World.Screen());
			Rect title = GUI.drawn.First(d => d.kind == "label" && d.text == "Beállítások").rect;
			// The close button is the first button right of the title label, with its centre
			// within 8 px of the title's centre height.
			Host.Gestures.Click(GUI.drawn.First(d => d.kind == "button" && d.rect.x > title.x && Math.Abs(d.rect.center.y - title.center.y) < 8).rect.center);
			World.Frames(40);
			Assert.Null(k.pageManager.GetCurrentPage());
			Assert.DoesNotContain("Betűméret", World.Screen());
		}

		[Fact]
		public void RelatedPageListsTheServerRowsWithImagesAndAClickExecutesOne() {
			Ready();
			k.control.SetPage("related", true);
			World.Frames(60);
			Assert.Contains("Második minta", World.Screen());
			// The row's image is drawn as a texture.
			Assert.Contains(GUI.drawn, d => d.kind == "texture" && d.text == "110");
			World.Click("Második minta");
			Assert.Contains("OnExecuteRelated(" , string.Join("|", calls));
		}

		[Fact]
		public void SettingsPageGroupsComeFromTheServiceJsonAndAToggleChangesTheFontSize() {
			Ready();
			World.Click("Tool Button settings");
			World.Frames(40);
			string screen = World.Screen();
			// The languages group comes before the font size group in the dump.
			Assert.True(screen.IndexOf("Nyelvek") < screen.IndexOf("Betűméret"), screen);
			Assert.Contains("Setting Toggle Enabled @(642,239", screen);
			World.Click("150%");
			Assert.Equal(1.5f, kGlobals.fontSize);
			// After choosing 150% the enabled toggle is reported at a different position.
			Assert.Contains("Setting Toggle Enabled @(642,271", World.Screen());
		}

		/// <summary>The sample scene's texts.</summary>
		static kText2D[] Texts() { return k.textManager.text2Ds; }

		static void ClickText(kText2D text) {
			// GetScreenRect's y counts from the bottom; Gestures.Click takes y from the top, hence
			// the flip.
			Rect r = text.GetGUITextComponent().GetScreenRect();
			Host.Gestures.Click(new Vector2(r.center.x, Screen.height - r.center.y));
		}

		[Fact]
		public void Text2DWindowShowsItsLabelsUnderTheDataTitleAClickRaisesTheEventAndItDragsAndCloses() {
			Ready();
			var window = GameObject.Find("TextWindow").GetComponent<WindowText2D>();
			Host.Program.Run("send TextWindow Show");
			World.Frames(20);
			string screen = World.Screen();
			Assert.Contains("Első ablak", screen);
			Assert.Contains("[label] Nyereg", screen);
			World.Click("Nyereg");
			Assert.Contains("OnText2DClick Nyereg", log.events);
			float x = window.windowRect.x;
			Vector2 title = At("Első ablak");
			// Drags the title 100 px right at the same height.
			Host.Program.Run(string.Format("drag {0} {1} {2} {1}", title.x, title.y, title.x + 100));
			World.Frames(2);
			Assert.Equal(x + 100, window.windowRect.x, 0);
			// The close button is the last button drawn above and right of the title's position.
			Host.Gestures.Click(GUI.drawn.Last(d => d.kind == "button" && d.rect.y < At("Első ablak").y && d.rect.x > At("Első ablak").x).rect.center);
			World.Frames(20);
			Assert.False(window.GetVisible());
			Assert.DoesNotContain("Első ablak", World.Screen());
		}

		[Fact]
		public void APanelWindowDragsFromAnywhereAndAClosableWindowClosesByItsHeaderButton() {
			Ready();
			var panel = GameObject.Find("PanelWindow").GetComponent<kPanelWindow>();
			var window = GameObject.Find("Window").GetComponent<kWindow>();
			Host.Program.Run("send PanelWindow Show");
			Host.Program.Run("send Window Show");
			World.Frames(20);
			Rect start = panel.windowRect;
			// The panel is dragged by its centre, not by a title, 50 px left.
			Host.Program.Run(string.Format("drag {0} {1} {2} {1}", start.center.x, start.center.y, start.center.x - 50));
			World.Frames(2);
			Assert.Equal(start.x - 50, panel.windowRect.x, 0);
			// The window's close button is the last button drawn inside its rect.
			Host.Gestures.Click(GUI.drawn.Last(d => d.kind == "button" && window.windowRect.Contains(d.rect.center)).rect.center);
			World.Frames(20);
			Assert.False(window.GetVisible());
			Assert.True(panel.GetVisible());
		}

		[Fact]
		public void NavigateToMenu3DDialogDragsByItsTitleYesRaisesTheMenuAndTheLoadFailedDialogQuits() {
			Ready();
			// The dialog is opened from inside a frame's Update.
			InFrame.Run(() => k.windowDialogManager.ShowNavigateToMenu3DDialog());
			World.Frames(20);
			Assert.Contains("Visszalép a 3D menübe?", World.Screen());
			// A centred dialog follows the whole drag, its first step included.
			Vector2 title = At("Vissza a menübe");
			Host.Program.Run(string.Format("drag {0} {1} {2} {3}", title.x, title.y, title.x - 200, title.y - 130));
			World.Frames(10);
			Assert.Equal(title.x - 200, At("Vissza a menübe").x, 0);
			Assert.Equal(title.y - 130, At("Vissza a menübe").y, 0);
			World.Click("Nem");
			World.Frames(20);
			Assert.DoesNotContain("Visszalép a 3D menübe?", World.Screen());
			// "Nem" closes the dialog without telling the host.
			Assert.DoesNotContain("OnExecuteMenu3D()", calls);
			InFrame.Run(() => k.windowDialogManager.ShowNavigateToMenu3DDialog());
			World.Frames(20);
			World.Click("Igen");
			Assert.Contains("OnExecuteMenu3D()", calls);
			InFrame.Run(() => k.windowDialogManager.ShowLoadFailedDialog());
			World.Frames(20);
			Assert.Contains("A projekt nem tölthető be.", World.Screen());
			// The load-failed dialog has only an "OK" button, which asks the application to quit.
			Assert.DoesNotContain("Nem", World.Screen());
			World.Click("OK");
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void TextsGoOffAndOnFromThePopupMenuWithTheExerciseIconAndTheModeSubmenuSetsTheMode() {
			Ready();
			kText2D[] texts = Texts();
			Assert.True(texts[0].GetGUITextComponent().enabled);
			Assert.Contains("Control Icon AddTask", World.Screen());
			// The texts' hints are items enough for the board game, which the project turns on.
			Assert.Contains("Control Icon GiveTask", World.Screen());
			MenuButton();
			// The popup item turns texts off: the global flag, the text components, a host update
			// and both icons.
			World.Click("Feliratok");
			World.Frames(5);
			Assert.False(kGlobals.texts);
			Assert.False(texts[0].GetGUITextComponent().enabled);
			Assert.Contains("OnUpdateDbinitData(settings, texts, False)", calls);
			Assert.DoesNotContain("Control Icon AddTask", World.Screen());
			Assert.DoesNotContain("Control Icon GiveTask", World.Screen());
			World.Click("Feliratok");
			World.Frames(5);
			Assert.True(texts[1].GetGUITextComponent().enabled);
			// Opens the mode submenu with the button right of the "Szövegmód" label, on the same
			// row within 8 px.
			Host.Gestures.Click(GUI.drawn.First(d => d.kind == "button" && d.rect.x > At("Szövegmód").x && Math.Abs(d.rect.center.y - At("Szövegmód").y) < 8).rect.center);
			World.Click("Bővített");
			World.Frames(5);
			Assert.Equal(TextMode.ExtraVisible, k.textManager.textMode);
			World.Click("Control Icon AddTask");
			Assert.Contains("OnControlIconClick AddTask", log.events);
			// Clicking the icon also switches screenshot mode to Text.
			Assert.Contains("OnScreenshotModeEnabled Text", log.events);
		}

		[Fact]
		public void TheTextGameAsksEachTextAndCountsFoundAndMissed() {
			Ready();
			kText2D[] texts = Texts();
			k.control.SetTextMode(TextMode.Game);
			World.Frames(20);
			Assert.True(k.textGame.isPlaying);
			kText2D asked = k.textGame.GetCurrentText(), other = texts.First(t => t != asked);
			Assert.Contains("Hol van: " + asked.GetRawText(), World.Screen());
			// A wrong text first and then the asked one: one miss and one find.
			ClickText(other);
			ClickText(asked);
			World.Frames(5);
			Assert.Equal(1, k.textGame.found);
			Assert.Equal(1, k.textGame.missed);
			// Two more right clicks end the game; three texts are asked in all, so the total reads
			// 3 / 3 despite the miss.
			ClickText(k.textGame.GetCurrentText());
			ClickText(k.textGame.GetCurrentText());
			World.Frames(5);
			Assert.False(k.textGame.isPlaying);
			Assert.Contains("Vége!", World.Screen());
			Assert.Contains("Talált: 3 / 3", World.Screen());
		}

		[Fact]
		public void TextToSpeechIsOfferedOnlyForLanguagesThatHaveItAndATitleClickSpeaks() {
			Ready();
			// Hungarian, the starting language, offers no speech; English does once loaded.
			Assert.False(kGlobals.textToSpeechVisible);
			k.control.SetLanguage("en");
			World.Until(() => kData.language.id == "en");
			World.Frames(60);
			Assert.True(kGlobals.textToSpeechVisible);
			MenuButton();
			World.Click("Text to speech");
			Assert.True(kGlobals.textToSpeech);
			World.Click("Sample project");
			// Clicking the title requests speech with the text, its kind and the language.
			Assert.Contains("OnRequestForSpeech(Sample project, Title, en)", calls);
			k.control.SetLanguage("hu");
			World.Frames(5);
			// Switching back also turns speech itself off, not just the offer.
			Assert.False(kGlobals.textToSpeechVisible);
			Assert.False(kGlobals.textToSpeech);
		}

		// ---- settings, pages and scrolling ----

		[Fact]
		public void StereoSettingsExcludeEachOtherAndTheContrastSliderAndPerformanceTogglesApply() {
			Ready();
			World.Click("Tool Button settings");
			World.Frames(40);
			World.Click("Anaglif");
			Assert.True(kGlobals.anaglyph);
			// Choosing split view turns anaglyph off; "Nincs" turns both off.
			World.Click("Osztott kép");
			Assert.True(kGlobals.split);
			Assert.False(kGlobals.anaglyph);
			World.Click("Nincs");
			Assert.False(kGlobals.split || kGlobals.anaglyph);
			Rect slider = GUI.drawn.First(d => d.kind == "slider" && d.rect.y > At("Kontraszt").y && d.rect.width > 300).rect;
			// A click 1 px inside the slider's right end sets contrast to 1.5.
			Host.Gestures.Click(new Vector2(slider.xMax - 1, slider.center.y));
			Assert.Equal(1.5f, k.contrast.contrast, 2);
			World.Click("Alacsony");
			// The choice sets both the global level and the performance component's level.
			Assert.Equal(PerformanceLevel.Low, kGlobals.performanceLevel);
			Assert.Equal(PerformanceLevel.Low, k.performance.level);
		}

		[Fact]
		public void OpenSettingsAndRelatedPagesCloseOnAClickElsewhereButHelpStays() {
			Ready();
			World.Click("Tool Button settings");
			World.Frames(40);
			// (300, 400) is a point away from the open page.
			Host.Gestures.Click(new Vector2(300, 400));
			World.Frames(40);
			Assert.Null(k.pageManager.GetCurrentPage());
			World.Click("Tool Button help");
			World.Frames(40);
			Host.Gestures.Click(new Vector2(300, 400));
			World.Frames(40);
			Assert.Equal("help", k.pageManager.GetCurrentPage().GetId());
		}

		[Fact]
		public void AnEmptyRelatedListHidesTheRelatedMenuItem() {
			Ready();
			Assert.True(k.popupMenu.GetItem("related").visible);
			// Points the related address at an empty list; the language change below reloads it.
			kData.dbinit["settings"]["relatedAddress"] = "related/empty.json";
			k.control.SetLanguage("en");
			World.Until(() => kData.language.id == "en");
			World.Frames(30);
			Assert.False(k.popupMenu.GetItem("related").visible);
			Assert.False(k.relatedPage.HasRelated());
		}

		[Fact]
		public void AHelpPageLongerThanTheScreenScrollsByDraggingAndByTheWheel() {
			Ready();
			kData.language.service["pages"]["help"]["text"] = "<h1>Súgó</h1>" + string.Concat(Enumerable.Range(1, 60).Select(i => "<p>Sor " + i + "</p>"));
			// UpdateTexts makes the page use the changed text.
			k.helpPage.UpdateTexts();
			World.Click("Tool Button help");
			World.Frames(40);
			float top = At("Sor 19").y;
			// An upward drag of 300 px on the page must move row 19 up by more than 100 px.
			Host.Program.Run("drag 800 600 800 300");
			World.Frames(30);
			float dragged = At("Sor 19").y;
			Assert.True(dragged < top - 100, top + " -> " + dragged);
			// A wheel event at (800, 400) with delta (0, 3) scrolls further in the same direction.
			Event.Enqueue(Event.ScrollWheel(new Vector2(800, 400), new Vector2(0, 3)));
			World.Frames(30);
			Assert.True(At("Sor 19").y < dragged, dragged + " -> " + At("Sor 19").y);
		}

		[Fact]
		public void AnOverflowingControlStripScrollsByDragging() {
			int width = Screen.width;
			try {
				// A narrow screen makes the control strip overflow. The width is restored in
				// finally, so later tests get the original width even if this one fails.
				Screen.width = 350;
				Ready();
				World.Frames(60);
				float start = At("Részek").x;
				// Drags 60 px left along y 731, the strip's row, and expects the button to move
				// more than 20 px.
				Host.Program.Run(string.Format("drag {0} 731 {1} 731", start, start - 60));
				World.Frames(30);
				Assert.True(At("Részek").x < start - 20, start + " -> " + At("Részek").x);
			} finally {
				Screen.width = width;
			}
		}
	}
}
