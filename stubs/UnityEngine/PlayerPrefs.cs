// Stands in for the Unity engine's PlayerPrefs: a key/value file "PlayerPrefs.txt" under Application.persistentDataPath,
// read again whenever the file changed (another program on the same folder wrote it, as the engine's store shows
// such writes) and written on each Set and on Save(). One entry a line: type (i/f/s), tab, key, tab, value,
// with backslash, tab and line breaks escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;
		static string loadedPath;
		static DateTime loadedTime;

		public static string path { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Prefs {
			get {
				if (prefs == null || loadedPath != path || File.GetLastWriteTimeUtc(loadedPath) != loadedTime) Load();
				return prefs;
			}
		}

		static void Load() {
			prefs = new Dictionary<string, object>();
			loadedPath = path;
			loadedTime = File.GetLastWriteTimeUtc(loadedPath);
			if (!File.Exists(loadedPath)) return;
			foreach (string line in File.ReadAllLines(loadedPath, Encoding.UTF8)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), value = Unescape(p[2]);
				if (p[0] == "i") prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (p[0] == "f") prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else prefs[key] = value;
			}
		}

		public static void Save() {
			if (prefs == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in prefs) {
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
			File.WriteAllText(loadedPath, sb.ToString(), new UTF8Encoding(false));
			loadedTime = File.GetLastWriteTimeUtc(loadedPath);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		static void Set(string key, object value) { Prefs[key] = value; Save(); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }

		/// <summary>Forgets the cache (the file stays); the next call reads the file again.</summary>
		internal static void ResetCache() { prefs = null; loadedPath = null; }
	}
}
