/*
 * Draws a solid rectangle of the chosen Color behind the decorator's content, or nothing when
 * Color is Color.Empty. The Color setter only raises a Color invalidation. OnLayout acts on that
 * flag, creating the rectangle on first use and keeping it sized to the control.
 */
using Renderer.Controls.Base;
using Renderer.Visuals;
using System.Drawing;

namespace Renderer.Controls
{
    public class BackgroundDecorator : Decorator
    {
        private RectangleVisual background;
        private Color color = Color.Empty;

        public override void Dispose()
        {
            if (background != null)
                this.background.Dispose();
            this.Visuals = null;
            base.Dispose();
        }

        public Color Color
        {
            get { return this.color; }
            // Invalidates only on a real change, so assigning the same color triggers no layout
            // work.
            set { if (this.color != value) { this.color = value; this.Invalidate(InvalidationFlag.Color); } }
        }

        protected override void OnLayout()
        {
            if (CheckFlag(InvalidationFlag.Color))
            {
                // Color.Empty removes the rectangle from Visuals but keeps the instance, so a
                // later color reuses it.
                if (color != Color.Empty)
                {
                    if (background == null)
                        background = new RectangleVisual();
                    background.Color = Color;
                    this.Visuals = new Visual[] { background };
                }
                else
                {
                    this.Visuals = null;
                }
            }
            // The size is refreshed on every layout pass, even while the rectangle is hidden.
            if (background != null)
                background.Size = this.Size;
            base.OnLayout();
        }
    }
}
