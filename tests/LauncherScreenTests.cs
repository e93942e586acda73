using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>The web and Android builds' own screens as the host builds them: the iOS free-view canvas, the quit
	/// screen, and the open-time check between two programs on one data folder.</summary>
	public class LauncherScreenTests {

		/// <summary>What the program printed on standard output (Application.OpenURL's lines) while the action ran.</summary>
		static string Printed(Action action) {
			var before = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try { action(); } finally { Console.SetOut(before); }
			return output.ToString();
		}

		[Fact]
		public void AnIosWebPlayerThatNothingOpenedShowsTheWebPagesLinkAndAClickOpensIt() {
			LauncherTests.Launcher("ValdatroWeb_Ios");
			Host.Program.Run("send RENDERPLAYER_MANAGER ThereWasNoExternalOpen");
			World.Frames(2);
			string link = "file://" + World.Server + "/web/en/";
			Assert.Contains("[button] " + link, World.Screen());
			Assert.Contains("OpenURL " + link, Printed(() => World.Click(link)));
			Assert.False(Application.quitRequested);
		}

		/// <summary>The sample started alone on Android, quit with Escape and Yes: the quit screen shows.</summary>
		static void QuitScreen() {
			World.Fresh();
			Application.platform = RuntimePlatform.Android;
			World.Start(World.Sample);
			Host.Program.Run("key Escape");
			World.Frames(30);
			World.Click("Igen");
		}

		[Fact]
		public void TheAndroidQuitScreenOpensTheClickedButtonsPageAndQuitsOrQuitsAfterItsTimeout() {
			QuitScreen();
			Assert.Null(GameObject.Find(kConstants.MAIN_CAMERA));
			Assert.False(Application.quitRequested);
			Assert.Contains("OpenURL file://" + World.Server + "/store/more/", Printed(() => Host.Program.Run("clickat 512 460")));
			Assert.True(Application.quitRequested);

			QuitScreen();
			World.Frames(140);
			Assert.False(Application.quitRequested);
			World.Frames(15);
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void AWebPlayerQuitsWhenAnotherProgramStartsLaterOnItsDataFolder() {
			var player = LauncherTests.Launcher("ValdatroWeb_Windows");
			player.valdatroWebMultiAppTestInSeconds = 0;
			World.Frames(30);
			Assert.False(Application.quitRequested);
			File.WriteAllText(PlayerPrefs.path, "s\tRENDERPLAYER_APPLICATION_OPEN_TIMESTAMP\t" + DateTime.Now.Ticks + "\n");
			World.Frames(2);
			Assert.True(Application.quitRequested);
		}
	}
}
