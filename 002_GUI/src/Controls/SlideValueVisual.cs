/*
 * A background visual that draws nothing when its vertex array shows the shape is too small for
 * its texture.
 */
using System;

using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Core;

using gl = Renderer.OGL1Engine.gl;
using Renderer.Visuals;

namespace Renderer.Controls
{
    public class SlideValueVisual : BackgroundVisual
    {
        public SlideValueVisual()
        {

        }

        /// <summary>
        /// Besides any negative coordinate, this checks the entries that, in the plastic layout,
        /// hold width minus the corner width and height minus the corner height. Example: a 40-wide
        /// texture gives corners 20 wide, so a visual 20 wide has 0 there and is skipped.
        /// </summary>
        protected Boolean ToSmallVertexForTexture(short[] vertex)
        {
            for (int i = 0; i < vertex.Length; i++)
                if (vertex[i] < 0) return true;
            if (vertex[8] == 0) return true;
            if (vertex[12] == 0) return true;

            if (vertex[17] == 0) return true;
            if (vertex[19] == 0) return true;

            if (vertex[24] == 0) return true;
            if (vertex[25] == 0) return true;
            if (vertex[27] == 0) return true;
            if (vertex[28] == 0) return true;
            return false;

        }
        public override void Render(OGLRenderer renderer)
        {
            if (this.ToSmallVertexForTexture(vertexArray)) return;
            base.Render(renderer);
        }
    }

}
