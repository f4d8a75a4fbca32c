/*
 * A container control that owns a child collection and can draw a solid background rectangle.
 * OnLayout rebuilds the background only when the color or size flag is set, then raises Layout
 * before the base layout runs. Dispose releases the children and the background before clearing
 * the collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Renderer.Core;
using Renderer.Visuals;
using Renderer.Controls.Classes;
using Renderer.Utils;

namespace Renderer.Controls
{
    public class Panel : Control, ICompositeControl
    {
        public Panel()
        {
            Controls = new ControlCollection(this);
        }

        public override void Dispose()
        {
            foreach (Control c in Controls)
                c.Dispose();
            if (background != null)
                background.Dispose();
            Visuals = null;
            Controls.Clear();
            base.Dispose();
        }


        public IList<Control> Controls { get; private set; }

        private RectangleVisual background;
        
        /// <summary>
        /// Color.Empty means no background: OnLayout then sets Visuals to null.
        /// </summary>
        private Color color = Color.Empty;
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                if (this.color != value)
                {
                    this.color = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        protected internal override IList<Control> SubControls
        {
            get { return Controls; }
        }

        protected override void OnLayout()
        {
            // Only a color or size change needs the background recreated, recolored or resized;
            // other layout passes keep the current Visuals.
            if (CheckFlag(InvalidationFlag.Color | InvalidationFlag.Size))
            {
                if (this.color != Color.Empty)
                {
                    if (this.background == null)
                        this.background = new RectangleVisual();
                    background.Color = color;
                    // The control size goes through Scale before the visual gets it.
                    background.Size = Scale(this.Size);
                    this.Visuals = new Visual[] { background };
                }
                else
                    this.Visuals = null;
            }
            // Raised on every layout pass, after the background update and before base.OnLayout.
            if (this.Layout != null)
                Layout(this, EventArgs.Empty);
            base.OnLayout();
        }

        public event EventHandler Layout;
    }
}
