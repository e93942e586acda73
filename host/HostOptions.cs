// The host's command-line options.
using System;
using System.IO;

namespace Host {

	public class HostOptions {
		/// <summary>A project folder to start alone with its service, as a project opened without the launcher.</summary>
		public string serviceDir;
		/// <summary>The launcher's mode (a RenderPlayerMode name).</summary>
		public string mode;
		/// <summary>The player platform (a RuntimePlatform name), e.g. WebGLPlayer for a project the host page starts.</summary>
		public string platform;
		/// <summary>The content server's stand-in folder.</summary>
		public string serverDir;
		/// <summary>Where PlayerPrefs, the bundle cache and logs are kept.</summary>
		public string dataDir;
		/// <summary>The device reports a gyroscope, as a phone does.</summary>
		public bool gyroscope;
		public int startFrames = 30;
		public bool returnToMenu3D;
		/// <summary>The scene opened in the engine's editor: only [ExecuteInEditMode] scripts run.</summary>
		public bool edit;

		public static HostOptions Parse(string[] args) {
			var o = new HostOptions();
			for (int i = 0; i < args.Length; i++) {
				string next = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i]) {
					case "--service": o.serviceDir = Path.GetFullPath(next); i++; break;
					case "--mode": o.mode = next; i++; break;
					case "--platform": o.platform = next; i++; break;
					case "--server": o.serverDir = Path.GetFullPath(next); i++; break;
					case "--data": o.dataDir = Path.GetFullPath(next); i++; break;
					case "--frames": o.startFrames = int.Parse(next); i++; break;
					case "--gyroscope": o.gyroscope = true; break;
					case "--return-to-menu3d": o.returnToMenu3D = true; break;
					case "--edit": o.edit = true; break;
					default: throw new ArgumentException("unknown option " + args[i] + " (--service DIR, --mode MODE, --platform NAME, --server DIR, --data DIR, --frames N, --gyroscope, --return-to-menu3d, --edit)");
				}
			}
			if (o.serverDir == null) o.serverDir = FindServer();
			if (o.dataDir == null) o.dataDir = Path.Combine(Path.GetTempPath(), "renderplayer-host");
			return o;
		}

		/// <summary>stubs/server/ of the checkout the host was built from.</summary>
		public static string FindServer() {
			foreach (var a in typeof(HostOptions).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)) {
				var m = (System.Reflection.AssemblyMetadataAttribute)a;
				if (m.Key == "CheckoutDir") return Path.GetFullPath(Path.Combine(m.Value, "stubs", "server"));
			}
			return null;
		}
	}
}
