/*
 * Control that draws a single ImageVisual; changing Color or Image invalidates only when the value
 * differs, and layout sizes the visual to the scaled control size before the base layout runs.
 */
using Renderer.Visuals;
using Renderer.OGL1Engine;

namespace Renderer.Controls
{
    public class PictureBox : Control
    {
        public PictureBox()
        {
            visual = new ImageVisual();
            Visuals = new Visual[] { visual };
        }

        public System.Drawing.Color Color
        {
            get { return visual.Color; }
            set
            {
                if (visual.Color != value)
                {
                    visual.Color = value;
                    // A colour change needs only a colour refresh, not a new layout.
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        public OGLImage Image
        {
            get { return visual.Image; }
            set
            {
                if (visual.Image != value)
                {
                    visual.Image = value;
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        protected override void OnLayout()
        {
            visual.Size = Scale(this.Size);
            base.OnLayout();
        }

        ImageVisual visual;
    }
}
