/*
 * A list row of fixed height 8 that draws a 1-unit line in ActiveBorder color, centred vertically
 * and indented 16 units from each side.
 */
using Renderer.Controls.Classes;
using Renderer.Controls.Base;
using Renderer.Visuals;
using System.Drawing;

namespace Renderer.Controls
{
    public class ItemSeparator : ItemBase
    {
        Renderer.Visuals.RectangleVisual borderLine;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ItemSeparator()
        {
            borderLine = new RectangleVisual() { Color = System.Drawing.SystemColors.ActiveBorder };
            this.Visuals = new Visual[] { borderLine };
            this.Height = 8;
        }



        protected override void OnSizeChanged()
        {
            // Any other height is forced back to 8, and base handling is skipped for the rejected
            // value.
            if (this.Height != 8)
            {
                this.Height = 8;
                return;
            }
            base.OnSizeChanged();
        }

        protected override void OnLayout()
        {
            if ((this.InvalidationMask & InvalidationFlag.Size) != 0)
            {
                // At width 200 the line sits at (16, 3) with size 168x1 before scaling.
                borderLine.Bounds = ScaledRect(16, this.Height / 2 - 1, this.Width - 32, 1);
            }
            base.OnLayout();
        }
    }
}
