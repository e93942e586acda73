// Stand-in for UnityEngine.Caching: the cache of asset bundles that WWW.LoadFromCacheOrDownload fills. It is the
// folder "UnityCache" under Application.persistentDataPath; a bundle is kept by its URL's file name (the path's
// last part, without query), as the engine's cache names it, and by version: UnityCache/<name>/<version>.
using System;
using System.IO;

namespace UnityEngine {
	public static class Caching {
		public static long maximumAvailableDiskSpace = 4L * 1024 * 1024 * 1024;
		public static bool enabled = true;

		public static string folder { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

		/// The cache name of a URL (or of a bare bundle file name): its last path part without query or fragment.
		static string Key(string url) {
			string u = url ?? "";
			int cut = u.IndexOfAny(new[] { '?', '#' });
			if (cut >= 0) u = u.Substring(0, cut);
			u = u.Substring(u.LastIndexOfAny(new[] { '/', '\\' }) + 1);
			foreach (char c in Path.GetInvalidFileNameChars()) u = u.Replace(c, '_');
			return u.Length > 0 ? u : "_";
		}

		static string FileOf(string url, int version) { return Path.Combine(Path.Combine(folder, Key(url)), version.ToString()); }

		/// The cached file of that version of the URL's bundle, or null.
		internal static string CachedFile(string url, int version) {
			if (!enabled) return null;
			string f = FileOf(url, version);
			return File.Exists(f) ? f : null;
		}

		internal static void Store(string url, int version, byte[] data) {
			if (!enabled) return;
			if (spaceOccupied + data.Length > maximumAvailableDiskSpace) return;
			string f = FileOf(url, version);
			Directory.CreateDirectory(Path.GetDirectoryName(f));
			File.WriteAllBytes(f, data);
		}

		public static bool IsVersionCached(string url, int version) { return CachedFile(url, version) != null; }

		/// Marks the cached bundle as used now (its expiry starts again); false when it isn't cached.
		public static bool MarkAsUsed(string url, int version) {
			string f = CachedFile(url, version);
			if (f == null) return false;
			File.SetLastWriteTimeUtc(f, DateTime.UtcNow);
			return true;
		}

		/// Deletes every cached bundle.
		public static bool CleanCache() {
			try {
				if (Directory.Exists(folder)) Directory.Delete(folder, true);
				return true;
			} catch (IOException) {
				return false;
			} catch (UnauthorizedAccessException) {
				return false;
			}
		}

		public static long spaceOccupied {
			get {
				if (!Directory.Exists(folder)) return 0;
				long total = 0;
				foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories)) total += new FileInfo(f).Length;
				return total;
			}
		}
	}
}
