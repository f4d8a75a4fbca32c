/*
 * Builds a texture glyph atlas from a GDI font so text can be drawn with OpenGL. The constructor
 * measures every character of a char map with native GDI calls and reads the font metrics. It then
 * sizes a roughly square texture, draws each glyph white on black into it, and records each
 * glyph's x, y and width in a flat short array indexed by the glyph's slot. FromFont caches one
 * instance per Font, and MeasureString and CharacterWidth use the same width table for layout.
 */
#region Using directives

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Text;
	using System.Drawing.Imaging;
	using System.Runtime.InteropServices;

#endregion

namespace Renderer.OGL1Engine
{

	public class OGLFont : IDisposable
	{
		/// <summary>
		/// Gets the current font
		/// </summary>
		public Font Font { get; private set; }

		/// <summary>
		/// Gets the char height in pixels
		/// </summary>
		public int CharHeight { get; private set; }

		/// <summary>
		/// Gets the max char width in pixels
		/// </summary>
		public int MaxCharWidth { get; private set; }
		
		/// <summary>
		/// Gets the trailing space pixel count between chars.
		/// </summary>
		internal int TrailingSpace { get; private set; }
		
		/// <summary>
		/// Gets the leading space pixel count between chars.
		/// </summary>
		internal int LeadingSpace { get; private set; }

		/// <summary>
		/// Codes 0 to 255 are measured in one native call; every other character is measured on its
		/// own.
		/// </summary>
		private const int StartCharIndex = 0;
		private const int EndCharIndex = 255;
		private static OGLFont defaultFont;
		private static OGLFont defaultBoldFont;
		private int elipsisWidth;
		/// <summary>
		/// Filled by the static constructor with codes 32 to 254 and a few extra symbols.
		/// </summary>
		public static string DefaultCharacters;
		public static string NumericCharacters = "1234567890-.,*%#=+\\/;:";
		/// <summary>
		/// Its device context is borrowed by each constructor for native measuring, then released.
		/// </summary>
		private static readonly Bitmap fontBitmap = new Bitmap(1, 1, PixelFormat.Format32bppRgb);
		private static readonly Graphics fontGraphics = Graphics.FromImage(fontBitmap);

		private OGLImage texture;
		/// <summary>
		/// The enumeration order of these keys defines the glyph order. Height calculation,
		/// rendering and slot numbering all walk the keys the same way.
		/// </summary>
		private Dictionary<char, int> charWidths = new Dictionary<char, int>();
		private Dictionary<char, int> charIndex = new Dictionary<char, int>();
		/// <summary>
		/// Three shorts per glyph: the x, y and width of its cell in the texture.
		/// </summary>
		private short[] textureArrayPointer;
		public static float DefaultFontHeight = 9f;

		/// <summary>
		/// Cache that FromFont uses to share one OGLFont per Font.
		/// </summary>
		private static Dictionary<Font, OGLFont> glFonts = new Dictionary<Font, OGLFont>();

		[DllImport("coredll")]
		private static extern bool GetCharWidth32(IntPtr hdc, int iFirstChar,
			int iLastChar, [Out] int[] lpBuffer);

		[DllImport("coredll")]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

		[DllImport("coredll")]
		private static extern bool GetTextMetrics(IntPtr hdc, ref tagTextMetric lptm);

		static OGLFont()
		{
			StringBuilder defaultChars = new StringBuilder();
			for (int i = 32; i < EndCharIndex; i++)
				defaultChars.Append((char)i);
			defaultChars.Append("€√±≠≤≥÷∞µ←");
			DefaultCharacters = defaultChars.ToString();
		}

		public OGLFont(Font font)
			: this(font, DefaultCharacters)
		{
		}

		public OGLFont(Font font, string charMap)
		{
			// Prepending a space gives the space glyph the first slot, 0, which is also the slot
			// GetCharIndex returns for unknown characters.
			charMap = " " + charMap;
			Font = font;

			IntPtr hFont = font.ToHfont();
			IntPtr hdc = fontGraphics.GetHdc();
			IntPtr oldFont = IntPtr.Zero;

			tagTextMetric metric = new tagTextMetric();
			int[] charWidthsBuffer = new int[EndCharIndex + 1];
			int[] buffer = new int[4];
			try
			{
				// SelectObject returns the previous font, which the finally block restores before
				// the device context is released.
				oldFont = SelectObject(hdc, hFont);

				if (!GetCharWidth32(hdc, StartCharIndex, EndCharIndex, charWidthsBuffer))
					throw new SystemException("Failure while measuring character widths.");

				foreach (char c in charMap)
				{
					// Repeated characters in the char map are measured only once.
					if (!charWidths.ContainsKey(c))
					{
						// For example, '€' lies outside 0 to 255, so it is measured alone into
						// buffer[0].
						if (c >= StartCharIndex && c <= EndCharIndex)
							charWidths.Add(c, charWidthsBuffer[c]);
						else
						{
							if (!GetCharWidth32(hdc, c, c, buffer))
								throw new SystemException("Failure while measuring character widths.");
							charWidths.Add(c, buffer[0]);
						}
					}
				}

				GetTextMetrics(hdc, ref metric);
			}
			finally
			{
				SelectObject(hdc, oldFont);
				fontGraphics.ReleaseHdc(hdc);
			}

			// Internal and external leading both become padding that separates glyph cells in the
			// atlas.
			CharHeight = metric.tmHeight;
			MaxCharWidth = metric.tmMaxCharWidth;
			TrailingSpace = metric.tmExternalLeading;
			LeadingSpace = metric.tmInternalLeading;

			// The array is sized here because charWidths is now complete, and it needs one entry
			// per measured character.
			CreateTextureArrayPointer();
			texture = new OGLImage();
			RenderBitmapAndFillCharArray(texture);
		}

		public void Dispose()
		{
			if (texture != null)
			{
				texture.Dispose();
			}
			texture = null;
			textureArrayPointer = null;
			charWidths = null;
		}

		/// <summary>Gets "..." width in pixels</summary>
		public int ElipsisWidth
		{
			get
			{
				// Measured on first use; zero means not yet measured.
				if (elipsisWidth == 0)
					elipsisWidth = MeasureString("...").Width;

				return elipsisWidth;
			}
		}

		/// <summary>
		/// Gets the default font.
		/// </summary>
		public static OGLFont Regular
		{
			get
			{
				// Created on first use through the FromFont cache.
				if (defaultFont == null)
					defaultFont = OGLFont.FromFont(new Font(FontFamily.GenericSerif, DefaultFontHeight, FontStyle.Regular));
				return defaultFont;
			}
		}

		/// <summary>
		/// Gets the default bold font.
		/// </summary>
		public static OGLFont Bold
		{
			get
			{
				if (defaultBoldFont == null)
					defaultBoldFont = OGLFont.FromFont(new Font(FontFamily.GenericSerif, DefaultFontHeight, FontStyle.Bold));
				return defaultBoldFont;
			}
		}

		/// <summary>
		/// Gets the with and height of the current font texture.
		/// </summary>
		public Size TextureSize { get; private set; }		

		public OGLImage Texture
		{
			get { return texture; }
		}

		public short[] TextureArrayPointer
		{
			get { return textureArrayPointer; }
		}

		/// <summary>
		/// Measures the specified text.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="charSpace">Space between chars.</param>
		/// <param name="maxChars">Max number of chars.</param>
		/// <returns>Measured size.</returns>
		public Size MeasureString(string text, int charSpace, int maxChars)
		{
			if (text == null)
				text = String.Empty;

			int length = 0;
			foreach (char c in text)
			{
				// maxChars counts down, and the rest of the text is ignored once it goes negative,
				// so maxChars 3 on "hello" measures "hel".
				if (--maxChars < 0)
					break;
				// Every counted character adds charSpace, including the last, and unknown
				// characters add zero width: widths 5 and 6 with charSpace 1 give 13.
				length += CharacterWidth(c) + charSpace;
			}

			// The height is always one line of CharHeight.
			return new Size(length, CharHeight);
		}

		/// <summary>Returns character width in pixels</summary>
		public int CharacterWidth(char c)
		{
			int width;
			if (!charWidths.TryGetValue(c, out width))
				return 0;
			return width;
		}

		/// <summary>
		/// Measures the specified text.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <returns>Measured size.</returns>
		public Size MeasureString(string text)
		{
			return MeasureString(text, 0, int.MaxValue);
		}

		/// <summary>
		/// Returns the accumulated width of all the glyphs. 
		/// </summary>
		/// <returns>Accumulated width.</returns>
		private int GetTotalWidth()
		{
			int trailingLeading = TrailingSpace + LeadingSpace;
			int glyphWidth = 0;
			foreach (int width in charWidths.Values)
			{
				// Each glyph counts its own width plus the leading and trailing padding.
				glyphWidth += width + trailingLeading;
			}

			return glyphWidth;
		}

		/// <summary>
		/// Calculates the ideal glyph bitmap widths using total glyph widths.
		/// </summary>
		/// <returns>Ideal bitmap width.</returns>
		private int CalculateIdealBitmapWidth()
		{
			int totalWidth = GetTotalWidth();
			// The square root of the total glyph area gives the side of a square atlas. For a
			// total width of 2000 and CharHeight 16, sqrt(32000) is about 178.9, rounded up to
			// 179, then converted to a valid texture dimension.
			int idealWidth = (int)Math.Ceiling(Math.Sqrt(totalWidth * CharHeight));
			return OGLImage.ConvertToValidTextureDimension(idealWidth);
		}

		/// <summary>
		/// Calculates the ideal bitmap height given the bitmap width.
		/// </summary>
		/// <param name="width">Bitmap width.</param>
		/// <returns>Ideal bitmap height.</returns>
		private int CalculateIdealBitmapHeight(int width)
		{
			int fontHeight = CharHeight;
			int currX = 0;
			int currY = 0;
			int trailLead = (LeadingSpace + TrailingSpace);

			// Simulates row wrapping over the same key order to find how many rows of CharHeight
			// the chosen width needs, after the padding is taken off the usable width.
			width -= trailLead;
			foreach (char c in charWidths.Keys)
			{
				int glyphWidth = CharacterWidth(c);
				if (currX + glyphWidth >= width)
				{
					currX = 0;
					currY += fontHeight;
				}
				currX += glyphWidth + trailLead;
			}

			// currY is the top of the last row, so one more CharHeight covers its bottom.
			return OGLImage.ConvertToValidTextureDimension(currY + fontHeight);
		}

		/// <summary>
		/// Renders the glyph bitmap.
		/// </summary>
		private void RenderBitmapAndFillCharArray(OGLImage texture)
		{
			int width = CalculateIdealBitmapWidth();
			int height = CalculateIdealBitmapHeight(width);
			int fontHeight = CharHeight;

			TextureSize = new Size(width, height);

			int trailLead = (TrailingSpace + LeadingSpace);
			// Glyphs are drawn white on a black background into an alpha-format texture.
			using (Graphics g = texture.CreateGraphics(width, height, GlesPixelFormat.Alpha, Color.Black))
			{				
				g.Clear(Color.Black);
				using (Brush brush = new SolidBrush(Color.White))
				{
					int currX = 0;
					int currY = 0;

					int currCharIndex = 0;
					foreach (char c in charWidths.Keys)
					{
						// Slots follow charWidths order. Zero-width glyphs still get a slot and an
						// array entry, but nothing is drawn for them.
						charIndex.Add(c, currCharIndex);
						int glyphWidth = CharacterWidth(c);
						if (glyphWidth > 0)
						{
							if (currX + glyphWidth >= width)
							{
								currX = 0;
								currY += fontHeight;
							}
							g.DrawString(c.ToString(), Font, brush, currX, currY);
						}
						AddCharacterArray(currCharIndex++, currX, currY, glyphWidth);
						currX += glyphWidth + trailLead;
					}
				}
			}
			// Runs after the using block has disposed the Graphics, handing the drawn bitmap back
			// to the texture.
			texture.ReleaseGraphics();
		}

		/// <summary>
		/// Creates the char text pointer.
		/// </summary>
		private void CreateTextureArrayPointer()
		{
			textureArrayPointer = new short[charWidths.Count * 3];
		}

		private void AddCharacterArray(int charIndex, int x, int y, int width)
		{
			// Slot 5 writes indices 15, 16 and 17, and the values are truncated to short.
			charIndex *= 3;
			short[] array = textureArrayPointer;
			array[charIndex] = (short)x;
			array[charIndex + 1] = (short)y;
			array[charIndex + 2] = (short)width;
		}

		public static OGLFont FromFont(Font font)
		{
			OGLFont glFont;
			// The cache lookup relies on the Font's own equality and hash code.
			if (glFonts.TryGetValue(font, out glFont))
				return glFont;
			glFont = new OGLFont(font);
			glFonts.Add(font, glFont);
			return glFont;
		}

		internal int GetCharIndex(char c)
		{
			int result;
			// Unknown characters fall back to slot 0, the prepended space.
			if (!charIndex.TryGetValue(c, out result))
				return 0;
			return result;
		}

#region Nested types

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/bb210426.aspx
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct tagTextMetric
		{
			/// <summary>
			/// Fields mirror the native text metric structure in order; sequential layout with
			/// Unicode chars keeps the offsets that GetTextMetrics fills.
			/// </summary>
			public int tmHeight;
			public int tmAscent;
			public int tmDescent;
			public int tmInternalLeading;
			public int tmExternalLeading;
			public int tmAveCharWidth;
			public int tmMaxCharWidth;
			public int tmWeight;
			public int tmOverhang;
			public int tmDigitizedAspectX;
			public int tmDigitizedAspectY;
			public char tmFirstChar;
			public char tmLastChar;
			public char tmDefaultChar;
			public char tmBreakChar;
			public byte tmItalic;
			public byte tmUnderlined;
			public byte tmStruckOut;
			public byte tmPitchAndFamily;
			public byte tmCharSet;
		}

#endregion
	}
}
