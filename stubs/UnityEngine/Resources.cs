// Stand-in for UnityEngine.Resources: assets under a resources folder, found by their path without extension.
// The folder is the settable Resources.root (by default a "Resources" folder beside the running program). A file
// becomes an asset by its extension (text -> TextAsset, png/jpg -> Texture2D, wav/ogg -> AudioClip, ttf -> Font,
// mat -> Material); a GameObject is a prefab built through
// PrefabRegistry under the path. Absent assets load as null, as in the engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		/// The resources folder.
		public static string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		/// The engine's asset file extensions, tried in this order.
		static readonly string[] extensions = {
			".txt", ".json", ".xml", ".bytes", ".html", ".htm", ".csv", ".yaml", ".png", ".jpg", ".jpeg", ".tga", ".psd",
			".wav", ".ogg", ".mp3", ".aif", ".aiff", ".guiskin", ".asset", ".mat", ".ttf", ".otf", ".fontsettings",
			".prefab", ".anim", ".shader", ".physicMaterial"
		};

		/// The asset for a file's bytes by its extension, when it is of the wanted type (any type when null).
		internal static Object MakeAsset(string name, string extension, byte[] data, Type wanted) {
			if (wanted == null) wanted = typeof(Object);
			Object asset = MediaData.CreateAsset(name, extension, data);
			if ((object)asset == null) {
				string ext = extension.ToLowerInvariant();
				if (ext == ".ttf" || ext == ".otf" || ext == ".fontsettings") asset = new Font(name);
				else if (ext == ".mat") {
					Material m = new Material(Shader.Find("Diffuse"));
					m.name = name;
					asset = m;
				} else if ((ext == ".guiskin" || ext == ".asset") && typeof(ScriptableObject).IsAssignableFrom(wanted) && !wanted.IsAbstract && wanted != typeof(ScriptableObject)) {
					asset = ScriptableObject.CreateInstance(wanted);
					asset.name = name;
				} else if (ext == ".guiskin") {
					asset = ScriptableObject.CreateInstance(typeof(GUISkin));
					asset.name = name;
				}
			}
			if ((object)asset == null || !wanted.IsInstanceOfType(asset)) return null;
			return asset;
		}

		/// The file under the root with that relative path, matched without regard to case.
		static string Resolve(string relative) {
			if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return null;
			string current = root;
			string[] parts = relative.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++) {
				bool last = i == parts.Length - 1;
				string exact = Path.Combine(current, parts[i]);
				if (last ? File.Exists(exact) : Directory.Exists(exact)) { current = exact; continue; }
				string found = null;
				IEnumerable<string> candidates = last ? Directory.GetFiles(current) : Directory.GetDirectories(current);
				foreach (string c in candidates)
					if (string.Equals(Path.GetFileName(c), parts[i], StringComparison.OrdinalIgnoreCase)) { found = c; break; }
				if (found == null) return null;
				current = found;
			}
			return current;
		}

		/// Forgets the loaded assets (a new world loads them again).
		internal static void ResetCache() { loaded.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// The asset at the path (no extension) of the type; null when there is none.
		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null) return null;
			Type wanted = systemTypeInstance ?? typeof(Object);
			string key = root + "|" + path + "|" + wanted.FullName;
			Object cached;
			if (loaded.TryGetValue(key, out cached) && cached != null) return cached;
			Object asset = null;
			if (typeof(GameObject).IsAssignableFrom(wanted) || wanted == typeof(Object)) asset = PrefabRegistry.BuildAsset(path);
			if ((object)asset == null && !typeof(GameObject).IsAssignableFrom(wanted)) {
				string name = Path.GetFileName(path);
				foreach (string ext in extensions) {
					string file = Resolve(path + ext);
					if (file == null) continue;
					asset = MakeAsset(name, ext, File.ReadAllBytes(file), wanted);
					if ((object)asset != null) break;
				}
			}
			if ((object)asset == null) return null;
			loaded[key] = asset;
			return asset;
		}

		public static ResourceRequest LoadAsync(string path, Type type) {
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, type);
			return r;
		}
	}
}
