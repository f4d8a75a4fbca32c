#region Using directives

	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Runtime.InteropServices;

#endregion

namespace Renderer.OGL1Engine
{
	/// <summary>
	/// A GL texture made from an image, a GDI+ drawing or the frame buffer.
	/// </summary>
	public class OGLImage : IDisposable
	{
		private uint name;
		private Bitmap bitmap;
		private Graphics graphics;
		private GlesPixelFormat graphicsFormat;
		private float[] textureCoordinates;
		// pixels waiting for the rendering thread (the one with the GL context) to upload them at first use
		private byte[] pendingPixels;
		private GlesPixelFormat pendingFormat;
		private Size pendingSize;

		/// <summary>
		/// Gets the GL texture name.
		/// </summary>
		public uint Name
		{
			// Reading Name uploads any pending pixels, so it must be read on the thread that owns
			// the GL context.
			get
			{
				UploadPending();
				return name;
			}
		}

		/// <summary>
		/// Gets the size of the image.
		/// </summary>
		public Size Size { get; private set; }

		/// <summary>
		/// Gets the size of the texture (valid texture dimensions).
		/// </summary>
		public Size TextureSize { get; private set; }

		/// <summary>
		/// Gets the information of the source image.
		/// </summary>
		public ImageInfo SourceImageInfo { get; private set; }

		/// <summary>
		/// Rounds a dimension up to the next valid texture dimension (a power of two).
		/// </summary>
		public static int ConvertToValidTextureDimension(int dimension)
		{
			// Returns 1 for zero or negative input; 155 becomes 256, and 256 stays 256.
			int result = 1;
			while (result < dimension)
				result <<= 1;
			return result;
		}

		/// <summary>
		/// Loads the texture from an image stream (PNG, JPEG, BMP, GIF).
		/// </summary>
		public void LoadFromStream(Stream stream)
		{
			using (Bitmap image = new Bitmap(stream))
			{
				ImageInfo info = new ImageInfo();
				info.Width = image.Width;
				info.Height = image.Height;
				info.PixelFormat = (RawPixelFormat)image.PixelFormat;
				info.Xdpi = image.HorizontalResolution;
				info.Ydpi = image.VerticalResolution;
				if (Image.IsAlphaPixelFormat(image.PixelFormat))
					info.Flags = SinkFlags.HasAlpha;
				SourceImageInfo = info;
				Upload(image, GlesPixelFormat.RGBA);
			}
		}

		/// <summary>
		/// Returns a graphics to draw the texture with; <see cref="ReleaseGraphics"/> uploads the drawing.
		/// </summary>
		public Graphics CreateGraphics(int width, int height, GlesPixelFormat format, Color color)
		{
			ReleaseBitmap();
			bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			graphicsFormat = format;
			graphics = Graphics.FromImage(bitmap);
			graphics.Clear(color);
			ImageInfo info = new ImageInfo();
			info.Width = width;
			info.Height = height;
			info.PixelFormat = RawPixelFormat.Format32bppARGB;
			SourceImageInfo = info;
			return graphics;
		}

		/// <summary>
		/// Uploads what was drawn on the graphics of <see cref="CreateGraphics"/>.
		/// </summary>
		public void ReleaseGraphics()
		{
			// Does nothing unless CreateGraphics has been called since the last release.
			if (bitmap == null)
				return;
			if (graphics != null)
				graphics.Dispose();
			graphics = null;
			Upload(bitmap, graphicsFormat);
			ReleaseBitmap();
		}

		/// <summary>
		/// Copies a rectangle of the frame buffer (GL window coordinates) into this texture.
		/// </summary>
		public void Capture(Rectangle bounds)
		{
			byte[] pixels = new byte[bounds.Width * bounds.Height * 4];
			// RGBA rows are four bytes per pixel, so word alignment adds no padding and the buffer
			// is exactly Width*Height*4.
			gl.PixelStorei(PixelStoreParam.PackAlignment, PixelStoreValue.WordAlignment);
			gl.ReadPixels(bounds.X, bounds.Y, bounds.Width, bounds.Height, GlesPixelFormat.RGBA, glValueType.UnsignedByte, pixels);
			uint error = gl.GetError();
			if (error != 0)
				throw new OpenGlException(error, "glReadPixels");

			using (Bitmap image = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb))
			{
				BitmapData data = image.LockBits(new Rectangle(0, 0, bounds.Width, bounds.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				try
				{
					byte[] row = new byte[bounds.Width * 4];
					for (int y = 0; y < bounds.Height; y++)
					{
						// GL rows run bottom-up
						int src = (bounds.Height - 1 - y) * row.Length;
						for (int x = 0; x < row.Length; x += 4)
						{
							// GL delivers R,G,B,A bytes, while a Format32bppArgb bitmap stores
							// B,G,R,A in memory, so red and blue are swapped.
							row[x] = pixels[src + x + 2];
							row[x + 1] = pixels[src + x + 1];
							row[x + 2] = pixels[src + x];
							row[x + 3] = pixels[src + x + 3];
						}
						// Each row is written at its own Stride offset rather than assuming the
						// rows are packed.
						Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + y * data.Stride), row.Length);
					}
				}
				finally
				{
					image.UnlockBits(data);
				}
				ImageInfo info = new ImageInfo();
				info.Width = bounds.Width;
				info.Height = bounds.Height;
				info.PixelFormat = RawPixelFormat.Format32bppARGB;
				SourceImageInfo = info;
				Upload(image, GlesPixelFormat.RGBA);
			}
		}

		/// <summary>
		/// Binds the texture and sets the texture coordinates of a quad
		/// given as the triangle strip (w,h) (w,0) (0,h) (0,0).
		/// </summary>
		public void Render()
		{
			// The image is stretched to fill the whole texture, so coordinates span 0 to 1. The
			// pairs follow the strip order, with v=0 at the top row.
			if (textureCoordinates == null)
				textureCoordinates = new float[] { 1f, 1f, 1f, 0f, 0f, 1f, 0f, 0f };
			gl.BindTexture(TargetTexture.Texture2D, Name);
			gl.TexCoordPointer(2, glValueType.Float, 0, textureCoordinates);
		}

		public void Dispose()
		{
			ReleaseBitmap();
			pendingPixels = null;
			// The texture name is deleted only if one was generated, and that needs the GL thread;
			// pending pixels are dropped.
			if (name != 0)
				gl.DeleteTextures(1, new uint[] { name });
			name = 0;
		}

		private void ReleaseBitmap()
		{
			if (graphics != null)
				graphics.Dispose();
			graphics = null;
			if (bitmap != null)
				bitmap.Dispose();
			bitmap = null;
		}

		/// <summary>
		/// Uploads an image; its rows run top-down from texture row 0, stretched to the texture size.
		/// </summary>
		private void Upload(Bitmap image, GlesPixelFormat format)
		{
			Size = image.Size;
			Size textureSize = new Size(ConvertToValidTextureDimension(image.Width), ConvertToValidTextureDimension(image.Height));
			TextureSize = textureSize;

			Bitmap source = image;
			// Textures need power-of-two sides and the copy loop needs 32bpp ARGB, so any other
			// image is redrawn. SourceCopy keeps alpha instead of blending it over the empty
			// bitmap, and TileFlipXY keeps bilinear sampling at the edges from reading outside the
			// image.
			if (textureSize != image.Size || image.PixelFormat != PixelFormat.Format32bppArgb)
			{
				source = new Bitmap(textureSize.Width, textureSize.Height, PixelFormat.Format32bppArgb);
				using (Graphics g = Graphics.FromImage(source))
				{
					g.CompositingMode = CompositingMode.SourceCopy;
					g.InterpolationMode = InterpolationMode.HighQualityBilinear;
					g.PixelOffsetMode = PixelOffsetMode.Half;
					using (ImageAttributes attributes = new ImageAttributes())
					{
						attributes.SetWrapMode(WrapMode.TileFlipXY);
						g.DrawImage(image, new Rectangle(0, 0, textureSize.Width, textureSize.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
					}
				}
			}

			int width = textureSize.Width, height = textureSize.Height;
			// Format32bppArgb memory order is B,G,R,A per pixel, and the conversions below rely on
			// it.
			byte[] argb = new byte[width * height * 4];
			BitmapData data = source.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
					Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + y * data.Stride), argb, y * width * 4, width * 4);
			}
			finally
			{
				source.UnlockBits(data);
				if (!ReferenceEquals(source, image))
					source.Dispose();
			}

			byte[] pixels;
			int count = width * height;
			switch (format)
			{
				case GlesPixelFormat.Alpha:
				case GlesPixelFormat.Luminance:
					// one channel: the brightness of the drawing
					pixels = new byte[count];
					for (int i = 0; i < count; i++)
						pixels[i] = (byte)((argb[i * 4] + argb[i * 4 + 1] + argb[i * 4 + 2]) / 3);
					break;
				case GlesPixelFormat.LuminanceAlpha:
					pixels = new byte[count * 2];
					for (int i = 0; i < count; i++)
					{
						pixels[i * 2] = (byte)((argb[i * 4] + argb[i * 4 + 1] + argb[i * 4 + 2]) / 3);
						pixels[i * 2 + 1] = argb[i * 4 + 3];
					}
					break;
				case GlesPixelFormat.RGB:
					pixels = new byte[count * 3];
					for (int i = 0; i < count; i++)
					{
						pixels[i * 3] = argb[i * 4 + 2];
						pixels[i * 3 + 1] = argb[i * 4 + 1];
						pixels[i * 3 + 2] = argb[i * 4];
					}
					break;
				default:
					pixels = new byte[count * 4];
					for (int i = 0; i < count; i++)
					{
						pixels[i * 4] = argb[i * 4 + 2];
						pixels[i * 4 + 1] = argb[i * 4 + 1];
						pixels[i * 4 + 2] = argb[i * 4];
						pixels[i * 4 + 3] = argb[i * 4 + 3];
					}
					// Every other format is sent as RGBA, so the format passed to TexImage2D
					// matches the bytes.
					format = GlesPixelFormat.RGBA;
					break;
			}

			// Only the latest pixels are kept; an Upload made before the previous one reached GL
			// replaces it.
			lock (this)
			{
				pendingFormat = format;
				pendingSize = textureSize;
				pendingPixels = pixels;
			}
		}

		/// <summary>
		/// Uploads the pixels of the last <see cref="Upload"/>: images may be made on any thread,
		/// the GL texture only on the thread that renders.
		/// </summary>
		private void UploadPending()
		{
			byte[] pixels;
			GlesPixelFormat format;
			Size size;
			lock (this)
			{
				pixels = pendingPixels;
				format = pendingFormat;
				size = pendingSize;
				// Taken and cleared under the lock so each set is uploaded only once, while the GL
				// calls run outside the lock.
				pendingPixels = null;
			}
			if (pixels == null)
				return;
			int width = size.Width, height = size.Height;
			// The name is generated once and reused, so a later Upload replaces the content of the
			// same texture.
			if (name == 0)
			{
				uint[] names = new uint[1];
				gl.GenTextures(1, names);
				name = names[0];
			}
			gl.BindTexture(TargetTexture.Texture2D, name);
			// Byte alignment is needed because Alpha, Luminance and RGB rows need not be a
			// multiple of four bytes; RGB with width 2 has 6-byte rows.
			gl.PixelStorei(PixelStoreParam.UnpackAlignment, PixelStoreValue.ByteAlignment);
			gl.TexParameteri(TargetTexture.Texture2D, TextureFilter.Minifying, TextureParam.Linear);
			gl.TexParameteri(TargetTexture.Texture2D, TextureFilter.Magnification, TextureParam.Linear);
			gl.TexImage2D(TargetTexture.Texture2D, 0, format, width, height, 0, format, glValueType.UnsignedByte, pixels);
		}
	}
}
