/*
 * Wraps at most one child control and reports it as the only sub-control. Assigning Control stores
 * the child, mirrors it into a one-element array returned by SubControls, and invalidates layout
 * and appearance. On a later layout pass with the Size flag set, LayoutEngine stretches the child
 * to the decorator's full size.
 */
using System.Collections.Generic;

using Renderer.Controls.Interfaces;
using Renderer.Core;

namespace Renderer.Controls.Base
{
    public class Decorator : Control, IDecorator
    {
        Control[] controls;
        Control control;

        public Control Control
        {
            get
            {
                return control;
            }
            set
            {
                if (control != value)
                {
                    OnControlChange(value);
                }
            }
        }

        protected virtual void OnControlChange(Control value)
        {
            control = value;

            if (value != null)
            {
                // The one-element array is created once and reused for later children; clearing
                // the child drops it, so SubControls returns null when there is none.
                if (controls == null)
                {
                    controls = new Control[1];
                }

                controls[0] = value;
            }
            else
            {
                controls = null;
            }

            Invalidate(InvalidationFlag.LayoutAppearance);
        }

        protected override void OnLayout()
        {
            base.OnLayout();

            if (CheckFlag(InvalidationFlag.Size))
            {
                Control c = Control;

                if (c != null)
                {
                    LayoutEngine.Layout(c, Size);
                }
            }
        }

        protected internal override IList<Control> SubControls
        {
            get
            {
                return controls;
            }
        }
    }
}
