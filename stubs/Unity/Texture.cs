// Stand-in for the Unity engine's Texture and Texture2D: w×h Colors with (0,0) at the bottom left,
// cleared to transparent; PNG reading and writing go to BigGustave.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public class Texture2D : Texture
	{
		readonly int width_, height_;
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			width_ = width;
			height_ = height;
			pixels = new Color[width * height];
		}

		public override int width { get { return width_; } }
		public override int height { get { return height_; } }

		public Color GetPixel(int x, int y)
		{
			return x < 0 || y < 0 || x >= width_ || y >= height_ ? new Color(0f, 0f, 0f, 0f) : pixels[y * width_ + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width_ && y < height_) pixels[y * width_ + x] = color;
		}

		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

		public void Apply() { }

		// Row 0 of the PNG is the top row, y = height-1 here.
		public byte[] EncodeToPNG()
		{
			PngBuilder png = PngBuilder.Create(width_, height_, true);
			for (int y = 0; y < height_; y++)
				for (int x = 0; x < width_; x++)
				{
					Color c = pixels[y * width_ + x];
					png.SetPixel(new Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, height_ - 1 - y);
				}
			using (MemoryStream ms = new MemoryStream())
			{
				png.Save(ms);
				return ms.ToArray();
			}
		}

		static byte Byte(float f) { return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f); }

		// For WWW.texture: null when the bytes are no PNG image.
		internal static Texture2D FromPng(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0) return null;
			try
			{
				Png png;
				using (MemoryStream ms = new MemoryStream(bytes)) png = Png.Open(ms);
				Texture2D tex = new Texture2D(png.Width, png.Height);
				for (int y = 0; y < png.Height; y++)
					for (int x = 0; x < png.Width; x++)
					{
						Pixel p = png.GetPixel(x, png.Height - 1 - y);
						tex.pixels[y * png.Width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
					}
				return tex;
			}
			catch (Exception) { return null; }
		}
	}
}
