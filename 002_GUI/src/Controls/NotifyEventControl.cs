using System;
using Renderer.Controls.Base;
using Renderer.Controls.Interfaces;
using Renderer.Visuals;

namespace Renderer.Controls
{
    /// <summary>
    /// <see cref="EventControl"/> with additional events supported by Renderer
    /// </summary>
    [SerializeData]
    public abstract class NotifyEventControl : EventControl, IExMouseEventBehavior
    {

        /// <summary>
        /// May be null; OnClick then skips the vibration.
        /// </summary>
        [SerializeData(true), SkinInfo("Vibration", Alias = "Vibration", AnyName = true)]
        public virtual WindowsMobile.Led.Vibration Vibrator { get; set; }


        #region Mouse Behavior

        /// <summary>
        /// Behavior For Controls Supporting <see cref="MouseClickEventArgs"/>
        /// </summary>
        /// <param name="e">The event arguments.</param>
        public override void OnMouseClick(MouseClickEventArgs e)
        {
            // The first control to get the args consumes them. This one always sets Handled, so
            // any later receiver returns without raising its own events.
            if (e.Handled)
                return;
            e.Handled = true;

            // Other click types raise nothing, but the args stay marked as handled.
            switch (e.MouseClickType)
            {
                case MouseClickType.SingleClick:
                    OnClick();
                    break;
                case MouseClickType.DoubleClick:
                    OnDblClick();
                    break;
            }

        }

        /// <summary>
        /// Called when mouse clicks.
        /// </summary>
        protected virtual void OnClick()
        {
            // The vibration runs before any Click subscriber is called.
            if (Vibrator != null)
                Vibrator.ShortVibrate();

            if (this.Click != null)
                this.Click(this, EventArgs.Empty);
        }



        /// <summary>
        /// Called when mouse double clicked
        /// </summary>
        public virtual void OnDblClick()
        {
            if (DblClick != null)
                DblClick(this, EventArgs.Empty);

        }

        /// <summary>
        /// Behavior For Controls Supporting <see cref="MouseDownEventArgs"/>
        /// </summary>
        /// <param name="e">The event arguments.</param>
        public override void OnMouseDown(MouseDownEventArgs e)
        {
            if (e.Handled)
                return;
            e.Handled = true;

            if (MouseDown != null)
                MouseDown(this, e);
        }

        /// <summary>
        /// Behavior For Controls Supporting <see cref="MouseUpEventArgs"/>
        /// </summary>
        /// <param name="e">The event arguments.</param>
        public override void OnMouseUp(MouseUpEventArgs e)
        {
            if (e.Handled)
                return;

            // This only narrows the flag. It stays true only when DblClick has subscribers, and a
            // false value is never raised to true.
            if (e.AllowDoubleClick)
                e.AllowDoubleClick = DblClick != null;

            // This is set after the double-click adjustment, so MouseUp subscribers see the final
            // AllowDoubleClick value.
            e.Handled = true;

            if (MouseUp != null)
                MouseUp(this, e);

        }

        /// <summary>
        /// Behavior For Controls Supporting <see cref="MouseMoveEventArgs"/>
        /// </summary>
        /// <param name="e">The event arguments.</param>
        public override void OnMouseMove(MouseMoveEventArgs e)
        {
            if (e.Handled)
                return;
            e.Handled = true;

            if (MouseMove != null)
                MouseMove(this, e);

        }
        #endregion

        /// <summary>
        /// A text that will appear in a tooltip box
        /// </summary>
        [SerializeData()]
        public string HelpText;
        [SerializeData()]
        public string HelpTextCaption;

        /// <summary>
        /// Called when input focus is enabled or changed.
        /// </summary>
        public override void OnGotFocus()
        {
            base.OnGotFocus();
            // FocusChanged fires for both gaining and losing focus. Subscribers must read the
            // focus state themselves.
            OnFocusChanged();
        }

        /// <summary>
        /// Called when input focus is lost.
        /// </summary>
        public override void OnLostFocus()
        {
            base.OnLostFocus();
            OnFocusChanged();
        }

        /// <summary>
        /// Called when input focus is lost or enabled
        /// </summary>
        protected void OnFocusChanged()
        {
            if (FocusChanged != null)
                FocusChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets if object can receive focus
        /// </summary>
        public virtual bool CanFocus
        {
            // Always true here. Subclasses override this to refuse focus.
            get { return true; }
        }

        #region Events
        /// <summary>
        /// Occurs when object receive or lost focus
        /// </summary>
        public event EventHandler FocusChanged;

        /// <summary>
        /// Occurs when a plugin gets mouse click
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Occurs when a plugin gets mouse double click
        /// </summary>
        public event EventHandler DblClick;

        /// <summary>
        /// Occurs when a plugin gets mouse move
        /// </summary>
        public event EventHandler<MouseMoveEventArgs> MouseMove;

        /// <summary>
        /// Occurs when a plugin gets mouse down event
        /// </summary>
        public event EventHandler<MouseDownEventArgs> MouseDown;

        /// <summary>
        /// Occurs when a plugin is pressed by mouse up event
        /// </summary>
        public event EventHandler<MouseUpEventArgs> MouseUp;

        #endregion
        /// <summary>
        /// Occurs when a mouse is kept pressed without movement
        /// </summary>
        public event EventHandler LongMouseDown;
        /// <summary>
        /// Called automatically whenever mouse is kept down without moving for a period of time.
        /// </summary>
        public void OnLongMouseDown(object sender)
        {
            // Passes on the given sender rather than this control, with a new EventArgs on each
            // call.
            if (LongMouseDown != null)
                LongMouseDown(sender, new EventArgs());

        }
        /// <summary>
        /// Gets or sets boolean to indicate whether the control calls on LongMouseDown event or not
        /// </summary>
        public bool NotifyLongMouseDown
        {
            get { return notifyLongMouseDown; }
            set { notifyLongMouseDown = value; }
        }

        /// <summary>
        /// Enable or disable LongMouseDown event
        /// </summary>
        protected bool notifyLongMouseDown = true;
    }

}
