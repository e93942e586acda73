// Stand-in for UnityEngine.AssetBundle. A bundle file here is a zip archive (read with DotNetZip) whose entries are
// its assets by name: text -> TextAsset, png/jpg -> Texture2D, wav/ogg -> AudioClip (see Resources.MakeAsset).
// Prefabs can't be deserialized: a bundle names its prefabs in an entry "prefab.txt" (one name a line), in an
// entry "mainAsset.txt" (the main prefab) or as empty "<name>.prefab" entries, and they are built through
// PrefabRegistry as assets. mainAsset is the prefab that "mainAsset.txt" names, else the single one that
// "prefab.txt" names, else null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ionic.Zip;

namespace UnityEngine {
	public class AssetBundle : Object {
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly List<string> prefabs = new List<string>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		string mainName;
		bool unloaded;

		AssetBundle() { }

		/// The bundle in the data, or null when the data isn't a bundle (a zip archive).
		internal static AssetBundle FromBytes(byte[] data, string name) {
			if (data == null || data.Length < 4) return null;
			try {
				using (MemoryStream ms = new MemoryStream(data)) {
					if (!ZipFile.IsZipFile(ms, false)) return null;
					ms.Position = 0;
					AssetBundle b = new AssetBundle();
					b.name = name ?? "";
					using (ZipFile zip = ZipFile.Read(ms)) {
						foreach (ZipEntry e in zip) {
							if (e.IsDirectory) continue;
							MemoryStream content = new MemoryStream();
							e.Extract(content);
							b.entries[e.FileName.Replace('\\', '/')] = content.ToArray();
						}
					}
					b.ReadNames();
					return b;
				}
			} catch (Exception) {
				return null;
			}
		}

		static string Text(byte[] data) {
			using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd();
		}

		void ReadNames() {
			foreach (KeyValuePair<string, byte[]> e in entries) {
				string file = Path.GetFileName(e.Key);
				if (string.Equals(file, "prefab.txt", StringComparison.OrdinalIgnoreCase)) {
					foreach (string line in Text(e.Value).Split('\n'))
						if (line.Trim().Length > 0 && !prefabs.Contains(line.Trim())) prefabs.Add(line.Trim());
				} else if (string.Equals(file, "mainAsset.txt", StringComparison.OrdinalIgnoreCase)) {
					mainName = Text(e.Value).Trim();
				} else if (file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) {
					string n = Path.GetFileNameWithoutExtension(file);
					if (!prefabs.Contains(n)) prefabs.Add(n);
				}
			}
			if (!string.IsNullOrEmpty(mainName) && !prefabs.Contains(mainName)) prefabs.Add(mainName);
			if (string.IsNullOrEmpty(mainName) && prefabs.Count == 1) mainName = prefabs[0];
		}

		/// The entry that the asset name means: its path, its path without extension, its file name or file name
		/// without extension (in this order).
		string FindEntry(string name, Type wanted) {
			if (name == null) return null;
			foreach (int pass in new[] { 0, 1, 2, 3 })
				foreach (string key in entries.Keys) {
					string candidate = pass == 0 ? key : pass == 1 ? StripExt(key) : pass == 2 ? Path.GetFileName(key) : Path.GetFileNameWithoutExtension(key);
					if (!string.Equals(candidate, name, StringComparison.OrdinalIgnoreCase)) continue;
					if ((object)AssetOf(key, wanted) != null) return key;
				}
			return null;
		}

		static string StripExt(string key) {
			string ext = Path.GetExtension(key);
			return key.Substring(0, key.Length - ext.Length);
		}

		Object AssetOf(string key, Type wanted) {
			Object asset;
			if (!loaded.TryGetValue(key, out asset) || asset == null) {
				asset = Resources.MakeAsset(Path.GetFileNameWithoutExtension(key), Path.GetExtension(key), entries[key], null);
				if ((object)asset == null) return null;
				loaded[key] = asset;
			}
			return wanted == null || wanted.IsInstanceOfType(asset) ? asset : null;
		}

		Object Prefab(string name) {
			string found = prefabs.Find(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase));
			if (found == null) return null;
			string key = "prefab:" + found;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset != null) return asset;
			asset = PrefabRegistry.BuildAsset(found);
			if ((object)asset != null) loaded[key] = asset;
			return asset;
		}

		public Object mainAsset { get { return unloaded || string.IsNullOrEmpty(mainName) ? null : Prefab(mainName); } }

		/// The named asset of the type: a prefab (GameObject) or an entry; null when the bundle has none.
		public Object Load(string name, Type type) {
			if (unloaded || name == null) return null;
			Type wanted = type ?? typeof(Object);
			if (wanted.IsAssignableFrom(typeof(GameObject))) {
				Object prefab = Prefab(name);
				if ((object)prefab != null) return prefab;
				if (wanted == typeof(GameObject)) return null;
			}
			string key = FindEntry(name, wanted);
			return key != null ? AssetOf(key, wanted) : null;
		}

		public T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }

		public AssetBundleRequest LoadAsync(string name, Type type) {
			AssetBundleRequest r = new AssetBundleRequest();
			r.m_Asset = Load(name, type);
			return r;
		}

		public string[] GetAllAssetNames() {
			List<string> names = new List<string>(entries.Keys);
			names.AddRange(prefabs);
			return names.ToArray();
		}

		/// Frees the bundle (it then equals null); with true, the assets loaded from it are destroyed too.
		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects)
				foreach (Object o in loaded.Values) if (o != null) DestroyImmediate(o);
			loaded.Clear();
			entries.Clear();
			unloaded = true;
			m_Destroyed = true;
		}
	}
}
