using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests {

	/// <summary>Animation playback, test mode, FPS and image drop in the running service.</summary>
	public class PlayerTests {

		/// <summary>The sample project's player bar (its item "intro" plays the first 40 s of the model's clip) and the model.</summary>
		static kAnimationPlayer Player(out Animation animation) {
			World.Ready();
			animation = GameObject.Find("Model").GetComponent<Animation>();
			return GameObject.Find("Animation Player").GetComponent<kAnimationPlayer>();
		}

		/// <summary>The centre of a control the player bar drew: 0 its button, 1 its slider, 2 its time label.</summary>
		static Vector2 BarControl(int which) {
			for (int i = GUI.drawn.Count - 1; i >= 2; i--) {
				if (GUI.drawn[i].kind == "label" && GUI.drawn[i].text.Contains(" / ")) return GUI.drawn[i - 2 + which].rect.center;
			}
			throw new InvalidOperationException("no player bar drawn");
		}

		static string BarTime() {
			for (int i = GUI.drawn.Count - 1; i >= 0; i--) if (GUI.drawn[i].kind == "label" && GUI.drawn[i].text.Contains(" / ")) return GUI.drawn[i].text;
			return null;
		}

		private static string At(Vector2 p) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y); }

		[Fact]
		public void ThePlayerBarPlaysPausesSeeksStopsAndShowsTheTimeAsMSsAndAControlButtonSelectsItsItem() {
			Animation animation;
			var player = Player(out animation);
			Assert.True(player.IsPlaying());
			Host.Program.Run("clickat " + At(BarControl(0)));
			float paused = player.GetTime();
			World.Frames(30);
			Assert.True(player.IsPaused());
			Assert.Equal(paused, player.GetTime());
			Assert.Equal(player.GetTime(), animation["Model Clip"].time, 1);
			Host.Program.Run("clickat " + At(BarControl(0)));
			World.Frames(30);
			Assert.True(player.IsPlaying());
			Assert.Equal(paused + 1, player.GetTime(), 0.1f);

			Rect slider = GUI.drawn.Find(d => d.kind == "slider" && d.rect.center == BarControl(1)).rect;
			Host.Program.Run("drag " + At(slider.center) + " " + At(slider.center));
			Assert.Equal(20, player.GetTime(), 0);
			Assert.Equal(20, animation["Model Clip"].time, 0);
			Assert.Equal("0:20 / 0:40", BarTime());
			player.Stop();
			World.Frames(1);
			Assert.Equal("0:00 / 0:40", BarTime());
			Assert.Equal(0, animation["Model Clip"].time);

			// The pointer comes to the button first, as a user's does.
			Vector2 parts = Host.Program.FindControl("Részek");
			Input.SetMousePosition(new Vector3(parts.x, Screen.height - parts.y, 0));
			World.Frames(1);
			World.Click("Részek");
			World.Frames(1);
			Assert.Equal("0:00 / 0:30", BarTime());
			Assert.Equal(40, animation["Model Clip"].time, 0);
		}

		[Fact]
		public void ThePlayerBarHidesAfterItsUptimeComesBackOnAClickInItsRowAndPlayUnmutes() {
			Animation animation;
			var player = Player(out animation);
			k.control.SetVolume(0);
			player.SelectItem(0);
			Assert.Equal(0.25f, kGlobals.volume);
			Input.SetMousePosition(new Vector3(500, 500, 0));
			World.Frames(45);
			Assert.True(player.IsOpaque());
			World.Frames(45);
			Assert.False(player.IsOpaque());
			Vector2 row = new Vector2(5, BarControl(1).y);
			Host.Program.Run("clickat " + At(row));
			World.Frames(20);
			Assert.True(player.IsOpaque());
		}

		[Fact]
		public void AnimationQueuePlaysEachClipItsMultiplierTimesStopsAndResets() {
			World.Fresh();
			GameObject go = new GameObject("Queued");
			var animation = go.AddComponent<Animation>();
			var a = new AnimationClip(); a.name = "A"; a.length = 1;
			var b = new AnimationClip(); b.name = "B"; b.length = 1;
			animation.clips = new[] { a, b };
			var queue = go.AddComponent<AnimationQueue>();
			queue.animationQueue = new[] {
				new AnimationQueueClass { animationClip = a, multiplier = 2 },
				new AnimationQueueClass { animationClip = b, multiplier = 0 },
				new AnimationQueueClass { animationClip = b, multiplier = 1 } };
			var played = new List<string>();
			float last = 0;
			for (int i = 0; i < 150; i++) {
				World.Frames(1);
				string now = animation.IsPlaying("A") ? "A" : animation.IsPlaying("B") ? "B" : "-";
				float time = now != "-" ? animation[now].time : 0;
				if (played.Count == 0 || played[played.Count - 1] != now || time < last) played.Add(now);
				last = time;
			}
			Assert.Equal(new[] { "A", "A", "B", "-" }, played);
			// Play is ignored until Stop; ResetAnimation stops and plays the queue again from its start.
			queue.Play();
			Assert.False(animation.isPlaying);
			queue.ResetAnimation();
			World.Frames(5);
			Assert.True(animation.IsPlaying("A"));
			queue.Stop();
			World.Frames(1);
			Assert.False(animation.isPlaying);
			queue.Play();
			Assert.True(animation.IsPlaying("A"));
		}

		[Fact]
		public void TestModeTogglesByCtrlShiftF12AndItsKeysAndButtonsSwitchCameras() {
			World.Ready();
			Assert.False(k.testMode.enabled);
			Host.Program.Run("key LeftControl+LeftShift+F12");
			Assert.True(k.testMode.enabled);
			string screen = World.Screen();
			Assert.Contains(kService.versionString, screen);
			Assert.Contains("[0]  Main Camera  (kCameraOrbit)  -  intro", screen);
			Host.Program.Run("key Alpha1");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(1, k.cameraManager.GetCurrentCameraIndex());
			Host.Program.Run("key KeypadMinus");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(0, k.cameraManager.GetCurrentCameraIndex());
			Host.Program.Run("key KeypadPlus");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(1, k.cameraManager.GetCurrentCameraIndex());
			Host.Program.Run("key LeftShift+Alpha0");
			Assert.True(k.cameraManager.IsFlying());
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(0, k.cameraManager.GetCurrentCameraIndex());

			Assert.DoesNotContain("Next", World.Screen());
			Host.Program.Run("key Tab");
			Assert.Contains("Next", World.Screen());
			World.Click("Next");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(1, k.cameraManager.GetCurrentCameraIndex());
			World.Click("Prev");
			World.Until(() => k.cameraManager.GetCurrentTransition() == null);
			Assert.Equal(0, k.cameraManager.GetCurrentCameraIndex());
			k.service.gameObject.AddComponent<SlowFrames>();
			World.Until(() => k.fps.HasFPS(), 300);
			World.Frames(1);
			Assert.Contains(kConstants.FPS_AVERAGE + ": ", World.Screen());
			Host.Program.Run("key LeftControl+LeftShift+F12");
			Assert.DoesNotContain(kService.versionString, World.Screen());
		}

		[Fact]
		public void TheVideoModeKeyHidesTheBarsAndRestartsThePlayerAfterTwoSeconds() {
			Animation animation;
			var player = Player(out animation);
			Host.Program.Run("key LeftControl+LeftShift+F12");
			World.Frames(30);
			Assert.True(player.IsPlaying());
			Host.Program.Run("key V");
			Assert.True(player.IsPaused());
			Assert.Equal(0, player.GetTime(), 1);
			Assert.DoesNotContain(kService.versionString, World.Screen());
			Assert.DoesNotContain("Minta projekt", World.Screen());
			World.Frames(62);
			Assert.True(player.IsPlaying());
		}

		/// <summary>Makes each frame last at least the given real time (in LateUpdate: once between two Updates).</summary>
		public class SlowFrames : MonoBehaviour {
			public int milliseconds = 40;
			public void LateUpdate() { System.Threading.Thread.Sleep(milliseconds); }
		}

		[Fact]
		public void FpsIsMeasuredOverHalfSecondIntervalsOnlyOnceReady() {
			World.Fresh();
			var calls = World.Calls();
			var service = Host.Scenes.BuildService(World.Sample);
			service.gameObject.AddComponent<SlowFrames>();
			// Nothing is measured before Ready, though the slow frames take more than half a second to get there.
			var clock = System.Diagnostics.Stopwatch.StartNew();
			World.Frames(1);
			World.Until(() => { Assert.Equal(0, k.fps.GetFPS()); return calls.Contains("OnReady"); });
			Assert.True(clock.Elapsed.TotalSeconds > 0.5, "ready after " + clock.Elapsed.TotalSeconds + " s");
			World.Until(() => k.fps.HasFPS(), 400);
			Assert.InRange(k.fps.GetFPS(), 1, 30);
			Assert.InRange(k.fps.GetAverageFPS(), 1, 30);
			Assert.Equal(k.fps.GetFPS().ToString("f2"), k.fps.GetFPSText());
		}

		/// <summary>The JSON texts the service sends to the book app through the host page.</summary>
		static List<string> BookMessages() {
			var sent = new List<string>();
			var page = Application.externalCallReceiver;
			Application.externalCallReceiver = (name, args) => { if (name == "OnSendJsonMsgToMozaBook") sent.Add((string)args[0]); page(name, args); };
			return sent;
		}

		[Fact]
		public void TheScreenshotButtonSendsTheImageAsBase64PngInTheBookAppsJson() {
			World.Ready();
			k.service.mozaBookCommunicationMode = MozaBookCommunicationMode.InternalService;
			var sent = BookMessages();
			k.control.SetScreenshotVisible(true);
			World.Frames(30);
			World.Click("Tool Button screenshot");
			World.Frames(3);
			Assert.Single(sent);
			LitJson.JsonData drop = LitJson.JsonMapper.ToObject(sent[0])["OnImageDrop"];
			Assert.Equal(k.controlButtons.GetCurrentButton().text, (string)drop["title"]);
			byte[] png = Convert.FromBase64String((string)drop["image"]);
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { png[0], png[1], png[2], png[3] });
			Assert.Equal(1f, Time.timeScale);
			Assert.True(k.cameraManager.GetCurrentCamera().GetComponent<Camera>().enabled);
		}

		[Fact]
		public void AnExerciseDropPacksTheStateAndTheImageAndNothingIsSentWhenCommunicationIsOff() {
			World.Ready();
			var sent = BookMessages();
			k.service.mozaBookCommunicationMode = MozaBookCommunicationMode.Off;
			k.textManager.SetScreenshotColors(ImageDropType.Text);
			World.Frames(3);
			Assert.Empty(sent);
			k.service.mozaBookCommunicationMode = MozaBookCommunicationMode.InternalService;
			k.textManager.SetScreenshotColors(ImageDropType.Text);
			World.Frames(3);
			LitJson.JsonData drop = LitJson.JsonMapper.ToObject(sent[0])["OnExerciseDrop"];
			Assert.Equal("matching", (string)drop["type"]);
			Assert.NotNull((string)drop["image"]);
			string state = kConverter.SwapBrackets(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)drop["state"])));
			LitJson.JsonData data = LitJson.JsonMapper.ToObject(state);
			Assert.Equal(k.controlButtons.GetCurrentButton().text, (string)data["exercise_button"]);
			Assert.Equal(3, (int)data["num_of_answers"]);
			Assert.Equal("Kerék", (string)data["answer_0"]["text"]);
			Assert.Equal(0.3, (double)data["answer_0"]["piny1"], 3);
		}
	}
}
