// Stand-in for the engine (UnityEngine): textures and Graphics.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		protected int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public float mipMapBias { get; set; }
	}

	public class RenderTexture : Texture
	{
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) { Resize(width, height); }
		/// <summary>
		/// Format and mipmap are ignored, and pixels are always kept as Color values. Unity stores
		/// the texture in the chosen format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		void Resize(int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color[w * h];
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp) {
				x = Mathf.Clamp(x, 0, w - 1);
				y = Mathf.Clamp(y, 0, h - 1);
			} else {
				x = ((x % w) + w) % w;
				y = ((y % h) + h) % h;
			}
			return y * w + x;
		}

		public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? Color.clear : pixels[Index(x, y)]; }

		// Uploads to the graphics card in the engine; the pixels here are already current.
		public void Apply() { }

		// Reads an 8-bit non-interlaced PNG (grey, RGB, grey+alpha or RGBA); rows go bottom-up like the engine's.
		public bool LoadImage(byte[] data)
		{
			// JPG data gives false here, though Unity's LoadImage also reads JPG.
			if (data == null || data.Length < 33 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			int pw = 0, ph = 0, depth = 0, type = 0, interlace = 0;
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= data.Length;) {
				int len = Int(data, p);
				string kind = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				if (kind == "IHDR") {
					pw = Int(data, p + 8);
					ph = Int(data, p + 12);
					depth = data[p + 16];
					type = data[p + 17];
					interlace = data[p + 20];
				} else if (kind == "IDAT")
					idat.Write(data, p + 8, len);
				else if (kind == "IEND")
					break;
				p += len + 12;
			}
			int bpp = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
			if (depth != 8 || bpp == 0 || interlace != 0 || pw <= 0 || ph <= 0)
				return false;
			idat.Position = 0;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				z.CopyTo(raw);
			byte[] b = raw.ToArray();
			int stride = pw * bpp;
			if (b.Length < (stride + 1) * ph)
				return false;
			Resize(pw, ph);
			byte[] prev = new byte[stride], cur = new byte[stride];
			for (int y = 0; y < ph; y++) {
				int f = b[y * (stride + 1)];
				for (int i = 0; i < stride; i++) {
					int a = i >= bpp ? cur[i - bpp] : 0, up = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
					int v = b[y * (stride + 1) + 1 + i];
					int pred = f == 1 ? a : f == 2 ? up : f == 3 ? (a + up) / 2 : f == 4 ? Paeth(a, up, c) : 0;
					cur[i] = (byte)(v + pred);
				}
				for (int x = 0; x < pw; x++) {
					int o = x * bpp;
					float r = cur[o] / 255f, g = bpp >= 3 ? cur[o + 1] / 255f : r, bl = bpp >= 3 ? cur[o + 2] / 255f : r;
					float al = bpp == 4 ? cur[o + 3] / 255f : bpp == 2 ? cur[o + 1] / 255f : 1f;
					pixels[(ph - 1 - y) * pw + x] = new Color(r, g, bl, al);
				}
				byte[] t = prev; prev = cur; cur = t;
			}
			return true;
		}

		static int Int(byte[] d, int p) { return d[p] << 24 | d[p + 1] << 16 | d[p + 2] << 8 | d[p + 3]; }

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = System.Math.Abs(p - a), pb = System.Math.Abs(p - b), pc = System.Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
	}

	public static class Graphics
	{
		// Post effects draw on the graphics card; nothing is drawn here.
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
	}
}
