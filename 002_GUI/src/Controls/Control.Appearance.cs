using System.Drawing;

namespace Renderer.Controls
{
    public abstract partial class Control
    {
        private Color backColor = Color.Empty;
        private Font font;

        /// <summary>
        /// Gets or sets the background color of the control.
        /// </summary>
        public Color BackColor
        {
            get { return this.backColor; }
            set
            {
                // Only a real change invalidates, so assigning the current color again causes no
                // redraw.
                if (this.backColor != value)
                {
                    this.backColor = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the control.
        /// </summary>
        public Font Font
        {
            get { return this.font; }
            set
            {
                // Assigning the current font again does nothing.
                if (this.font != value)
                {
                    this.font = value;
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }
    }
}
