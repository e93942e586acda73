// Stand-in for UnityEngine.WWW and WWWForm: a download by URL. "file://" URLs read the file at once (a query or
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
	public class WWW : IDisposable {
		static HttpClient client;

		readonly string _url;
		byte[] data = new byte[0];
		string _error;
		bool done;
		Task<Result> task;
		Dictionary<string, string> headers = new Dictionary<string, string>();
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
			public Dictionary<string, string> headers;
		}

		public WWW(string url) : this(url, (byte[])null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			_url = url;
			Start(postData, headers);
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
			Start(null, null);
		}

		void Start(byte[] postData, Dictionary<string, string> requestHeaders) {
			string url = _url ?? "";
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				Finish(ReadFile(url));
				return;
			}
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
				task = Task.Run(() => Fetch(url, postData, requestHeaders));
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
				return new Result { data = File.ReadAllBytes(path), headers = new Dictionary<string, string>() };
			} catch (Exception) {
				return new Result { error = "Couldn't open file " + path };
			}
		}

		static async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> requestHeaders) {
			if (client == null) client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
			Uri uri;
			try {
				uri = new Uri(url);
			} catch (UriFormatException) {
				return new Result { error = "<url> malformed" };
			}
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (requestHeaders != null)
				foreach (KeyValuePair<string, string> h in requestHeaders)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) {
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			if (postData != null && (requestHeaders == null || !requestHeaders.ContainsKey("Content-Type")))
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			try {
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false)) {
					Result r = new Result { headers = new Dictionary<string, string>() };
					r.headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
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
			headers = r.headers ?? new Dictionary<string, string>();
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
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public int bytesDownloaded { get { return isDone ? data.Length : 0; } }
		public int size { get { return isDone ? data.Length : 0; } }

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

		public Dictionary<string, string> responseHeaders {
			get {
				Poll();
				return headers;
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

		public Texture2D textureNonReadable { get { return texture; } }

		public void LoadImageIntoTexture(Texture2D tex) {
			if (tex != null) tex.LoadImage(bytes);
		}

		string LocalName() {
			string u = _url ?? "";
			int cut = u.IndexOfAny(new[] { '?', '#' });
			if (cut >= 0) u = u.Substring(0, cut);
			return u.Substring(u.LastIndexOf('/') + 1);
		}

		public AudioClip audioClip { get { return GetAudioClip(true); } }

		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }

		public AudioClip GetAudioClip(bool threeD, bool stream) {
			return GetAudioClip(threeD, stream, MediaData.AudioTypeOf(Path.GetExtension(LocalName())));
		}

		/// The downloaded audio as a clip (its length from the WAV/Ogg header).
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) {
			if (_clip == null) {
				_clip = MediaData.CreateClip(Path.GetFileNameWithoutExtension(LocalName()), bytes, audioType);
				_clip.isReadyToPlay = isDone;
			}
			return _clip;
		}

		public AudioClip oggVorbis { get { return GetAudioClip(true, false, AudioType.OGGVORBIS); } }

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

		public void Dispose() {
			data = new byte[0];
			_texture = null;
			_clip = null;
		}

		public void InitWWW(string url, byte[] postData, string[] iHeaders) { }

		/// Escapes a string for a URL: letters, digits and -_.!~*'() stay, a space becomes "+", the rest %xx.
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		public static string EscapeURL(string s, Encoding e) {
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s)) {
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!~*'()".IndexOf(c) >= 0) sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}

		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

		public static string UnEscapeURL(string s, Encoding e) {
			if (s == null) return null;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2])) {
					bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
					i += 2;
				} else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }

		/// The bundle from the cache when that version of it is there (no download), else downloaded and stored.
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, version, crc); }
	}

	/// Form data for a POST: fields URL-encoded, or multipart when binary data is added.
	public class WWWForm {
		readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly string boundary = "----UnityWWWFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
		bool multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e) {
			fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
			fileNames.Add(null);
			types.Add("text/plain; charset=\"" + e.WebName + "\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) {
			multipart = true;
			fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
			fileNames.Add(fileName ?? fieldName + ".dat");
			types.Add(mimeType ?? "application/octet-stream");
		}

		public Dictionary<string, string> headers {
			get {
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data {
			get {
				MemoryStream ms = new MemoryStream();
				if (!multipart) {
					for (int i = 0; i < fields.Count; i++) {
						if (i > 0) ms.WriteByte((byte)'&');
						byte[] part = Encoding.UTF8.GetBytes(WWW.EscapeURL(fields[i].Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(fields[i].Value)));
						ms.Write(part, 0, part.Length);
					}
					return ms.ToArray();
				}
				for (int i = 0; i < fields.Count; i++) {
					StringBuilder head = new StringBuilder();
					head.Append("--").Append(boundary).Append("\r\n");
					head.Append("Content-Type: ").Append(types[i]).Append("\r\n");
					head.Append("Content-disposition: form-data; name=\"").Append(fields[i].Key).Append('"');
					if (fileNames[i] != null) head.Append("; filename=\"").Append(fileNames[i]).Append('"');
					head.Append("\r\n\r\n");
					byte[] hb = Encoding.UTF8.GetBytes(head.ToString());
					ms.Write(hb, 0, hb.Length);
					ms.Write(fields[i].Value, 0, fields[i].Value.Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}
}
