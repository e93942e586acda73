// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Sprite and their enums. Nothing is drawn: a texture
// keeps its size, settings and (for Texture2D) a real pixel buffer; PNG/JPEG images give their size from the header.
using System;

namespace UnityEngine {
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureFormat {
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13,
		BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35,
		ATC_RGBA8 = 36
	}
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RFloat = 14, RHalf = 15, R8 = 16 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

	public class Texture : Object {
		protected int _width, _height;
		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public float mipMapBias;
		public static int masterTextureLimit;
	}

	public class Texture2D : Texture {
		Color32[] pixels;
		TextureFormat _format;
		bool mipmap;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			_width = width;
			_height = height;
			_format = format;
			this.mipmap = mipmap;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		public override int width { get { return _width; } set { throw new Exception("Texture2D.width can't be set: use Resize"); } }
		public override int height { get { return _height; } set { throw new Exception("Texture2D.height can't be set: use Resize"); } }

		public TextureFormat format { get { return _format; } }
		public int mipmapCount { get { return mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(_width, _height)), 2)) : 1; } }

		/// The pixel buffer, made on first use (a new texture starts transparent black).
		Color32[] Pixels {
			get {
				if (pixels == null || pixels.Length != _width * _height) pixels = new Color32[_width * _height];
				return pixels;
			}
		}

		static Color ToColor(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		static Color32 ToColor32(Color c) {
			return new Color32((byte)Math.Round(Mathf.Clamp01(c.r) * 255f), (byte)Math.Round(Mathf.Clamp01(c.g) * 255f),
				(byte)Math.Round(Mathf.Clamp01(c.b) * 255f), (byte)Math.Round(Mathf.Clamp01(c.a) * 255f));
		}

		int Index(int x, int y) {
			if (wrapMode == TextureWrapMode.Repeat) {
				x = ((x % _width) + _width) % _width;
				y = ((y % _height) + _height) % _height;
			} else {
				x = Math.Max(0, Math.Min(_width - 1, x));
				y = Math.Max(0, Math.Min(_height - 1, y));
			}
			return y * _width + x;
		}

		public Color GetPixel(int x, int y) {
			if (_width == 0 || _height == 0) return new Color(0, 0, 0, 0);
			return ToColor(Pixels[Index(x, y)]);
		}

		public void SetPixel(int x, int y, Color color) {
			if (x < 0 || y < 0 || x >= _width || y >= _height) return;
			Pixels[y * _width + x] = ToColor32(color);
		}

		public Color GetPixelBilinear(float u, float v) {
			return GetPixel((int)Math.Floor(u * _width), (int)Math.Floor(v * _height));
		}

		public Color[] GetPixels() { return GetPixels(0, 0, _width, _height); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = ToColor(Pixels[(y + j) * _width + x + i]);
			return result;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, _width, _height, colors); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) Pixels[(y + j) * _width + x + i] = ToColor32(colors[j * blockWidth + i]);
		}

		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }

		public void SetPixels32(Color32[] colors) {
			if (colors == null || colors.Length != _width * _height) throw new ArgumentException("Array size must be width*height");
			Array.Copy(colors, Pixels, colors.Length);
		}
		public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }

		/// Uploads the pixels to the graphics card: nothing to do here.
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height) {
			_width = width;
			_height = height;
			pixels = null;
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) {
			_format = format;
			mipmap = hasMipMap;
			return Resize(width, height);
		}

		/// Copies screen (or active render texture) pixels into the texture: nothing is rendered, so they are black.
		public void ReadPixels(Rect source, int destX, int destY) {
			Color32 black = new Color32(0, 0, 0, 255);
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) {
					int x = destX + i, y = destY + j;
					if (x >= 0 && y >= 0 && x < _width && y < _height) Pixels[y * _width + x] = black;
				}
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

		/// Takes a PNG or JPEG image: the texture gets the image's size (read from its header); its pixels are
		/// decoded for 8-bit non-interlaced PNGs, else left white. False when the data isn't such an image.
		public bool LoadImage(byte[] data) {
			int w, h;
			if (!MediaData.ImageSize(data, out w, out h)) return false;
			_width = w;
			_height = h;
			Color32[] decoded = MediaData.DecodePng(data);
			if (decoded != null) pixels = decoded;
			else {
				pixels = new Color32[w * h];
				for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
			}
			return true;
		}

		public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }

		public byte[] EncodeToPNG() { return MediaData.EncodePng(_width, _height, Pixels); }

		/// A baseline JPEG encoder is out of scope for this stand-in: the image is encoded as PNG (the bytes still
		/// form a valid image that LoadImage and image viewers read).
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
		public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

		static Texture2D white, black;

		public static Texture2D whiteTexture {
			get {
				if (white == null) white = Filled("White Texture", new Color32(255, 255, 255, 255));
				return white;
			}
		}

		public static Texture2D blackTexture {
			get {
				if (black == null) black = Filled("Black Texture", new Color32(0, 0, 0, 255));
				return black;
			}
		}

		static Texture2D Filled(string name, Color32 c) {
			Texture2D t = new Texture2D(4, 4);
			t.name = name;
			for (int i = 0; i < 16; i++) t.Pixels[i] = c;
			return t;
		}
	}

	public class RenderTexture : Texture {
		public int depth;
		public RenderTextureFormat format;
		public int antiAliasing = 1;
		public bool useMipMap, isCubemap, enableRandomWrite, isVolume;
		public int volumeDepth;
		bool created;

		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			_width = width;
			_height = height;
			this.depth = depth;
			this.format = format;
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

		public bool isPowerOfTwo {
			get { return (_width & (_width - 1)) == 0 && (_height & (_height - 1)) == 0; }
			set { }
		}

		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public bool IsCreated() { return created; }
		public void DiscardContents() { }
		public void MarkRestoreExpected() { }

		public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default, 1); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default, 1); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return GetTemporary(width, height, depthBuffer, format, 1); }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing = 1) {
			return GetTemporary(width, height, depthBuffer, format, antiAliasing);
		}

		static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, int antiAliasing) {
			RenderTexture t = new RenderTexture(width, height, depthBuffer, format);
			t.antiAliasing = antiAliasing;
			t.name = "TempBuffer";
			t.Create();
			return t;
		}

		public static void ReleaseTemporary(RenderTexture temp) {
			if (temp != null) temp.Release();
		}
	}

	/// A 2D graphic: only its type and name are used here.
	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;
	}
}
