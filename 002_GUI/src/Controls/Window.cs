/*
 * Full-screen window drawn as one background rectangle in Color, with an optional toolbar pinned
 * to its bottom edge. The toolbar is not in Controls but joins them through SubControls, and
 * setting it links it back to this window. Show brings the window to front and focuses it; once it
 * is hidden, focus passes to Parent. Key downs go to the KeyDown event, while key-ups and key
 * presses are ignored.
 */
using System;
using System.Security.Principal;
using Renderer.Animations;
using Renderer.Controls.Interfaces;
using Renderer.Images;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Visuals;
using System.Windows.Forms;
using Renderer.Controls.Classes;
using Renderer.Controls.Base;

namespace Renderer.Controls
{
    /// <summary>
    /// Carries the pages in a page transition, its progress between begin and end values, its state
    /// and its navigation mode; only this assembly sets them.
    /// </summary>
    public class PageTransitionEventArgs : EventArgs
    {
        public IPage Page { get; internal set; }
        public IPage TransitionPage { get; internal set; }
        public int Progess { get; internal set; }
        public int BeginValue { get; internal set; }
        public int EndValue { get; internal set; }
        public PageTransitionState State { get; internal set; }
        public NavigationMode Mode { get; internal set; }
    }

    /// <summary>
    /// Full-screen top-level window: a background color, the controls and a bottom toolbar
    /// </summary>
    public class Window : FormBase, ICompositeControl, IInputEventBehavior
    {
        private Renderer.Visuals.RectangleVisual background;
        private MainMenuToolbar toolbar;
        private System.Drawing.Color color;
        private bool showKeyboard;

        /// <summary>
        /// Covers the whole screen with no margin; the background is the only visual.
        /// </summary>
        public Window()
        {
            background = new Renderer.Visuals.RectangleVisual();
            Visuals = new Renderer.Visuals.Visual[] { background };
            Margin = new Margin(0);
            Size = Screen.Size;
        }

        /// <summary>
        /// Window the keys go back to when this one hides
        /// </summary>
        public Window Parent { get; set; }

        /// <summary>
        /// Skins of the controls of this window
        /// </summary>
        public UniversalSkinContainer SkinContainer { get; set; }

        /// <summary>
        /// Background color
        /// </summary>
        public System.Drawing.Color Color
        {
            get { return color; }
            set
            {
                // Only a real change invalidates; the color reaches the background in OnLayout.
                if (color != value)
                {
                    color = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        /// <summary>
        /// Toolbar at the bottom of the window
        /// </summary>
        public MainMenuToolbar Toolbar
        {
            get { return toolbar; }
            set
            {
                if (toolbar != value)
                {
                    // The old toolbar is unlinked before the new one is linked, so the replaced
                    // toolbar no longer refers to this window.
                    if (toolbar != null)
                        ((IToolbar)toolbar).Window = null;
                    toolbar = value;
                    if (toolbar != null)
                        ((IToolbar)toolbar).Window = this;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }

        /// <summary>
        /// Height the toolbar takes at the bottom of the window
        /// </summary>
        public int ToolbarHeight
        {
            // Zero without a toolbar, so layout code can subtract it unconditionally.
            get { return toolbar == null ? 0 : toolbar.Height; }
        }

        /// <summary>
        /// Whether the soft keyboard is shown for this window
        /// </summary>
        public bool ShowKeyboard
        {
            get { return showKeyboard; }
            set
            {
                // Assigning the current value does nothing; otherwise the input panel follows and
                // listeners are told.
                if (showKeyboard != value)
                {
                    showKeyboard = value;
                    Screen.InputPanel.Enabled = value;
                    if (ShowKeyboardChanged != null)
                        ShowKeyboardChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ShowKeyboardChanged;

        /// <summary>
        /// Keys pressed while this window or one of its controls has the focus
        /// </summary>
        public event KeyEventHandler KeyDown;

        protected internal override System.Collections.Generic.IList<Control> SubControls
        {
            get
            {
                if (toolbar == null)
                    return Controls;
                // A fresh copy on each call, so adding the toolbar never changes Controls; without
                // a toolbar Controls itself is returned.
                System.Collections.Generic.List<Control> list = new System.Collections.Generic.List<Control>(Controls);
                list.Add(toolbar);
                return list;
            }
        }

        public override void Show(TransitionMode mode)
        {
            base.Show(mode);
            Screen.BringToFront(this);
            Focus();
        }

        protected override void OnHidden()
        {
            base.OnHidden();
            // Focus returns to the window that opened this one, if set.
            if (Parent != null)
                Parent.Focus();
        }

        protected override void OnLayout()
        {
            background.Color = color;
            background.Bounds = new System.Drawing.Rectangle(0, 0, Width, Height);
            if (toolbar != null)
                toolbar.Bounds = new System.Drawing.Rectangle(0, Height - toolbar.Height, Width, toolbar.Height);
            base.OnLayout();
        }

        #region IInputEventBehavior Members

        public virtual bool CanFocus
        {
            // Every window can take focus.
            get { return true; }
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            if (KeyDown != null)
                KeyDown(this, e);
        }

        public virtual void OnKeyUp(KeyEventArgs e)
        {
        }

        public virtual void OnKeyPress(KeyPressEventArgs e)
        {
        }

        #endregion
    }
}
