using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>What the host shows and how its input reaches the program as the engine gives it (issue 18).</summary>
	public class HostTests {

		static Vector2 Center(string screenLine) {
			string[] p = screenLine.Substring(screenLine.LastIndexOf("@(") + 2).TrimEnd(')').Split(' ', ',', 'x');
			float[] n = Array.ConvertAll(p, s => float.Parse(s, CultureInfo.InvariantCulture));
			return new Vector2(n[0] + n[2] / 2, n[1] + n[3] / 2);
		}

		[Fact]
		public void TheScreenListsTextsAndSeenObjectsWhereAClickReachesThemAndCameraPrintsTheFollower() {
			GameObject box = null;
			var service = World.Ready(root => {
				box = new GameObject("Box");
				box.AddComponent<BoxCollider>();
				new GameObject("Hidden").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, -20);
				var text = new GameObject("Text alpha");
				text.transform.position = new Vector3(0.3f, 0.5f, 0);
				text.AddComponent<kText2D>().text = "alpha";
				var follow = new GameObject("Follower").AddComponent<FollowControllableCamera>();
				follow.target = box;
			});
			var log = new GameObject("EventLog").AddComponent<EventLog>();
			k.events.AddToReceivers(log.gameObject, MessageSendingMethod.Send, false);
			string[] lines = World.Screen().Split('\n');
			Assert.DoesNotContain(lines, l => l.Contains("Hidden"));
			Vector2 at = Center(lines.Single(l => l.StartsWith("[object] Box @(")));
			RaycastHit hit;
			Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(at.x, Screen.height - at.y, 0)), out hit));
			Assert.Equal(box, hit.collider.gameObject);
			at = Center(lines.Single(l => l.StartsWith("[guitext] alpha @(")));
			Host.Program.Run(string.Format(CultureInfo.InvariantCulture, "clickat {0} {1}", at.x, at.y));
			Assert.Contains("OnText2DClick alpha", log.events);
			Assert.Contains("\nfollow Follower pos (", Host.Program.Camera());
		}

		[Fact]
		public void TheWheelZoomsTheOrbitCamera() {
			World.Ready();
			var orbit = k.cameraManager.GetCurrentCamera();
			float distance = Vector3.Distance(orbit.transform.position, orbit.target.position);
			Host.Program.Run("wheel 1 500 400");
			World.Frames(30);
			Assert.True(Vector3.Distance(orbit.transform.position, orbit.target.position) > distance + 1);
		}

		[Fact]
		public void AfterFullScreenTheMenuButtonMovesDownAtTheNextLayout() {
			World.Ready();
			Func<GUIDrawn> menu = () => GUI.drawn.Single(d => d.kind == "button" && d.rect.width == 48);
			float y = menu().rect.y;
			Host.Gestures.Click(GUI.drawn.First(d => d.kind == "button" && d.rect.width == 80).rect.center);
			World.Frames(60);
			Assert.True(menu().rect.y > y + 40);
		}

		[Fact]
		public void ASliderMovesOnlyOnADragThatBeganOnIt() {
			World.Ready();
			World.Click("Tool Button settings");
			World.Frames(40);
			Rect slider = GUI.drawn.Single(d => d.kind == "slider" && d.rect.width > 300).rect;
			Host.Program.Run(string.Format(CultureInfo.InvariantCulture, "drag 700 600 900 {0}", slider.center.y));
			Assert.Equal(1f, kGlobals.contrast);
			slider = GUI.drawn.Single(d => d.kind == "slider" && d.rect.width > 300).rect; // that drag scrolled the page
			Host.Program.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} 900 {1}", slider.center.x, slider.center.y));
			Assert.True(kGlobals.contrast > 1.2f);
		}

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
		public void AServerOutsideTheCheckoutKeepsTheSkin() {
			World.Fresh();
			string server = Path.Combine(Application.persistentDataPath, "server");
			Directory.CreateDirectory(server);
			Host.Scenes.Setup(Host.HostOptions.Parse(new[] { "--server", server, "--data", Application.persistentDataPath }));
			World.Start(World.Sample);
			World.Frames(5);
			Assert.Contains("Tool Button help", World.Screen());
		}

		[Fact]
		public void TheEndOfInputClosesTheApplicationAndTheBookAppGetsTheStateBeforeTheExit() {
			World.Fresh();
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
			int state = text.IndexOf("OnSendJsonMsgToMozaBook({\"OnUpdateState\"");
			Assert.True(state > text.IndexOf("OnReady()"));
			Assert.True(text.IndexOf("OnSendJsonMsgToMozaBook({\"OnUnityExit\":{}})") > state);
		}
	}
}
