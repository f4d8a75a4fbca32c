using System.Drawing;
using Renderer.Core;
using Renderer.OGL1Engine;

namespace Renderer.Visuals
{
    public class ImageVisual : Visual
    {
        /// <summary>
        /// Intiializes a new instance of ImageVisual
        /// </summary>
        public ImageVisual()
        {
        }
        public Size TextureSize
        {
            // Size.Empty while no image is set.
            get { return texture == null ? Size.Empty : texture.Size; }
        }
        private OGLImage texture;
        /// <summary>
        /// Gets/sets color of image.
        /// by setting the color you dont animate the image, but you change it completely
        /// this also make animation more performant.
        /// if you choose to use color, you need to specify null texture
        /// other wise texture will override color. by default UseColor is set
        /// to false.
        /// 
        /// if you dont use image nor use color, then image color of the text gui style is used.
        /// i.e; your text instead of resizing will check for color availability in this order
        /// Image, Color, UseTextColor.
        /// the default value of color is Empty.
        /// </summary>
        public Color Color { get; set; }

        public OGLImage Image
        {
            get { return texture; }
            set
            {
                if (texture == value)
                    return;
                texture = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Gets/sets a value that indicate whether the image is using text color when
        /// no image or color is applied.
        /// </summary>
        public bool UseTextColor { get; set; }
        /// <summary>
        /// Called to return current text color when color is empty and texture is null.
        /// </summary>
        /// <returns></returns>
        protected override Color GetPrimitiveColor()
        {
            // The colour is chosen in this order: Color, then the text colour only when
            // UseTextColor is set. Otherwise Empty is returned, and Render then draws nothing.
            if (!Color.IsEmpty)
                return Color;
            if (!UseTextColor)
                return Color.Empty;
            return ViewArea.Current.Renderer.TextColor;
        }
        /// <summary>
        /// Called to create a rectangle only if no texture is applied.
        /// 
        /// there is no reason for calling this function from override,
        /// unless you want to break some thing here.
        /// </summary>
        protected override void CreateElements()
        {
            Size size = Size;
            short width = (short)size.Width, height = (short)size.Height;
            // Render always draws from this array. It keeps the Size that was current when this
            // method ran. The shorts make a strip of two triangles: 4 vertices, Length / 2.
            rectangleVertex = new short[] { width, height, width, 0, 0, height, 0, 0 };
            base.CreateElements();
        }
        private short[] rectangleVertex;
        /// <summary>
        /// Called to render image/square
        /// </summary>
        public override void Render(OGLRenderer renderer)
        {
            // A texture wins over any colour. The colour rectangle is drawn only when there is no
            // image.
            if (texture != null)
            {
                texture.Render();
                gl.VertexPointer(2, glValueType.Short, 0, rectangleVertex);
                gl.DrawArrays(PrimitiveType.TriangleStrip, 0, rectangleVertex.Length / 2);
            }   
            else if (!PrimitiveColor.IsEmpty)
            {
                // Texturing is switched off so the plain colour fills the rectangle. Afterwards it
                // is switched back on unconditionally, because the code takes it to have been on
                // before.
                gl.DisableClientState(ClientStateArray.TextureCoord);
                gl.Disable(Capability.Texture2D);
                gl.VertexPointer(2, glValueType.Short, 0, rectangleVertex);
                gl.DrawArrays(PrimitiveType.TriangleStrip, 0, rectangleVertex.Length / 2);
                gl.EnableClientState(ClientStateArray.TextureCoord);
                gl.Enable(Capability.Texture2D);
            }
        }
    }
}
