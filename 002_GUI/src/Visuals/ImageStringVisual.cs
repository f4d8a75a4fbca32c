/*
 * Draws a text string into an OpenGL texture and renders it as a textured rectangle. Setting Text
 * or Font clears the cached text measurement and calls Invalidate, which drops the texture and
 * marks the visual uninitialized. A later PreLoad then calls CreateElements, which paints the text
 * into a new image sized from Size. Render draws nothing until that texture exists.
 */
using System.Drawing;
using Renderer.Core;
using Renderer.Utils;
using Renderer.OGL1Engine;

namespace Renderer.Visuals
{
    public class ImageStringVisual : RectangleVisual
    {
        /// <summary>
        /// Used to access default font
        /// </summary>
        public readonly static Font DefaultFont = new Font(FontFamily.GenericSerif, 9f, FontStyle.Regular);
        /// <summary>
        /// Used to access default bold font
        /// </summary>
        public readonly static Font DefaultBoldFont = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Bold);
        private string text;
        /// <summary>
        /// Get/sets the text displayed in the TextImage visual
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                // Setting the same text returns early, so the text is not measured or repainted
                // again.
                if (text == value)
                    return;
                text = value;
                // Emptying textSize makes TextSize measure the new text on its next read.
                textSize = Size.Empty;
                Invalidate();
            }
        }
        private OGLImage texture;
        private OGLFont textureFont;
        /// <summary>
        /// Get/set font used
        /// </summary>
        public OGLFont Font
        {
            get
            {
                // With no font set, this falls back to OGLFont.Regular.
                if (textureFont == null)
                    textureFont = OGLFont.Regular;
                textSize = Size.Empty;
                return textureFont;
            }
            set
            {
                if (textureFont == value)
                    return;
                textureFont = value;
                textSize = Size.Empty;
                Invalidate();
            }
        }
        /// <summary>
        /// Called to return size of the text but not exceeding 1x1
        /// </summary>
        public override Size Size
        {
            get
            {
                // The getter works only from the measured text, so a size stored through the base
                // setter or Bounds is not used here.
                return RectangleUtil.MinSize(TextSize);
            }
        }
        private Size textSize;
        /// <summary>
        /// Called to return the size of the text
        /// </summary>
        public Size TextSize
        {
            get
            {
                // Measures once and keeps the result until Text or Font changes it.
                if (textSize.IsEmpty)
                    textSize = Font.MeasureString(Text);
                return textSize;
            }
        }
        private void CreateTexture()
        {
            IsInitialized = false;
        }
        protected override void CreateElements()
        {
            OGLImage image = new OGLImage();
            // The image has the same Size that Render uses for its vertices, so the texture fills
            // the rectangle exactly.
            using (var g = image.CreateGraphics(Size.Width, Size.Height, GlesPixelFormat.RGB, Color.Transparent))
            {
                g.Clear(Color.Black);
                using (var brush = new SolidBrush(Color.White))
                    g.DrawString(text, Font.Font, brush, 0, 0);
            }
            image.ReleaseGraphics();
            texture = image;
            // The base call marks the visual initialized, so PreLoad skips rebuilding until the
            // next Invalidate.
            base.CreateElements();
        }
        /// <summary>
        /// Called to render the text texture on the rectangle
        /// </summary>
        public override void Render(OGLRenderer renderer)
        {
            if (texture == null)
                return;
            Size size = Size;
            short width = (short)size.Width, height = (short)size.Height;
            // Lists four corners in triangle-strip order; for 64x16 they are (64,16), (64,0),
            // (0,16), (0,0), which makes two triangles, and 8/2 gives 4 vertices.
            short[] rectangleVertex = new short[] { width, height, width, 0, 0, height, 0, 0 };
            texture.Render();
            gl.VertexPointer(2, glValueType.Short, 0, rectangleVertex);
            gl.DrawArrays(PrimitiveType.TriangleStrip, 0, rectangleVertex.Length / 2);
        }
        public override void Invalidate()
        {
            // Dropping the texture makes Render draw nothing until CreateElements builds a new
            // one.
            texture = null;
            base.Invalidate();
        }
    }
}
