using System.Drawing;
using Renderer.Core;
using Renderer.OGL1Engine;

namespace Renderer.Visuals
{
    public class RectangleVisual : Visual
    {
        /// <summary>
        /// Gets/set rectangle color
        /// </summary>
        public virtual Color Color { get; set; }
        /// <summary>
        /// Return private color
        /// </summary>
        /// <returns></returns>
        protected override Color GetPrimitiveColor()
        {
            return Color;
        }
        /// <summary>
        /// Called o render rectangle, this will disable texture usage while rendering
        /// the rectangle, if you want to create your own rectangle return another
        /// visual
        /// </summary>
        public override void Render(OGLRenderer renderer)
        {
            //rendering rectangle
            Size size = Size;
            short width = (short)size.Width, height = (short)size.Height;
            // The four corners in triangle strip order form two triangles over 0..width by
            // 0..height, so 100x40 gives (100,40),(100,0),(0,40),(0,0). Sizes above 32767 wrap
            // when cast to short.
            short[] rectangleVertex = new short[] { width, height, width, 0, 0, height, 0, 0 };
            // Texturing is turned off so the rectangle draws as a flat color, and turned back on
            // afterwards for the visuals that follow.
            gl.DisableClientState(ClientStateArray.TextureCoord);
            gl.Disable(Capability.Texture2D);
            gl.VertexPointer(2, glValueType.Short, 0, rectangleVertex);
            // Two components per vertex, so 8 values give 4 vertices.
            gl.DrawArrays(PrimitiveType.TriangleStrip, 0, rectangleVertex.Length / 2);
            gl.EnableClientState(ClientStateArray.TextureCoord);
            gl.Enable(Capability.Texture2D);
        }
    }
}
