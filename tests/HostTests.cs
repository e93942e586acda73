/*
 * Drives the host end to end through its own entry points. One test starts the sample with a
 * gyroscope option and checks that the VR icon, and then a drawn button and an on-screen click,
 * switch the icon text and the camera's field of view between 90 and 60. The other feeds a
 * scripted standard input to Main and checks the order of the messages the program prints for the
 * host page.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>What the host shows and how its input reaches the program as the engine gives it.</summary>
	public class HostTests {

		[Fact]
		public void OnAGyroscopeDeviceTheVRIconTurnsVROnAndTheWatermarkTurnsItOff() {
			World.Fresh();
			Host.Scenes.Setup(Host.HostOptions.Parse(new[] { "--gyroscope", "--data", Application.persistentDataPath }));
			World.Start(World.Sample);
			World.Frames(5);
			World.Click("Control Icon VR");
			World.Frames(5);
			Assert.Contains("Control Icon VR Enabled", World.Screen());
			Assert.Contains("fov 90.0", Host.Program.Camera());
			Host.Gestures.Click(GUI.drawn.First(d => d.kind == "button" && d.rect.width == 80).rect.center);
			World.Frames(60);
			Host.Program.Run("clickat 60 25");
			World.Frames(5);
			Assert.False(k.anaglyph.activated);
			Assert.Contains("fov 60.0", Host.Program.Camera());
			Assert.Contains("Control Icon VR Disabled", World.Screen());
		}

		[Fact]
		public void TheEndOfInputClosesTheApplicationAndTheBookAppGetsTheStateBeforeTheExit() {
			World.Fresh();
			// The console streams are saved and put back in finally, so a Main that throws cannot
			// leave later tests reading this script or writing into this buffer.
			TextReader stdin = Console.In;
			TextWriter stdout = Console.Out;
			var output = new StringWriter();
			string bundle = "file:///" + Path.Combine(World.Server, "projects", "MOZ", "tool", "sample");
			try {
				Console.SetIn(new StringReader("send RENDERPLAYER_MANAGER RunAsValdatroApp {\"bundleUrl\":\"" + bundle + "\"}\nframes 200\n"));
				Console.SetOut(output);
				Host.Program.Main(new[] { "--mode", "ValdatroBook_Windows", "--data", Application.persistentDataPath });
			} finally {
				Console.SetIn(stdin);
				Console.SetOut(stdout);
			}
			string text = output.ToString();
			// IndexOf gives -1 for a missing message, and -1 is never greater than another IndexOf
			// result, so each assertion also fails when its later message is absent.
			int state = text.IndexOf("OnSendJsonMsgToMozaBook({\"OnUpdateState\"");
			Assert.True(state > text.IndexOf("OnReady()"));
			Assert.True(text.IndexOf("OnSendJsonMsgToMozaBook({\"OnUnityExit\":{}})") > state);
		}
	}
}
