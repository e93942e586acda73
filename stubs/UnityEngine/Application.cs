// Stands in for the Unity engine's Application: folders and platform are settings the host sets; the host page's calls
// (ExternalCall, OpenURL) are printed on standard output; levels are built through PrefabRegistry.
using System;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");
		public static string dataPath = Directory.GetCurrentDirectory();
		public static string temporaryCachePath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "cache");
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		/// <summary>False outside play mode, while an editor tool runs (tests set it, as the editor would): the engine loop then
		/// calls only [ExecuteInEditMode] scripts. Reset() makes it true again.</summary>
		public static bool isPlaying = true;
		public static bool isEditor { get { return false; } }
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static int targetFrameRate = -1;

		/// <summary>Set by Quit(); the host ends its loop when it is true. CancelQuit() clears it.</summary>
		public static bool quitRequested;

		public static int loadedLevel;

		static LogCallback logCallback;

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		internal static void CallLogCallback(string condition, string stackTrace, LogType type) {
			if (logCallback != null) logCallback(condition, stackTrace, type);
		}

		static bool quitting;

		/// <summary>Asks to quit and calls OnApplicationQuit everywhere; a Quit() asked for from an OnApplicationQuit
		/// is ignored (the engine is already quitting).</summary>
		public static void Quit() {
			quitRequested = true;
			if (quitting) return;
			quitting = true;
			try { EngineLoop.CallOnAll("OnApplicationQuit"); } finally { quitting = false; }
		}

		public static void CancelQuit() { quitRequested = false; }

		public static void ExternalCall(string functionName, params object[] args) {
			string[] a = new string[args == null ? 0 : args.Length];
			for (int i = 0; i < a.Length; i++) a[i] = args[i] == null ? "null" : Convert.ToString(args[i], System.Globalization.CultureInfo.InvariantCulture);
			Console.WriteLine("ExternalCall " + functionName + "(" + string.Join(", ", a) + ")");
			if (externalCallReceiver != null) externalCallReceiver(functionName, args);
		}

		/// <summary>The host page's side: the host (or a test) may answer calls here.</summary>
		public static Action<string, object[]> externalCallReceiver;

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		public static void LoadLevelAdditive(string name) { EngineLoop.QueueLevelLoad(name); }

		internal static void Reset() {
			isPlaying = true;
			quitRequested = false;
			logCallback = null;
			loadedLevel = 0;
		}
	}
}
