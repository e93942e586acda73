// Stands in for the Unity engine's Application: folders and platform are settings the host sets; the host page's calls
// (ExternalCall, ExternalEval, OpenURL) are printed on standard output; levels are built through PrefabRegistry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");
		public static string dataPath = Directory.GetCurrentDirectory();
		public static string temporaryCachePath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "cache");
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		/// <summary>False outside play mode, while an editor tool runs (tests set it, as the editor would): the engine loop then
		/// calls only [ExecuteInEditMode] scripts. Reset() makes it true again.</summary>
		public static bool isPlaying = true;
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android; } }
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return true; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static string absoluteURL = "";
		public static string srcValue = "";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		/// <summary>Set by Quit(); the host ends its loop when it is true. CancelQuit() clears it.</summary>
		public static bool quitRequested;

		/// <summary>Level names by build index (the host sets them); LoadLevel(int) builds levelNames[index].</summary>
		public static List<string> levelNames = new List<string>();
		public static int loadedLevel;
		public static string loadedLevelName = "";
		public static int levelCount { get { return levelNames.Count; } }
		public static bool isLoadingLevel { get { return false; } }

		static LogCallback logCallback;
		static LogCallback logCallbackThreaded;

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { logCallbackThreaded = handler; }

		internal static void CallLogCallback(string condition, string stackTrace, LogType type) {
			if (logCallback != null) logCallback(condition, stackTrace, type);
			if (logCallbackThreaded != null) logCallbackThreaded(condition, stackTrace, type);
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

		public static void ExternalEval(string script) { Console.WriteLine("ExternalEval " + script); }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		public static void LoadLevel(int index) { EngineLoop.QueueLevelLoad(NameOf(index), index, false); }
		public static void LoadLevel(string name) { EngineLoop.QueueLevelLoad(name, levelNames.IndexOf(name), false); }
		public static void LoadLevelAdditive(int index) { EngineLoop.QueueLevelLoad(NameOf(index), index, true); }
		public static void LoadLevelAdditive(string name) { EngineLoop.QueueLevelLoad(name, levelNames.IndexOf(name), true); }

		static string NameOf(int index) { return index >= 0 && index < levelNames.Count ? levelNames[index] : index.ToString(); }

		internal static void Reset() {
			isPlaying = true;
			quitRequested = false;
			logCallback = null;
			logCallbackThreaded = null;
			loadedLevel = 0;
			loadedLevelName = "";
		}
	}

	public enum SystemLanguage {
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24,
		Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
		Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
		Hungarian = 18, Unknown = 40
	}
}
