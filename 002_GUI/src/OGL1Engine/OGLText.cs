/*
 * Lays text out as textured quads for an OpenGL ES 1.x renderer and draws them from a font
 * texture. Changing a layout property clears the cached index buffer and measured size and raises
 * Invalidated, and the next PreLoad or Render rebuilds the buffers. CalculateData splits the text
 * into lines by line mode (one line, lines split on '\n', or word wrap) and fits them to the clip
 * size, with an optional ellipsis. For each character it fills the same slot in three parallel
 * arrays: four vertices, six indices and eight texture coordinates. Render binds the font texture,
 * sets the color when one is given and draws the triangles, and Render(string) then moves the
 * matrix down by the text height.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

using Microsoft.WindowsCE.Forms;

#endregion

namespace Renderer.OGL1Engine
{
    /// <summary>
    /// Class for drawing text on the screen.
    /// Helper class for OGL1 DrawingEngine.
    /// </summary>
    public class OGLText : IDisposable
    {
        #region Fields ----------------------------------------------------------
        /// <summary>
        /// Selects the bits of LineMode that hold the line type; the WordWrap, SingleLine and
        /// MultiLine getters and GetLines compare only these, while EndEllipsis is tested on its
        /// own as a flag.
        /// </summary>
        private const int LineTypeMask = 3;

        /// <summary>
        /// A zero width or height means no limit in that direction for cutting, wrapping and
        /// alignment.
        /// </summary>
        private Size clipSize;
        /// <summary>
        /// Cached result of MeasureSize; Size.Empty means it has not been measured yet.
        /// </summary>
        private Size textSize;
        private float scaleFactor = 1f;
        private string text = string.Empty;
        private OGLFont font;
        private int characterSpace = 0;
        private LineMode mode = LineMode.SingleLine;
        /// <summary>
        /// Six 16-bit indices per character, for two triangles; null marks the buffers as stale,
        /// and PreLoad checks only this field.
        /// </summary>
        private short[] indexPtr;
        /// <summary>
        /// Eight shorts per character: x,y of the corners in the order left-bottom, left-top,
        /// right-bottom, right-top.
        /// </summary>
        private short[] vertexPtr;
        /// <summary>
        /// Eight floats per character, holding texture coordinates in the same corner order as
        /// vertexPtr.
        /// </summary>
        private float[] fontPtr;
        private Alignment alignment;
        private Alignment lineAlignment;
        /// <summary>
        /// Read at the start of CalculateData so CopyFontEntry can turn pixel positions into 0..1
        /// texture coordinates.
        /// </summary>
        private Size fontTextureSize;

        /// <summary>
        /// Creates a new instance of OGLText
        /// </summary>
        public OGLText(OGLFont font)
        {
            this.Font = font;
        }

        /// <summary>
        /// Without a font the Font getter falls back to OGLFont.Regular.
        /// </summary>
        public OGLText()
        {
        }

        #endregion --------------------------------------------------------- Fields

        #region Dispose ---------------------------------------------------------

        /// <summary>
        /// Disposes this class releasing all ressources.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the index buffer is dropped; if Render is called afterwards, PreLoad rebuilds
            // all three arrays.
            this.indexPtr = null;
        }

        #endregion ------------------------------------------------------ Dispose

        #region Properties ------------------------------------------------------

        /// <summary>
        /// Gets if Linemode.WordWrap is set.
        /// </summary>
        public bool WordWrap
        {
            // Masking lets a mode that also carries EndEllipsis still match its line type.
            get { return (((int)mode & LineTypeMask) == (int)LineMode.WordWrap); }
        }

        /// <summary>
        /// Gets if Linemode.SingleLine is set.
        /// </summary>
        public bool SingleLine
        {
            get { return (((int)mode & LineTypeMask) == (int)LineMode.SingleLine); }
        }

        /// <summary>
        /// Gets if Linemode.MultiLine is set.
        /// </summary>
        public bool MultiLine
        {
            get { return (((int)mode & LineTypeMask) == (int)LineMode.MultiLine); }
        }

        /// <summary>
        /// Gets if Linemode.EndEllipsis is set.
        /// </summary>
        public bool EndEllipsis
        {
            get { return ((mode & LineMode.EndEllipsis) != 0); }
        }

        /// <summary>
        /// Gets/Sets the horizontal alignment of the text e.g. Left, Right or Center, relative to
        /// the bounds of ClipSize.
        /// </summary>
        public Alignment Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                if (this.alignment != value)
                {
                    this.alignment = value;
                }

                InvalidateData();
            }
        }

        /// <summary>
        /// Gets/Set the vertical alignment of text e.g. Top, Bottom or Center.
        /// </summary>
        public Alignment LineAlignment
        {
            get
            {
                return this.lineAlignment;
            }
            set
            {
                if (this.lineAlignment != value)
                {
                    this.lineAlignment = value;
                    InvalidateData();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the line mode.
        /// </summary>
        public LineMode LineMode
        {
            get
            {
                return this.mode;
            }
            set
            {
                // A bare EndEllipsis has no line type of its own, so it is stored as
                // SingleLineEndElipsis and gets single-line layout.
                if (value == LineMode.EndEllipsis)
                {
                    value = LineMode.SingleLineEndElipsis;
                }
                if (this.mode != value)
                {
                    this.mode = value;
                    InvalidateData();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the scale factor, with which the text is multiplied (horizontally and vertically).
        /// </summary>
        public float ScaleFactor
        {
            get
            {
                return this.scaleFactor;
            }
            set
            {
                if (this.scaleFactor != value)
                {
                    this.scaleFactor = value;
                    InvalidateData();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the font used for this instance.
        /// </summary>
        public OGLFont Font
        {
            get
            {
                return this.font ?? OGLFont.Regular;
            }
            set
            {
                if (this.font != value)
                {
                    this.font = value;
                    InvalidateData();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the text displayed
        /// </summary>
        public String Text
        {
            get
            {
                // The text may be set to null; the getter returns an empty string so the layout
                // loops can still run over it.
                return this.text ?? string.Empty;
            }
            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    // erase buffered size value since we've changed the text
                    this.textSize = Size.Empty;
                    InvalidateData();
                }
            }
        }

        /// <summary>
        /// Gets the size of the full text measured.
        /// </summary>
        public Size TextSize
        {
            get
            {
                // Measured lazily. A result of zero width and zero height, for example from empty
                // text, is again Empty, so it is measured again on every read.
                if (this.textSize.IsEmpty)
                {
                    textSize = MeasureSize();
                }

                return this.textSize;
            }
        }

        /// <summary>
        /// Gets/Sets the size of the rectangle given to be filled with text.
        /// This parameter is normally used for faster rendering and for aligning
        /// the text in DrawString.
        /// If no Size is set (ClipSize.IsEmpty) Lines will be unlimited (no X and Y clipping) and possibly extend
        /// over the ClipRectangle. No horizontal alignment will be calculated.
        /// </summary>
        public Size ClipSize
        {
            get
            {
                return this.clipSize;
            }
            set
            {
                if (this.clipSize != value)
                {
                    this.clipSize = value;
                    InvalidateData();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the color of the font.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        ///  Gets/Sets an additional space between two characters (horizonally).
        /// </summary>
        public int CharacterSpace
        {
            get
            {
                return this.characterSpace;
            }
            set
            {
                if (this.characterSpace != value)
                {
                    this.characterSpace = value;
                    InvalidateData();
                }
            }
        }

        #endregion ----------------------------------------------------- Properties

        private void InvalidateData()
        {
            // erase indices buffer vertexPtr must be the same.
            this.indexPtr = null;
            // erase buffered size value
            this.textSize = Size.Empty;
            // Raised after the caches are cleared, so a handler that reads TextSize gets a fresh
            // measurement.
            if (Invalidated != null)
                Invalidated(this, EventArgs.Empty);
        }

        public event EventHandler Invalidated;

        /// <summary>
        /// Rebuilds all three buffers from the current layout. They are sized from the characters
        /// of the laid-out lines: 10 characters give 60 indices, 80 vertex shorts and 80 texture
        /// floats.
        /// </summary>
        private void CalculateData()
        {
            this.fontTextureSize = this.Font.Texture.TextureSize;
            IList<string> lines = GetLines();
            int sumOfChars = SumOfChars(lines);
            this.indexPtr = new short[sumOfChars * 3 * 2];
            this.vertexPtr = new short[sumOfChars * 2 * 4];
            this.fontPtr = new float[sumOfChars * 2 * 4];
            int index = 0;
            short y = 0;
            // Vertical alignment applies only with a clip height; Near and a zero height leave the
            // first line at y = 0.
            if (this.clipSize.Height > 0)
            {
                switch (lineAlignment)
                {
                    case Alignment.Center:
                        // With clip height 100, two lines, CharHeight 20 and scale 1, Center gives
                        // y = (100 - 40) / 2 = 30 and Far gives y = 60.
                        y = (short)((this.clipSize.Height - lines.Count * this.Font.CharHeight * scaleFactor) / 2);
                        break;
                    case Alignment.Far:
                        y = (short)(this.clipSize.Height - lines.Count * this.Font.CharHeight * scaleFactor);
                        break;
                }
            }
            // The scaled line height is truncated to whole units, because vertices are shorts.
            short lineHeight = (short)(this.Font.CharHeight * scaleFactor);

            foreach (string line in lines)
            {
                // Each line starts at x = 0. CalculateLine returns the next free character slot,
                // so all lines write into one shared set of buffers.
                index = CalculateLine(line, line.Length, 0, y, index);
                y += lineHeight;
            }
        }

        private int SumOfChars(IEnumerable<string> lines)
        {
            int sum = 0;
            foreach (string line in lines)
            {
                sum += line.Length;
            }

            return sum;
        }

        private IList<string> GetLines()
        {
            // Any value other than the three line types throws NotSupportedException.
            switch ((LineMode)((int)mode & LineTypeMask))
            {
                case LineMode.SingleLine:
                    return GetSingleLine();
                case LineMode.MultiLine:
                    return GetMultiLine();
                case LineMode.WordWrap:
                    return WordWrapLines();
                default:
                    throw new NotSupportedException(mode.ToString());
            }
        }

        /// <summary>
        /// The whole text is one line, including any '\n', and it is cut to the clip width with an
        /// ellipsis if EndEllipsis is set.
        /// </summary>
        private IList<string> GetSingleLine()
        {
            string line = this.Text;
            MeasureString(ref line, EndEllipsis);
            return new String[] { line };
        }

        private IList<string> GetMultiLine()
        {
            List<string> lines = new List<string>();
            // Zero clip height means no limit on the number of lines.
            int max = this.clipSize.Height;
            if (max == 0)
            {
                max = int.MaxValue;
            }
            int height = 0;
            int lineHeight = (int)(this.Font.CharHeight * this.scaleFactor);
            // Splits only on '\n'; a '\r' before it stays in the line and is measured like any
            // other character.
            string[] texts = this.Text.Split('\n');
            bool elipsis = EndEllipsis;
            foreach (string t in texts)
            {
                // Stops before a line that would pass the clip height; height 50 with line height
                // 20 keeps two lines.
                if (height + lineHeight > max)
                {
                    break;
                }
                string line = t;
                MeasureString(ref line, elipsis);
                lines.Add(line);
                height += lineHeight;
            }

            return lines;
        }

        /// <summary>
        /// Works in unscaled font units, since the clip width is divided by the scale. It returns
        /// the measured width and cuts s in place only once the running width goes beyond max. p
        /// records the last character whose running width is still below bounds, that is max minus
        /// the ellipsis width, so the kept text leaves room for "...". With max 50, an ellipsis 9
        /// wide and characters 10 wide, p stops at 4 (40 &lt; 41); the sixth character brings the
        /// width to 60 &gt; 50, and s becomes four characters plus "...".
        /// </summary>
        private int MeasureString(ref string s, bool elipsis)
        {
            int max = (int)(this.clipSize.Width / this.scaleFactor);
            // A zero clip width, or one that truncates to zero after scaling, means unlimited
            // width.
            if (max == 0f)
            {
                max = int.MaxValue;
            }

            int elipsisWidth = elipsis ? this.Font.MeasureString("...", this.characterSpace, int.MaxValue).Width : 0;
            int bounds = max - elipsisWidth;
            int width = 0;
            int p = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                int cWidth = this.Font.CharacterWidth(c) + this.characterSpace;
                width += cWidth;
                if (width < bounds)
                {
                    p = i + 1;
                }

                if (width > max)
                {
                    width -= cWidth;
                    s = elipsis ? s.Substring(0, p) + "..." : s.Substring(0, p);
                    return width + elipsisWidth;
                }
            }

            return width;
        }

        /// <summary>
        /// Takes the prefix that WordWrapLine returns, trims trailing whitespace and newlines from
        /// the line, and trims leading spaces, tabs and '\r' from the rest. Leading '\n' is not
        /// trimmed, so two newlines in a row produce an empty line. Stops when the text runs out or
        /// the next line would pass the clip height.
        /// </summary>
        private IList<string> WordWrapLines()
        {
            List<string> lines = new List<string>();
            string rest = this.Text;

            int maxHeight = this.clipSize.Height;
            if (maxHeight == 0)
            {
                maxHeight = int.MaxValue;
            }
            int height = 0;
            int lineHeight = (int)(this.Font.CharHeight * this.scaleFactor);
            // The width limit is in unscaled font units, as in MeasureString.
            int maxWidth = (int)(this.clipSize.Width / this.scaleFactor);
            if (maxWidth == 0)
            {
                maxWidth = int.MaxValue;
            }


            while (!String.IsNullOrEmpty(rest))
            {
                if (height + lineHeight > maxHeight)
                {
                    break;
                }

                int p = WordWrapLine(rest, maxWidth);
                lines.Add(rest.Substring(0, p).TrimEnd(' ', '\t', '\r', '\n'));
                rest = rest.Remove(0, p).TrimStart(' ', '\t', '\r');
                height += lineHeight;
            }


            return lines;
        }

        /// <summary>
        /// Returns how many characters go on the next line. A '\n' ends the line and is counted in
        /// it. A break position is recorded just after a space, tab, comma, underscore or
        /// backslash, so that character stays on the current line. With max 30 and characters 10
        /// wide, "ab cd" records a break at 3 after the space (width 30, not over), and 'c' brings
        /// the width to 40, so 3 is returned. A word with no earlier break runs past max until a
        /// break character follows it.
        /// </summary>
        private int WordWrapLine(string text, int max)
        {
            int counter = 0;
            int globalWidth = 0;
            int lastValidBreakPos = 0;

            int maxHeight = this.clipSize.Height;

            if (maxHeight == 0)
            {
                maxHeight = int.MaxValue;
            }

            int lineHeight = (int)(this.Font.CharHeight * this.scaleFactor);
            int currentHeight = 0;

            foreach (char c in text)
            {
                if (currentHeight + lineHeight > maxHeight)
                {
                    break;
                }

                if (c == '\n')
                {
                    return counter + 1;
                }

                globalWidth += this.Font.CharacterWidth(c) + this.characterSpace;
                counter++;

                if (globalWidth > max && lastValidBreakPos > 0)
                {
                    return lastValidBreakPos;
                }
                else if (c == ' ' || c == '\t' || c == ',' || c == '_' || c == '\\')
                {
                    lastValidBreakPos = counter;
                }
            }

            return counter;
        }

        /// <summary>
        /// Writes the quads for at most n characters of one line, starting at slot index, and
        /// returns the next free slot. x advances by the scaled character width plus the unscaled
        /// CharacterSpace.
        /// </summary>
        private int CalculateLine(string text, int n, short x, short y, int index)
        {
            short charHeight = (short)(this.Font.CharHeight * this.scaleFactor);
            short charSpace = (short)CharacterSpace;

            if (text != null)
            {
                int start = index;
                foreach (char c in text)
                {
                    if (--n < 0)
                    {
                        break;
                    }

                    // The scaled width is truncated to a short, so fractional scale factors lose
                    // up to one unit per character.
                    short charWidth = (short)(this.Font.CharacterWidth(c) * this.scaleFactor);

                    // The vertex, index and texture entries all use the same slot, which keeps the
                    // three arrays in step.
                    AddCharacterArrayEntry(index, x, y, (short)(x + charWidth), (short)(y + charHeight));
                    AddIndexEntry(index);
                    CopyFontEntry(index, c);

                    index++;
                    x += (short)(charWidth + charSpace);
                }

                int max = this.clipSize.Width;
                // Horizontal alignment runs only with a clip width. The offset is measured from
                // the final x, which includes the last character's spacing: with width 200 and a
                // line ending at x = 120, Far shifts it by 80 and Center by 40.
                if (this.alignment != Alignment.Near && max > 0)
                {
                    short offset = (alignment == Alignment.Far) ? (short)(max - x) : (short)((max - x) / 2);
                    AddAlignment(start, index, offset);
                }
            }
            return index;
        }

        /// <summary>
        /// Adds the offset to the four x values, at even positions, of each quad in slots start up
        /// to index minus one; y values are left unchanged.
        /// </summary>
        private void AddAlignment(int start, int index, short offset)
        {
            short[] points = this.vertexPtr;
            for (int i = start; i < index; i++)
            {
                int p = i * 8;
                points[p] += offset;
                points[p + 2] += offset;
                points[p + 4] += offset;
                points[p + 6] += offset;
            }
        }

        private int GetMaxChars(string text)
        {
            return GetMaxChars(text, this.clipSize.Width);
        }

        /// <summary>
        /// Counts how many leading characters fit in the width divided by the scale, ignoring
        /// character spacing. Empty or null text gives 0, and a zero limit gives the whole length.
        /// The sum starts at -1, so with max 20 and characters 10 wide the totals are 9, 19 and 29,
        /// and 2 characters fit.
        /// </summary>
        private int GetMaxChars(string text, int width)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            int max = (int)(width / this.scaleFactor);
            if (max == 0f)
            {
                return text.Length;
            }

            int chars = 0;
            int currentWidth = -1;
            foreach (char c in text)
            {
                int charWidth = this.Font.CharacterWidth(c);
                currentWidth += charWidth;

                if (currentWidth > max)
                {
                    break;
                }
                chars++;
            }

            int length = text.Length;
            return chars < length ? chars : length;
        }

        /// <summary>
        /// Two triangles per quad, (0,1,2) and (2,1,3) relative to the first vertex index * 4:
        /// left-bottom, left-top, right-bottom, then right-bottom, left-top, right-top. Render
        /// passes the indices as unsigned shorts, so vertex numbers up to 65535 are addressable.
        /// </summary>
        private void AddIndexEntry(int index)
        {
            short vertexIndex = (short)(index * 4);

            int indexIndex = index * 6;

            this.indexPtr[indexIndex] = vertexIndex;
            this.indexPtr[indexIndex + 1] = (short)(vertexIndex + 1);
            this.indexPtr[indexIndex + 2] = (short)(vertexIndex + 2);
            this.indexPtr[indexIndex + 3] = (short)(vertexIndex + 2);
            this.indexPtr[indexIndex + 4] = (short)(vertexIndex + 1);
            this.indexPtr[indexIndex + 5] = (short)(vertexIndex + 3);
        }

        /// <summary>
        /// The font's TextureArrayPointer holds three shorts per glyph (left, top and width in
        /// texture pixels), and the glyph height is CharHeight. Dividing by the texture size gives
        /// coordinates: with a texture 256 wide, left 64 and width 8 give u from 0.25 to 0.28125.
        /// </summary>
        private void CopyFontEntry(int pos, char c)
        {
            int charIndex = this.Font.GetCharIndex(c);
            pos *= 8;
            charIndex *= 3;

            short[] textureArray = this.Font.TextureArrayPointer;

            int left = textureArray[charIndex];
            int top = textureArray[charIndex + 1];

            // character aspect width
            int width = textureArray[charIndex + 2];

            int height = this.Font.CharHeight;

            float texWidth = this.fontTextureSize.Width;
            float texHeight = this.fontTextureSize.Height - 1;

            float lLeft = left / texWidth;
            float lTop = top / texHeight;
            float lright = (left + width) / texWidth;
            float lBottom = (top + height) / texHeight;

            // fill font array
            float[] texCoords = this.fontPtr;
            // Bottom coordinates pair with the bottom vertices written by AddCharacterArrayEntry,
            // so glyphs are sampled in the same corner order.
            texCoords[pos] = lLeft;
            texCoords[pos + 1] = lBottom;
            texCoords[pos + 2] = lLeft;
            texCoords[pos + 3] = lTop;
            texCoords[pos + 4] = lright;
            texCoords[pos + 5] = lBottom;
            texCoords[pos + 6] = lright;
            texCoords[pos + 7] = lTop;
        }

        private void AddCharacterArrayEntry(int index, short left, short top, short right, short bottom)
        {
            // i*2*4
            int position = index * 8;

            short[] points = this.vertexPtr;
            // Corner order left-bottom, left-top, right-bottom, right-top; AddIndexEntry and
            // CopyFontEntry rely on this order.
            points[position] = left;
            points[position + 1] = bottom;
            points[position + 2] = left;
            points[position + 3] = top;
            points[position + 4] = right;
            points[position + 5] = bottom;
            points[position + 6] = right;
            points[position + 7] = top;
        }

        /// <summary>
        /// Uses the same line split as the layout, so clipping, wrapping and ellipsis are included,
        /// then measures each line without cutting it further. Height is lines times the unscaled
        /// CharHeight, and both sides are scaled and rounded to the nearest unit: a longest line of
        /// 45, three lines of height 12 and scale 1.5 give 68 by 54.
        /// </summary>
        private Size MeasureSize()
        {

            IList<string> lines = GetLines();
            int totalHeight = lines.Count * this.Font.CharHeight;

            int longestLine = 0;
            foreach (string line in lines)
            {
                string measured = line;
                int lineLength = MeasureString(ref measured, false);
                if (longestLine < lineLength)
                {
                    longestLine = lineLength;
                }
            }

            return new Size((int)(longestLine * this.scaleFactor + 0.5f), (int)(totalHeight * this.scaleFactor + 0.5f));
        }

        /// <summary>
        /// Builds the buffers only when indexPtr is null, that is after construction, invalidation
        /// or Dispose; calling it early moves the layout cost ahead of the first Render.
        /// </summary>
        public void PreLoad()
        {
            if (this.indexPtr == null)
            {
                CalculateData();
            }
        }

        public void Render()
        {
            PreLoad();

            // An empty Color leaves the current GL color in place. Components are shifted to 16.16
            // fixed point, so 255 becomes 65280, just under 1.0 (65536).
            if (!this.Color.IsEmpty)
            {
                gl.Color4x(this.Color.R << 8, Color.G << 8, Color.B << 8, Color.A << 8);
            }


            // Texture coordinates are 2D floats, vertices 2D shorts and indices unsigned shorts,
            // all read in the same per-character slot order.
            gl.BindTexture(TargetTexture.Texture2D, Font.Texture.Name);
            gl.TexCoordPointer(2, glValueType.Float, 0, this.fontPtr);
            gl.VertexPointer(2, glValueType.Short, 0, this.vertexPtr);
            gl.DrawElements(
                PrimitiveType.Triangles,
                indexPtr.Length,
                glValueType.UnsignedShort,
                indexPtr);
        }

        public void Render(string text)
        {
            // Text invalidates only when it changes, so drawing the same string again reuses the
            // existing buffers.
            Text = text;
            Render();
            // Moves down by the scaled measured height, so consecutive Render(string) calls stack
            // their text blocks vertically.
            gl.Translatef(0, TextSize.Height, 0);
        }
    }
}
