/*
 * Shows a tooltip with a textured background and a small arrow next to an anchor control, and
 * fades it in when shown. Show picks Above or Below from the anchor's screen bounds and sets
 * Location. ShowTransition then starts an animation whose progress values are written to Alpha.
 * Turning Visible on attaches the tooltip to Screen and listens for mouse focus changes; turning
 * it off aborts the fade, detaches and stops listening. OnLayout places the arrow and background
 * to match Position whenever size, appearance or layout is invalidated.
 */
using System;
using System.Drawing;
using Renderer.Visuals;
using Renderer.Images;
using Renderer.Utils;
using Renderer.OGL1Engine;
using Renderer.Controls.Base;
using Renderer.Animations;

namespace Renderer.Controls.Base
{
    public class ToolTipBase : EventControl
    {
        BackgroundVisual background;
        ImageVisual toolTipArrow;

        public ToolTipBase()
        {
            background = new BackgroundVisual { Texture = SysImages.ToolTip, Colors = ColorUtil.SingleColor(Color.White) };
            toolTipArrow = new ImageVisual() { Image = SysImages.ToolTipArrowDown, Color = Color.White };

            Visuals = new Visual[] {
            background,
            toolTipArrow};

            TextColor = Color.White;
            Visible = false;
        }

        public ToolTipPosition Position
        {
            get;
            private set;
        }


        protected override void OnLayout()
        {
            // Arrow and background bounds are only recomputed when one of these invalidation flags
            // is set, so Show invalidates Appearance after Position changes to force this.
            if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Appearance | InvalidationFlag.Layout))
            {
                switch (Position)
                {
                    
                    case ToolTipPosition.Above:
                        toolTipArrow.Image = SysImages.ToolTipArrowDown;
                        // Above: the arrow sits on the bottom 16 rows and the background stops 13
                        // rows above the bottom, so the two overlap by 3 rows; with Height 60 the
                        // arrow starts at y 44 and the background is 47 high.
                        toolTipArrow.Bounds = ScaledRect(64, Height - 16, 16, 16);
                        toolTipArrow.Visible = true;
                        background.Bounds = ScaledRect(0, 0, Width, Height - 16 + 3);
                        break;
                    case ToolTipPosition.Below:
                        toolTipArrow.Image = SysImages.ToolTipArrowUp;
                        // Below mirrors this: the arrow starts at y 1 and the background starts at
                        // y 14, overlapping the arrow's last 3 rows.
                        toolTipArrow.Bounds = ScaledRect(64, 1, 16, 16);
                        toolTipArrow.Visible = true;
                        background.Bounds = ScaledRect(0, 14, Width, Height - 16 + 3);

                        break;
                    // With neither Above nor Below set, the arrow is hidden and the background
                    // keeps its last bounds.
                    default:
                        toolTipArrow.Visible = false;
                        break;
                }
            }
            base.OnLayout();
        }
        protected override void OnVisibleChanged()
        {
            if (Visible)
            {
                Screen.Attach(this);
                Screen.MouseFocusChanged += new EventHandler(OnScreenFocusChanged);
            }
            else
            {
                if (animation != null)
                    animation.Abort();
                Screen.Detach(this);
                // Removing a new delegate for the same instance method on this object unsubscribes
                // the one added when the tooltip became visible.
                Screen.MouseFocusChanged -= new EventHandler(OnScreenFocusChanged);

            }
            base.OnVisibleChanged();
        }

        private void ShowTransition()
        {
            // Alpha is zeroed before Visible is set, so the tooltip does not appear at full
            // opacity before the first animation step.
            Alpha = 0;
            
            Visible = true;
            // A fade still running from an earlier show is stopped so that two animations don't
            // both write Alpha.
            if (animation != null)
                animation.Abort();
            animation = new Animation(700, 0, 255, 350);
            animation.Progress += (delegate(object s, AnimEventArgs e)
            {
                Alpha = e.Value;
                
            });
            animation.InvokeAsync();
        }
        
        /// <summary>
        /// Current fade animation, kept so OnVisibleChanged and the next ShowTransition can abort
        /// it.
        /// </summary>
        Animation animation;
        public virtual void Show(Control anchor)
        {
            // Does nothing when already visible or disabled, so repeated calls neither restart the
            // fade nor move the tooltip.
            if ((!Visible) && (Enabled))
            {
                Invalidate(InvalidationFlag.Appearance);
                PreLoad();
                Rectangle anchorBounds = anchor.ToScreenBounds();
                
                // Goes above only if the anchor's top leaves room for the whole tooltip plus a 3
                // pixel gap. With Height 50, an anchor at y 40 gets the tooltip below, at its
                // bottom edge, while an anchor at y 100 gets it at y 47.
                if (anchorBounds.Y >= Height + 3)
                {
                    Position = ToolTipPosition.Above;
                    
                    Location = new Point(anchorBounds.X, anchorBounds.Y - Height - 3);
                }
                else
                {
                    Position = ToolTipPosition.Below;
                    Location = new Point(anchorBounds.X, anchorBounds.Bottom);
                }
                Invalidate(InvalidationFlag.Appearance);
                ShowTransition();

            }
        }

        

        
        /// <summary>
        /// Hides the tooltip as soon as mouse focus lands on some control while the tooltip itself
        /// lacks focus.
        /// </summary>
        protected virtual void OnScreenFocusChanged(object sender, EventArgs e)
        {
            
            if (Screen.MessageServer.MouseFocusControl != null && !HasFocus)
            {
                Visible = false;
            }
        }
    }
}
