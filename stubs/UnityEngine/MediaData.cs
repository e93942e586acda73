// Part of the UnityEngine stand-in (no engine counterpart): reads and writes the media files that the engine's
// loaders (WWW, AssetBundle, Resources) turn into assets – image sizes from PNG/JPEG headers, PNG decoding and
// encoding, WAV/Ogg lengths, CRC-32 – and makes the asset that a file's extension names.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Turns file bytes into engine assets by extension and reads media headers: PNG is decoded and
	/// encoded here, while WAV and Ogg Vorbis give only their length, channels and rate.
	/// </summary>
	internal static class MediaData {
		public static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".html", ".htm", ".csv", ".yaml" };
		public static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
		public static readonly string[] AudioExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff", ".mod", ".it", ".s3m", ".xm" };

		static bool Has(string[] list, string ext) { return Array.IndexOf(list, ext.ToLowerInvariant()) >= 0; }

		/// The asset for a file by its extension: text -> TextAsset, image -> Texture2D, audio -> AudioClip; null for
		/// other kinds.
		public static Object CreateAsset(string name, string extension, byte[] data) {
			extension = extension ?? "";
			if (Has(TextExtensions, extension)) return new TextAsset(name, data);
			if (Has(ImageExtensions, extension)) {
				Texture2D t = new Texture2D(2, 2);
				t.name = name;
				t.LoadImage(data);
				return t;
			}
			if (Has(AudioExtensions, extension)) return CreateClip(name, data, AudioTypeOf(extension));
			return null;
		}

		public static AudioType AudioTypeOf(string extension) {
			switch (extension.ToLowerInvariant()) {
				case ".wav": return AudioType.WAV;
				case ".ogg": return AudioType.OGGVORBIS;
				case ".mp3": return AudioType.MPEG;
				case ".aif": case ".aiff": return AudioType.AIFF;
				case ".mod": return AudioType.MOD;
				case ".it": return AudioType.IT;
				case ".s3m": return AudioType.S3M;
				case ".xm": return AudioType.XM;
			}
			return AudioType.UNKNOWN;
		}

		/// An audio clip whose length, channels and frequency come from the data's header (WAV or Ogg Vorbis); other
		/// data gives an empty clip.
		public static AudioClip CreateClip(string name, byte[] data, AudioType type) {
			int channels, frequency, samples;
			// Only WAV and Ogg headers are read and no samples are decoded, so MP3, AIFF and
			// tracker data give an empty one-channel 44100 Hz clip, where Unity decodes them to
			// their real length.
			if (!WavInfo(data, out channels, out frequency, out samples) && !OggInfo(data, out channels, out frequency, out samples)) {
				channels = 1;
				frequency = 44100;
				samples = 0;
			}
			return AudioClip.Create(name, samples, channels, frequency, false, false);
		}

		public static bool WavInfo(byte[] d, out int channels, out int frequency, out int samples) {
			channels = frequency = samples = 0;
			if (d == null || d.Length < 12 || Ascii(d, 0, 4) != "RIFF" || Ascii(d, 8, 4) != "WAVE") return false;
			int bits = 16, pos = 12;
			bool fmt = false;
			while (pos + 8 <= d.Length) {
				string id = Ascii(d, pos, 4);
				int size = BitConverter.ToInt32(d, pos + 4);
				if (id == "fmt " && pos + 24 <= d.Length) {
					channels = BitConverter.ToInt16(d, pos + 10);
					frequency = BitConverter.ToInt32(d, pos + 12);
					bits = BitConverter.ToInt16(d, pos + 22);
					fmt = true;
				} else if (id == "data" && fmt) {
					int bytesPerFrame = Math.Max(1, channels * Math.Max(8, bits) / 8);
					int available = Math.Min(size < 0 ? int.MaxValue : size, d.Length - pos - 8);
					samples = available / bytesPerFrame;
					return channels > 0 && frequency > 0;
				}
				if (size < 0) break;
				pos += 8 + size + (size & 1);
			}
			return false;
		}

		public static bool OggInfo(byte[] d, out int channels, out int frequency, out int samples) {
			channels = frequency = samples = 0;
			if (d == null || d.Length < 58 || Ascii(d, 0, 4) != "OggS") return false;
			int id = IndexOf(d, Encoding.ASCII.GetBytes("\u0001vorbis"), 0);
			if (id < 0 || id + 16 > d.Length) return false;
			channels = d[id + 11];
			frequency = BitConverter.ToInt32(d, id + 12);
			long granule = 0;
			for (int p = d.Length - 27; p >= 0; p--) {
				if (d[p] == 'O' && d[p + 1] == 'g' && d[p + 2] == 'g' && d[p + 3] == 'S') {
					granule = BitConverter.ToInt64(d, p + 6);
					break;
				}
			}
			samples = (int)Math.Max(0, Math.Min(int.MaxValue, granule));
			return channels > 0 && frequency > 0;
		}

		/// The width and height of a PNG or JPEG image, from its header.
		public static bool ImageSize(byte[] d, out int width, out int height) {
			width = height = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') {
				width = BigEndian(d, 16);
				height = BigEndian(d, 20);
				return width > 0 && height > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8) {
				int p = 2;
				while (p + 9 < d.Length) {
					if (d[p] != 0xFF) { p++; continue; }
					byte marker = d[p + 1];
					if (marker == 0xFF) { p++; continue; }
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { p += 2; continue; }
					int length = (d[p + 2] << 8) | d[p + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						height = (d[p + 5] << 8) | d[p + 6];
						width = (d[p + 7] << 8) | d[p + 8];
						return width > 0 && height > 0;
					}
					p += 2 + length;
				}
			}
			return false;
		}

		/// Decodes a non-interlaced 8-bit PNG (grey, RGB, palette, grey+alpha, RGBA) to pixels, bottom row first as the
		/// engine stores them; null for other images.
		public static Color32[] DecodePng(byte[] d) {
			try {
				if (d == null || d.Length < 33 || d[0] != 0x89 || d[1] != 'P') return null;
				int w = BigEndian(d, 16), h = BigEndian(d, 20);
				int bitDepth = d[24], colorType = d[25], interlace = d[28];
				// Unity's own PNG loading also handles 16-bit and interlaced images, which make
				// this decoder return null.
				if (bitDepth != 8 || interlace != 0) return null;
				int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
				if (channels == 0) return null;
				MemoryStream idat = new MemoryStream();
				byte[] palette = null, trns = null;
				int pos = 8;
				while (pos + 8 <= d.Length) {
					int len = BigEndian(d, pos);
					string type = Ascii(d, pos + 4, 4);
					if (type == "IDAT") idat.Write(d, pos + 8, len);
					else if (type == "PLTE") { palette = new byte[len]; Array.Copy(d, pos + 8, palette, 0, len); }
					else if (type == "tRNS") { trns = new byte[len]; Array.Copy(d, pos + 8, trns, 0, len); }
					else if (type == "IEND") break;
					pos += 12 + len;
				}
				byte[] z = idat.ToArray();
				int stride = w * channels;
				byte[] raw = new byte[(stride + 1) * h];
				using (DeflateStream inflate = new DeflateStream(new MemoryStream(z, 2, z.Length - 2), CompressionMode.Decompress)) {
					int read = 0, n;
					while (read < raw.Length && (n = inflate.Read(raw, read, raw.Length - read)) > 0) read += n;
				}
				byte[] prev = new byte[stride], cur = new byte[stride];
				Color32[] result = new Color32[w * h];
				for (int y = 0; y < h; y++) {
					int filter = raw[y * (stride + 1)];
					Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
					for (int i = 0; i < stride; i++) {
						int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
						int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
						cur[i] = (byte)(cur[i] + add);
					}
					Color32[] row = result;
					int rowStart = (h - 1 - y) * w;
					for (int x = 0; x < w; x++) {
						int o = x * channels;
						Color32 px;
						switch (colorType) {
							case 0: px = new Color32(cur[o], cur[o], cur[o], 255); break;
							case 2: px = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
							case 3:
								int idx = cur[o];
								px = palette != null && idx * 3 + 2 < palette.Length
									? new Color32(palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], trns != null && idx < trns.Length ? trns[idx] : (byte)255)
									: new Color32(0, 0, 0, 255);
								break;
							case 4: px = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
							default: px = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
						}
						row[rowStart + x] = px;
					}
					byte[] t = prev; prev = cur; cur = t;
				}
				return result;
			} catch (Exception) {
				return null;
			}
		}

		static int Paeth(int a, int b, int c) {
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}

		/// Encodes pixels (bottom row first) as an RGBA PNG: zlib-wrapped deflate data with CRC-32 and Adler-32.
		public static byte[] EncodePng(int w, int h, Color32[] pixels) {
			byte[] raw = new byte[(w * 4 + 1) * h];
			for (int y = 0; y < h; y++) {
				int o = y * (w * 4 + 1);
				raw[o++] = 0;
				int src = (h - 1 - y) * w;
				for (int x = 0; x < w; x++) {
					Color32 c = pixels[src + x];
					raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			z.WriteByte(0x78); z.WriteByte(0x9C);
			using (DeflateStream deflate = new DeflateStream(z, CompressionLevel.Optimal, true)) deflate.Write(raw, 0, raw.Length);
			WriteBigEndian(z, (int)Adler32(raw));
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			MemoryStream ihdr = new MemoryStream();
			WriteBigEndian(ihdr, w); WriteBigEndian(ihdr, h);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data) {
			WriteBigEndian(s, data.Length);
			byte[] typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
			Array.Copy(data, 0, typeAndData, 4, data.Length);
			s.Write(typeAndData, 0, typeAndData.Length);
			WriteBigEndian(s, (int)Crc32(typeAndData));
		}

		static uint[] crcTable;

		public static uint Crc32(byte[] data) {
			if (crcTable == null) {
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static uint Adler32(byte[] data) {
			uint a = 1, b = 0;
			foreach (byte x in data) {
				a = (a + x) % 65521;
				b = (b + a) % 65521;
			}
			return (b << 16) | a;
		}

		static void WriteBigEndian(Stream s, int v) {
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static int BigEndian(byte[] d, int p) { return (d[p] << 24) | (d[p + 1] << 16) | (d[p + 2] << 8) | d[p + 3]; }

		static string Ascii(byte[] d, int p, int n) { return p + n <= d.Length ? Encoding.ASCII.GetString(d, p, n) : ""; }

		static int IndexOf(byte[] d, byte[] pattern, int start) {
			for (int i = start; i + pattern.Length <= d.Length; i++) {
				int j = 0;
				while (j < pattern.Length && d[i + j] == pattern[j]) j++;
				if (j == pattern.Length) return i;
			}
			return -1;
		}
	}
}
