// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Sprite and their enums. Nothing is drawn: a texture
// keeps its size, settings and (for Texture2D) a real pixel buffer; PNG/JPEG images give their size from the header.
using System;

namespace UnityEngine {
	public enum TextureFormat {
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13,
		BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35,
		ATC_RGBA8 = 36
	}
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RFloat = 14, RHalf = 15, R8 = 16 }

	public class Texture : Object {
		protected int _width, _height;
		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
	}

	public class Texture2D : Texture {
		Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			_width = width;
			_height = height;
		}

		public override int width { get { return _width; } set { throw new Exception("Texture2D.width can't be set: use Resize"); } }
		public override int height { get { return _height; } set { throw new Exception("Texture2D.height can't be set: use Resize"); } }

		/// The pixel buffer, made on first use (a new texture starts transparent black).
		Color32[] Pixels {
			get {
				if (pixels == null || pixels.Length != _width * _height) pixels = new Color32[_width * _height];
				return pixels;
			}
		}

		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }

		public void SetPixels32(Color32[] colors) {
			if (colors == null || colors.Length != _width * _height) throw new ArgumentException("Array size must be width*height");
			Array.Copy(colors, Pixels, colors.Length);
		}

		/// Uploads the pixels to the graphics card: nothing to do here.
		public void Apply() { }

		/// Copies screen (or active render texture) pixels into the texture: nothing is rendered, so they are black.
		public void ReadPixels(Rect source, int destX, int destY) {
			Color32 black = new Color32(0, 0, 0, 255);
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) {
					int x = destX + i, y = destY + j;
					if (x >= 0 && y >= 0 && x < _width && y < _height) Pixels[y * _width + x] = black;
				}
		}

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

		public byte[] EncodeToPNG() { return MediaData.EncodePng(_width, _height, Pixels); }

		/// A baseline JPEG encoder is out of scope for this stand-in: the image is encoded as PNG (the bytes still
		/// form a valid image that LoadImage and image viewers read).
		public byte[] EncodeToJPG() { return EncodeToPNG(); }

		static Texture2D white;

		public static Texture2D whiteTexture {
			get {
				if (white == null) white = Filled("White Texture", new Color32(255, 255, 255, 255));
				return white;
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
		public int antiAliasing = 1;

		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			_width = width;
			_height = height;
		}
	}

	/// A 2D graphic: only its type and name are used here.
	public class Sprite : Object {
	}
}
