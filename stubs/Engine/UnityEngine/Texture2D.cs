// Stand-in for UnityEngine.Texture2D: pixels in memory, PNG read and written through the BigGustave package.
// Pixel (0, 0) is the bottom left one, as in Unity.
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color[] _pixels;
		int _width, _height;

		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public override int width { get { return _width; } set { } }
		public override int height { get { return _height; } set { } }

		public bool Resize(int width, int height)
		{
			_width = width;
			_height = height;
			_pixels = new Color[width * height];
			return true;
		}
		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here. Unity clamps or repeats
		/// them depending on wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) { return _pixels[Mathf.Clamp(y, 0, _height - 1) * _width + Mathf.Clamp(x, 0, _width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && x < _width && y >= 0 && y < _height) _pixels[y * _width + x] = c; }
		public Color[] GetPixels() { return (Color[])_pixels.Clone(); }
		public void SetPixels(Color[] colors) { colors.CopyTo(_pixels, 0); }
		public void Apply() { }

		/// <summary>Replaces the texture with the given PNG image.</summary>
		public bool LoadImage(byte[] data)
		{
			Png png;
			try {
				// Only PNG data is read, unlike Unity's LoadImage, which also takes JPG.
				png = Png.Open(data);
			} catch (System.Exception) {
				return false;
			}
			Resize(png.Width, png.Height);
			for (int y = 0; y < _height; ++y) {
				for (int x = 0; x < _width; ++x) {
					Pixel p = png.GetPixel(x, _height - 1 - y);
					_pixels[y * _width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			PngBuilder builder = PngBuilder.Create(_width, _height, true);
			for (int y = 0; y < _height; ++y) {
				for (int x = 0; x < _width; ++x) {
					Color c = _pixels[y * _width + x];
					builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, _height - 1 - y);
				}
			}
			using (var stream = new MemoryStream()) {
				builder.Save(stream);
				return stream.ToArray();
			}
		}

		static byte ToByte(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255); }
	}
}
