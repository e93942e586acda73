// Stand-in for UnityEngine.Resources: assets under a resources folder, found by their path without extension.
// The folder is the settable Resources.root (by default a "Resources" folder beside the running program). A file
// becomes an asset by its extension (text -> TextAsset, png/jpg -> Texture2D, wav/ogg -> AudioClip, ttf -> Font,
// mat -> Material, or what a loader registered with RegisterLoader makes); a GameObject is a prefab built through
// PrefabRegistry under the path. Absent assets load as null, as in the engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		/// The resources folder.
		public static string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

		static readonly Dictionary<string, Func<string, byte[], Object>> loaders = new Dictionary<string, Func<string, byte[], Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		/// The engine's asset file extensions, tried in this order.
		static readonly string[] extensions = {
			".txt", ".json", ".xml", ".bytes", ".html", ".htm", ".csv", ".yaml", ".png", ".jpg", ".jpeg", ".tga", ".psd",
			".wav", ".ogg", ".mp3", ".aif", ".aiff", ".guiskin", ".asset", ".mat", ".ttf", ".otf", ".fontsettings",
			".prefab", ".anim", ".shader", ".physicMaterial"
		};

		/// Makes files with the extension (".guiskin", ...) into assets: the loader gets the asset's name and the
		/// file's bytes. It takes precedence over the built-in kinds.
		public static void RegisterLoader(string extension, Func<string, byte[], Object> loader) {
			if (!extension.StartsWith(".")) extension = "." + extension;
			loaders[extension] = loader;
		}

		/// The asset for a file's bytes by its extension, when it is of the wanted type (any type when null).
		internal static Object MakeAsset(string name, string extension, byte[] data, Type wanted) {
			if (wanted == null) wanted = typeof(Object);
			Object asset = null;
			Func<string, byte[], Object> loader;
			if (loaders.TryGetValue(extension, out loader)) asset = loader(name, data);
			if ((object)asset == null) asset = MediaData.CreateAsset(name, extension, data);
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

		/// The file or folder under the root with that relative path, matched without regard to case.
		static string Resolve(string relative, bool directory) {
			if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return null;
			string current = root;
			string[] parts = relative.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length; i++) {
				bool last = i == parts.Length - 1;
				string exact = Path.Combine(current, parts[i]);
				if (last ? (directory ? Directory.Exists(exact) : File.Exists(exact)) : Directory.Exists(exact)) { current = exact; continue; }
				string found = null;
				IEnumerable<string> candidates = last && !directory ? Directory.GetFiles(current) : Directory.GetDirectories(current);
				foreach (string c in candidates)
					if (string.Equals(Path.GetFileName(c), parts[i], StringComparison.OrdinalIgnoreCase)) { found = c; break; }
				if (found == null) return null;
				current = found;
			}
			return current;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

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
					string file = Resolve(path + ext, false);
					if (file == null) continue;
					asset = MakeAsset(name, ext, File.ReadAllBytes(file), wanted);
					if ((object)asset != null) break;
				}
			}
			if ((object)asset == null) return null;
			loaded[key] = asset;
			return asset;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type) {
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, type);
			return r;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static T[] LoadAll<T>(string path) where T : Object {
			Object[] all = LoadAll(path, typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < r.Length; i++) r[i] = (T)all[i];
			return r;
		}

		/// Every asset of the type in the folder at the path (and its subfolders), or the file at the path.
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			List<Object> result = new List<Object>();
			string dir = Resolve(path ?? "", true);
			if (dir == null) {
				Object one = Load(path, systemTypeInstance);
				if ((object)one != null) result.Add(one);
				return result.ToArray();
			}
			string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files) {
				string ext = Path.GetExtension(file);
				if (Array.IndexOf(extensions, ext.ToLowerInvariant()) < 0 && !loaders.ContainsKey(ext)) continue;
				string rel = file.Substring(root.Length).TrimStart('/', '\\').Replace('\\', '/');
				rel = rel.Substring(0, rel.Length - ext.Length);
				Object asset = Load(rel, systemTypeInstance);
				if ((object)asset != null && !result.Contains(asset)) result.Add(asset);
			}
			return result.ToArray();
		}

		/// Forgets the loaded assets that are no longer wanted: here, all of them (a later Load reads them again).
		public static AsyncOperation UnloadUnusedAssets() {
			loaded.Clear();
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object assetToUnload) {
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> kv in loaded) if (ReferenceEquals(kv.Value, assetToUnload)) keys.Add(kv.Key);
			foreach (string k in keys) loaded.Remove(k);
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfType(type); }
	}
}
