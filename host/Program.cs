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
			Console.WriteLine("Started. Commands: frames N | click TEXT | clickat X Y | drag X1 Y1 X2 Y2 | wheel N [X Y] | key NAME[+NAME] | type TEXT | send OBJECT METHOD [ARG] | set OBJECT COMPONENT FIELD [VALUE] | screen | camera | quit");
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
			// Closing the application: OnApplicationQuit reaches the objects (unless the program has quit already, or it is the editor).
			if (!Application.quitRequested && Application.isPlaying) Application.Quit();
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
				case "wheel": { var p = Numbers(rest); if (p.Length > 2) { Gestures.MoveTo(new Vector2(p[1], p[2])); Frames(1); } Gestures.Wheel(p[0]); break; }
				case "key": Gestures.Keys(rest.Split('+')); break;
				case "type": Gestures.Type(rest); break;
				case "send": Send(rest); break;
				case "set": Editor.Set(rest); break;
				case "screen": break;
				case "camera": Console.WriteLine(Camera()); break;
				default: Console.WriteLine("! unknown command: " + words[0]); return;
			}
		}

		public static void Frames(int n) {
			for (int i = 0; i < n && !Application.quitRequested; i++) EngineLoop.RunFrame();
		}

		private static void Send(string rest) {
			string[] words = rest.Split(new[] { ' ' }, 3);
			var target = GameObject.Find(words[0]);
			if (target == null) { Console.WriteLine("! no object " + words[0]); return; }
			if (words.Length > 2) target.SendMessage(words[1], words[2]);
			else target.SendMessage(words[1]);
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

		/// <summary>The current camera of the service: index, name, pose, field of view and a running change; and the
		/// follow camera's pose when the scene holds one.</summary>
		public static string Camera() {
			if (!k.cameraManager) return "camera: no camera manager";
			kCameraControl current = k.cameraManager.GetCurrentCamera();
			if (!current) return "camera: none";
			var follow = (FollowControllableCamera)UnityEngine.Object.FindObjectOfType(typeof(FollowControllableCamera));
			return string.Format(CultureInfo.InvariantCulture, "camera {0} {1} {2} fov {3:0.0}{4}{5}", k.cameraManager.GetCurrentCameraIndex(), current.name, Pose(current.transform),
				current.GetComponent<UnityEngine.Camera>().fieldOfView, k.cameraManager.IsFlying() ? " flying" : "", k.cameraManager.IsFading() ? " fading" : "")
				+ (follow ? "\nfollow " + follow.name + " " + Pose(follow.transform) : "");
		}

		private static string Pose(Transform t) {
			Vector3 p = t.position, r = t.eulerAngles;
			return string.Format(CultureInfo.InvariantCulture, "pos ({0:0.00}, {1:0.00}, {2:0.00}) rot ({3:0.0}, {4:0.0}, {5:0.0})", p.x, p.y, p.z, r.x, r.y, r.z);
		}

		/// <summary>What the last frame drew, one control a line; then the GUIText and GUITexture elements shown and the
		/// 3D objects (an enabled collider or renderer) that Camera.main sees, all in GUI coordinates (y from the top).</summary>
		public static string Screen() {
			var sb = new System.Text.StringBuilder();
			sb.AppendLine("--- screen (frame " + Time.frameCount + ") ---");
			sb.AppendLine("[ambient light] " + RenderSettings.ambientLight);
			foreach (var d in GUI.drawn) {
				if (string.IsNullOrEmpty(d.text) && d.kind != "button") continue;
				Line(sb, d.kind, d.text, d.rect);
			}
			float h = UnityEngine.Screen.height;
			foreach (GUIElement e in UnityEngine.Object.FindObjectsOfType(typeof(GUIElement))) {
				var texture = e as GUITexture;
				string text = texture ? (texture.texture ? texture.texture.name : null) : ((GUIText)e).text;
				if (!e.enabled || string.IsNullOrEmpty(text)) continue;
				Rect r = e.GetScreenRect();
				Line(sb, texture ? "guitexture" : "guitext", text, new Rect(r.x, h - r.yMax, r.width, r.height));
			}
			UnityEngine.Camera cam = UnityEngine.Camera.main;
			if (cam == null) return sb.ToString();
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) {
				Collider collider = go.GetComponent<Collider>();
				Renderer renderer = go.GetComponent<Renderer>();
				bool hasCollider = collider != null && collider.enabled, hasRenderer = renderer != null && renderer.enabled;
				if ((!hasCollider && !hasRenderer) || (cam.cullingMask & (1 << go.layer)) == 0) continue;
				Rect seen;
				if (Seen(cam, hasCollider ? collider.bounds : renderer.bounds, out seen)) Line(sb, "object", go.name, new Rect(seen.x, h - seen.yMax, seen.width, seen.height));
			}
			return sb.ToString();
		}

		private static void Line(System.Text.StringBuilder sb, string kind, string text, Rect r) {
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "[{0}] {1} @({2:0},{3:0} {4:0}x{5:0})", kind, text, r.x, r.y, r.width, r.height));
		}

		/// <summary>The screen rect (pixels, y from the bottom) of the box's corners in front of the camera, within its view.</summary>
		private static bool Seen(UnityEngine.Camera cam, Bounds b, out Rect seen) {
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 8; i++) {
				Vector3 s = cam.WorldToScreenPoint(b.center + Vector3.Scale(b.extents, new Vector3((i & 1) != 0 ? 1 : -1, (i & 2) != 0 ? 1 : -1, (i & 4) != 0 ? 1 : -1)));
				if (s.z < cam.nearClipPlane || s.z > cam.farClipPlane) continue;
				x0 = Mathf.Min(x0, s.x); y0 = Mathf.Min(y0, s.y); x1 = Mathf.Max(x1, s.x); y1 = Mathf.Max(y1, s.y);
			}
			Rect view = cam.pixelRect;
			seen = Rect.MinMaxRect(Mathf.Max(x0, view.xMin), Mathf.Max(y0, view.yMin), Mathf.Min(x1, view.xMax), Mathf.Min(y1, view.yMax));
			return seen.width > 0 && seen.height > 0;
		}
	}
}
