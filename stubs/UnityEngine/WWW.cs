// Stand-in for UnityEngine.WWW: a download by URL. "file://" URLs read the file at once (a query or
// fragment after the path is ignored); "http(s)://" URLs are fetched with HttpClient on a background task and are
// done when it finishes. Errors use the engine's wording ("404 Not Found", "Couldn't resolve host 'name'",
// "Couldn't open file /path"). texture sizes come from the PNG/JPEG header, audio clips from the WAV/Ogg header,
// assetBundle from the zip archive (see AssetBundle). LoadFromCacheOrDownload keeps bundles in the cache that
// Caching describes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW {
		static HttpClient client;

		readonly string _url;
		byte[] data = new byte[0];
		string _error;
		bool done;
		Task<Result> task;
		Texture2D _texture;
		AudioClip _clip;
		AssetBundle _bundle;
		bool bundleRead;
		// LoadFromCacheOrDownload: the version to store the download under, and the CRC to check
		bool toCache;
		int cacheVersion;
		uint cacheCrc;

		class Result {
			public byte[] data;
			public string error;
		}

		public WWW(string url) {
			_url = url;
			Start();
		}

		WWW(string url, int version, uint crc) {
			_url = url;
			string cached = Caching.CachedFile(url, version);
			if (cached != null) {
				data = File.ReadAllBytes(cached);
				Caching.MarkAsUsed(url, version);
				done = true;
				return;
			}
			toCache = true;
			cacheVersion = version;
			cacheCrc = crc;
			Start();
		}

		void Start() {
			string url = _url ?? "";
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				Finish(ReadFile(url));
				return;
			}
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
				task = Task.Run(() => Fetch(url));
				return;
			}
			Finish(new Result { error = "<url> malformed" });
		}

		/// The local path of a file:// URL (the query and fragment dropped, escapes undone).
		internal static string FilePath(string url) {
			string path = url.Substring("file://".Length);
			int cut = path.IndexOfAny(new[] { '?', '#' });
			if (cut >= 0) path = path.Substring(0, cut);
			path = Uri.UnescapeDataString(path);
			// file:///C:/x on Windows
			if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			return path;
		}

		static Result ReadFile(string url) {
			string path = FilePath(url);
			try {
				return new Result { data = File.ReadAllBytes(path) };
			} catch (Exception) {
				return new Result { error = "Couldn't open file " + path };
			}
		}

		static async Task<Result> Fetch(string url) {
			if (client == null) client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
			Uri uri;
			try {
				uri = new Uri(url);
			} catch (UriFormatException) {
				return new Result { error = "<url> malformed" };
			}
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
			try {
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false)) {
					Result r = new Result();
					r.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) r.error = (int)response.StatusCode + " " + ReasonPhrase((int)response.StatusCode, response.ReasonPhrase);
					return r;
				}
			} catch (Exception e) {
				for (Exception x = e; x != null; x = x.InnerException) {
					SocketException s = x as SocketException;
					if (s != null && (s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.NoData || s.SocketErrorCode == SocketError.TryAgain))
						return new Result { error = "Couldn't resolve host '" + uri.Host + "'" };
					if (s != null) return new Result { error = "Failed to connect to " + uri.Host + " port " + uri.Port + ": " + s.Message };
				}
				if (e is TaskCanceledException || e is OperationCanceledException) return new Result { error = "Operation timed out" };
				string message = e.InnerException != null ? e.InnerException.Message : e.Message;
				if (message.IndexOf("resolve", StringComparison.OrdinalIgnoreCase) >= 0 || message.IndexOf("Name or service not known", StringComparison.OrdinalIgnoreCase) >= 0)
					return new Result { error = "Couldn't resolve host '" + uri.Host + "'" };
				return new Result { error = message };
			}
		}

		/// The standard reason phrase of an HTTP status (the server's own for the uncommon ones).
		static string ReasonPhrase(int code, string server) {
			switch (code) {
				case 400: return "Bad Request";
				case 401: return "Unauthorized";
				case 403: return "Forbidden";
				case 404: return "Not Found";
				case 405: return "Method Not Allowed";
				case 408: return "Request Timeout";
				case 500: return "Internal Server Error";
				case 501: return "Not Implemented";
				case 502: return "Bad Gateway";
				case 503: return "Service Unavailable";
				case 504: return "Gateway Timeout";
			}
			return server;
		}

		void Finish(Result r) {
			data = r.data ?? new byte[0];
			_error = r.error;
			if (_error == null && toCache) {
				uint crc = MediaData.Crc32(data);
				if (cacheCrc != 0 && crc != cacheCrc)
					_error = "CRC Mismatch. Provided " + cacheCrc + ", calculated " + crc + " from data. Will not load AssetBundle '" + _url + "'";
				else if (AssetBundle.FromBytes(data, null) == null)
					_error = "The AssetBundle '" + _url + "' can't be loaded because it is not a valid AssetBundle.";
				else
					Caching.Store(_url, cacheVersion, data);
			}
			done = true;
		}

		void Poll() {
			if (!done && task != null && task.IsCompleted) {
				Result r = task.Status == TaskStatus.RanToCompletion ? task.Result : new Result { error = task.Exception != null ? task.Exception.GetBaseException().Message : "Operation cancelled" };
				task = null;
				Finish(r);
			}
		}

		public string url { get { return _url; } }

		public bool isDone {
			get {
				Poll();
				return done;
			}
		}

		public float progress { get { return isDone ? 1f : 0f; } }

		/// The error, or null when there is none (or the download is still running).
		public string error {
			get {
				Poll();
				return _error;
			}
		}

		/// The downloaded bytes; empty until done.
		public byte[] bytes {
			get {
				Poll();
				return done ? data : new byte[0];
			}
		}

		/// The downloaded data as UTF-8 text (without a byte order mark); empty until done.
		public string text {
			get {
				byte[] b = bytes;
				using (StreamReader r = new StreamReader(new MemoryStream(b), Encoding.UTF8, true)) return r.ReadToEnd();
			}
		}

		/// The downloaded image as a texture (its size from the header); an 8x8 texture when the data is no image.
		public Texture2D texture {
			get {
				if (_texture == null) {
					Texture2D t = new Texture2D(8, 8);
					t.name = Path.GetFileNameWithoutExtension(LocalName());
					t.LoadImage(bytes);
					_texture = t;
				}
				return _texture;
			}
		}

		string LocalName() {
			string u = _url ?? "";
			int cut = u.IndexOfAny(new[] { '?', '#' });
			if (cut >= 0) u = u.Substring(0, cut);
			return u.Substring(u.LastIndexOf('/') + 1);
		}

		/// The downloaded audio as a clip (its length from the WAV/Ogg header).
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) {
			if (_clip == null) _clip = MediaData.CreateClip(Path.GetFileNameWithoutExtension(LocalName()), bytes, audioType);
			return _clip;
		}

		/// The downloaded asset bundle; null when the data isn't one.
		public AssetBundle assetBundle {
			get {
				if (!bundleRead && isDone) {
					bundleRead = true;
					_bundle = AssetBundle.FromBytes(data, Path.GetFileNameWithoutExtension(LocalName()));
					if (_bundle == null && _error == null) Debug.LogError("The AssetBundle '" + _url + "' can't be loaded because it is not a valid AssetBundle.");
				}
				return _bundle;
			}
		}

		/// Frees the request; nothing is held here beyond managed memory.
		public void Dispose() { }

		/// The bundle from the cache when that version of it is there (no download), else downloaded and stored.
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, version, crc); }
	}
}
