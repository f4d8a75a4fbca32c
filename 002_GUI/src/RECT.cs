/*
 * Rectangle stored by its four edges, convertible implicitly from System.Drawing.Rectangle.
 */
using System.Drawing;

namespace Renderer
{
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        /// <summary>
        /// Setting Width or Height moves Right or Bottom and keeps Left and Top.
        /// </summary>
        public int Width { get { return this.Right - this.Left; } set { this.Right = this.Left + value; } }
        public int Height { get { return this.Bottom - this.Top; } set { this.Bottom = this.Top + value; } }

        public RECT(Rectangle rect)
        {
            this.Left = rect.Left;
            this.Top = rect.Top;
            this.Right = rect.Right;
            this.Bottom = rect.Bottom;
        }

        /// <summary>
        /// The last two arguments are sizes, not edges: RECT(10, 20, 30, 40) gives Right 40 and
        /// Bottom 60.
        /// </summary>
        public RECT(int left, int top, int width, int height)
        {
            this.Left = left;
            this.Top = top;

            this.Right = left + width;
            this.Bottom = top + height;
        }

        public static implicit operator RECT(Rectangle rect)
        {
            return new RECT(rect);
        }
    }
}
