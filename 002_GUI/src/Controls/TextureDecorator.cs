/*
 * A decorator that draws a single textured background visual behind its one child. Texture, Color
 * and Gradianted invalidate only on real changes, and the background colors are rebuilt during
 * layout.
 */
using Renderer.Controls.Base;
using Renderer.Visuals;
using Renderer.OGL1Engine;
using Renderer.Utils;
using System.Drawing;
using Renderer.Core;

namespace Renderer.Controls
{
    public class TextureDecorator : Decorator
    {
        private BackgroundVisual background;
        private Color color;
        private bool gradianted;

        public TextureDecorator(OGLImage texture)
        {
            background = new BackgroundVisual();
            background.Texture = texture;
            Visuals = new Visual[] { background };
        }

        public OGLImage Texture
        {
            get
            {
                return background.Texture;
            }

            set
            {
                if (background.Texture != value)
                {
                    background.Texture = value;
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }

        public Color Color
        {
            get
            {
                return color;
            }

            set
            {
                if (color != value)
                {
                    color = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        public bool Gradianted
        {
            get
            {
                return gradianted;
            }

            set
            {
                if (gradianted != value)
                {
                    gradianted = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        protected override void OnLayout()
        {
            // The background follows the control's size on every layout pass, not only when the
            // Size flag is set.
            background.Size = size;

            if (CheckFlag(InvalidationFlag.Color))
            {
                // Colors are rebuilt only after Color or Gradianted changed: a gradient from the
                // color when Gradianted is true, otherwise one flat color.
                background.Colors = gradianted ? ColorUtil.CreateGradientColor(color) : ColorUtil.SingleColor(color);
            }

            // Base layout runs last and lays out the child when the Size flag is set.
            base.OnLayout();
        }
    }

}
