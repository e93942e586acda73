// The host: does the engine's part. It builds the start scene in code, runs the frame loop,
// reads commands from standard input (one a line) and prints the screen after each.
using System;
using System.Globalization;
using UnityEngine;

namespace Host {

	public static class Program {

		public static int Main(string[] args) {
			var options = HostOptions.Parse(args);
			Scenes.Setup(options);
			if (options.serviceDir != null) Scenes.BuildService(options.serviceDir);
			else Scenes.BuildLauncher(options);
			Console.WriteLine("Started. Commands: frames N | click TEXT | clickat X Y | drag X1 Y1 X2 Y2 | key NAME[+NAME] | type TEXT | send OBJECT METHOD [ARG] | screen | camera | quit");
			Frames(options.startFrames);
			Console.Write(Screen());
			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0) continue;
				if (line == "quit") break;
				try {
					Run(line);
				} catch (Exception e) {
					Console.WriteLine("! " + e.Message);
				}
				Console.Write(Screen());
			}
			return 0;
		}

		/// <summary>Runs one typed command; the screen is printed by the caller.</summary>
		public static void Run(string line) {
			string[] words = line.Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : string.Empty;
			switch (words[0]) {
				case "frames": Frames(int.Parse(rest, CultureInfo.InvariantCulture)); break;
				case "click": Gestures.Click(FindControl(rest)); break;
				case "clickat": { var p = Numbers(rest); Gestures.Click(new Vector2(p[0], p[1])); break; }
				case "drag": { var p = Numbers(rest); Gestures.Drag(new Vector2(p[0], p[1]), new Vector2(p[2], p[3])); break; }
				case "key": Gestures.Keys(rest.Split('+')); break;
				case "type": Gestures.Type(rest); break;
				case "send": Send(rest); break;
				case "screen": break;
				case "camera": Console.WriteLine(Camera()); break;
				default: Console.WriteLine("! unknown command: " + words[0]); return;
			}
		}

		public static void Frames(int n) {
			for (int i = 0; i < n && !Application.quitRequested; i++) EngineLoop.RunFrame();
		}

		private static void Send(string rest) {
			string[] p = rest.Split(new[] { ' ' }, 3);
			var target = GameObject.Find(p[0]);
			if (target == null) { Console.WriteLine("! no object " + p[0]); return; }
			if (p.Length > 2) target.SendMessage(p[1], p[2]);
			else target.SendMessage(p[1]);
			Frames(1);
		}

		private static float[] Numbers(string text) {
			return Array.ConvertAll(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
		}

		/// <summary>The centre of the last-drawn control whose text contains the given text, in GUI coordinates.</summary>
		public static Vector2 FindControl(string text) {
			for (int i = GUI.drawn.Count - 1; i >= 0; i--) {
				var d = GUI.drawn[i];
				if (d.text != null && d.text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) return d.rect.center;
			}
			throw new ArgumentException("nothing drawn with the text '" + text + "'");
		}

		/// <summary>The current camera of the service: index, name, pose, field of view and a running change.</summary>
		public static string Camera() {
			if (!k.cameraManager) return "camera: no camera manager";
			kCameraControl c = k.cameraManager.GetCurrentCamera();
			if (!c) return "camera: none";
			Vector3 p = c.transform.position, r = c.transform.eulerAngles;
			return string.Format(CultureInfo.InvariantCulture, "camera {0} {1} pos ({2:0.00}, {3:0.00}, {4:0.00}) rot ({5:0.0}, {6:0.0}, {7:0.0}) fov {8:0.0}{9}{10}",
				k.cameraManager.GetCurrentCameraIndex(), c.name, p.x, p.y, p.z, r.x, r.y, r.z, c.GetComponent<UnityEngine.Camera>().fieldOfView,
				k.cameraManager.IsFlying() ? " flying" : "", k.cameraManager.IsFading() ? " fading" : "");
		}

		/// <summary>What the last frame drew, one control a line.</summary>
		public static string Screen() {
			var sb = new System.Text.StringBuilder();
			sb.AppendLine("--- screen (frame " + Time.frameCount + ") ---");
			sb.AppendLine("[ambient light] " + RenderSettings.ambientLight);
			foreach (var d in GUI.drawn) {
				if (string.IsNullOrEmpty(d.text) && d.kind != "button") continue;
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "[{0}] {1} @({2:0},{3:0} {4:0}x{5:0})", d.kind, d.text, d.rect.x, d.rect.y, d.rect.width, d.rect.height));
			}
			return sb.ToString();
		}
	}
}
