using System.Drawing;
using Renderer.Core;
using Renderer.OGL1Engine;

namespace Renderer.Visuals
{
    /// <summary>
    /// Visual that draws a string with an <see cref="OGLText"/>.
    /// </summary>
    public class StringVisual : Visual
    {
        private const int one = 1 << 16;
        private readonly OGLText text = new OGLText();

        /// <summary>
        /// Gets/sets the text.
        /// </summary>
        public string Text
        {
            get { return text.Text; }
            set { text.Text = value; }
        }

        /// <summary>
        /// Gets/sets the font; the default is <see cref="OGLFont.Regular"/>.
        /// </summary>
        public OGLFont Font
        {
            get { return text.Font; }
            set { text.Font = value; }
        }

        /// <summary>
        /// Gets/sets the text color; when empty the text color of the control is used.
        /// </summary>
        public Color Color { get; set; }

        public Alignment Alignment
        {
            get { return text.Alignment; }
            set { text.Alignment = value; }
        }

        public Alignment LineAlignment
        {
            get { return text.LineAlignment; }
            set { text.LineAlignment = value; }
        }

        public LineMode LineMode
        {
            get { return text.LineMode; }
            set { text.LineMode = value; }
        }

        public float ScaleFactor
        {
            get { return text.ScaleFactor; }
            set { text.ScaleFactor = value; }
        }

        /// <summary>
        /// Gets/sets the additional space between two characters.
        /// </summary>
        public int CharSpace
        {
            get { return text.CharacterSpace; }
            set { text.CharacterSpace = value; }
        }

        /// <summary>
        /// Gets/sets whether a dark shadow is drawn under the text.
        /// </summary>
        public bool Shadowed { get; set; }

        /// <summary>
        /// Gets the size of the measured text.
        /// </summary>
        public Size TextSize
        {
            get { return text.TextSize; }
        }

        /// <summary>
        /// Gets/sets the size of the visual, the bounds the text is aligned and clipped in.
        /// </summary>
        public override Size Size
        {
            get { return base.Size; }
            set
            {
                base.Size = value;
                // The text is aligned and clipped within the visual's bounds, so ClipSize must
                // change together with Size.
                text.ClipSize = value;
            }
        }

        protected override Color GetPrimitiveColor()
        {
            if (!Color.IsEmpty)
                return Color;
            return ViewArea.Current.Renderer.TextColor;
        }

        protected override void CreateElements()
        {
            text.PreLoad();
            base.CreateElements();
        }

        public override void Render(OGLRenderer renderer)
        {
            // Empty text draws nothing, and the shadow is skipped too.
            if (text.Text.Length == 0)
                return;
            if (Shadowed)
            {
                Color color = PrimitiveColor;
                int alpha = renderer.Alpha;
                // The renderer's alpha is scaled by the visual's alpha. Shifting by 8 divides by
                // 256. Example: 255 * 128 >> 8 = 127.
                if (Alpha < 255)
                    alpha = (alpha * Alpha) >> 8;
                // The colour's own alpha scales it again. Example: with A = 128, 127 * 128 / 255 =
                // 63.
                alpha = color.A * alpha / 255;
                gl.PushMatrix();
                // The shadow is drawn one pixel right and down, and before the text so the text
                // covers it.
                gl.Translatef(1, 1, 0);
                // Color4x takes 16.16 fixed point. Alpha << 8 is about 1.0 (255 -> 65280), so << 7
                // draws the black shadow at about half the text's opacity.
                gl.Color4x(0, 0, 0, alpha << 7);
                text.Render();
                gl.PopMatrix();
                // The text colour is set again after the shadow. Each byte << 8 maps 0..255 to
                // about 0..1.0 in fixed point.
                gl.Color4x(color.R << 8, color.G << 8, color.B << 8, alpha << 8);
            }
            text.Render();
        }

        public override void Dispose()
        {
            text.Dispose();
            base.Dispose();
        }
    }
}
