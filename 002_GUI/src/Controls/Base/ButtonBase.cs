using System;
using Renderer.Controls.Base;
using Renderer.Visuals;

namespace Renderer.Controls.Base
{
    /// <summary>
    /// Derive this class to create any button support that can support pressed and down state
    /// </summary>
    [SerializeData()]
    public abstract class ButtonBase : NotifyEventControl, ISkinned<ButtonBaseSkin>
    {
        /// <summary>
        /// Is true when a button is down
        /// </summary>
        private bool isPressed;
        /// <summary>
        /// Gets or sets if button is supporting toggle behavior
        /// </summary>
        private bool toggle;
        /// <summary>
        /// Gets or sets if button is down or not
        /// </summary>
        private bool isDown;
        
        
        /// <summary>
        /// Gets or sets if button allows toggling
        /// </summary>
        [SerializeData()]
        public virtual bool Toggle
        {
            get { return toggle; }
            set
            {
                toggle = value;
            }
        }

        /// <summary>
        /// Gets or sets if button is down or not
        /// </summary>
        public bool IsDown
        {
            get { return isDown; }
            set
            {
                if (isDown != value)
                {
                    isDown = value;
                    OnDownChanged();
                }
            }
        }

        /// <summary>
        /// Gets if we are down or pressed
        /// </summary>
        public bool IsDownOrPressed
        {
            // This reads the raw field, not IsPressed, so it stays true for a disabled button
            // whose pressed flag is still set.
            get { return IsDown | isPressed; }
        }

        /// <summary>
        /// Gets or sets if button is currently down.
        /// </summary>
        public bool IsPressed
        {
            get
            {
                // A disabled button never reports itself pressed, even if the field was set before
                // it was disabled.
                return isPressed && this.Enabled;
            }
            set
            {
                if (isPressed != value)
                {
                    // PressedChanged is raised, and the appearance invalidated, only on a real
                    // change.
                    isPressed = value;
                    OnPressedChanged();
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Called when mouse down is pressed
        /// </summary>
        /// <param name="e">The event arguments.</param>
        public override void OnMouseDown(MouseDownEventArgs e)
        {
            // The button presses only when no earlier handler took the event and the button is
            // enabled.
            if (!e.Handled)
            {
                if (this.Enabled)
                    IsPressed = true;
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Called when mouse up is pressed after pressed
        /// </summary>
        /// <param name="e">The event arguments.</param>
        public override void OnMouseUp(MouseUpEventArgs e)
        {
            if (!e.Handled)
            {
                e.AllowDoubleClick = false;
            }
            
            // Cleared whether or not the event was handled, so the button cannot stay stuck
            // pressed.
            IsPressed = false;
            base.OnMouseUp(e);
        }

       
        /// <summary>
        /// Called when mouse is clicked
        /// </summary>
        protected override void OnClick()
        {
            // Disabled buttons ignore clicks, including PerformClick. A toggle button flips IsDown
            // before base.OnClick, so click handlers see the new state.
            if (Enabled)
            {
                if (toggle)
                    IsDown = !IsDown;
                base.OnClick();
            }
        }

        /// <summary>
        /// Perform a button click event
        /// </summary>
        public void PerformClick()
        {
            OnClick();
        }


        /// <summary>
        /// Called when button's down state changed
        /// </summary>
        protected virtual void OnDownChanged()
        {
            if (DownChanged != null)
                DownChanged(this, EventArgs.Empty);

            Invalidate(InvalidationFlag.Appearance);
        }
        /// <summary>
        /// Called when <see cref="IsPressed"/> changes
        /// </summary>
        protected virtual void OnPressedChanged()
        {
            if (PressedChanged != null)
                PressedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// All buttons cannot accept focus
        /// </summary>
        public override bool CanFocus
        {
            get
            {
                return false;
            }
        }



        /// <summary>
        /// Occurs when button is pressed
        /// </summary>
        public event EventHandler PressedChanged;

        /// <summary>
        /// Occurs when button down state is changed
        /// </summary>
        public event EventHandler DownChanged;
        private ButtonBaseSkin skin = null;
        public virtual ButtonBaseSkin Skin
        {
            get
            {
                // A lazily created default skin is not passed through ApplySkin.
                if (skin == null)
                {
                    skin = new ButtonBaseSkin();
                }
                return skin;
            }
            set
            {
                // ApplySkin runs only when a different skin instance is assigned.
                if (this.skin != value)
                {
                    this.skin = value;
                    ApplySkin();
                }
            }
        }
        private string skinName;
        UniversalSkinContainer SkinContainer;
        protected virtual void ApplySkin()
        {
            this.TextColor = this.Skin.TextColor;
        }
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            this.skinName = SkinName;
            this.SkinContainer = Container;
            // The cast throws if the container returns a skin that is not a ButtonBaseSkin.
            Skin = (ButtonBaseSkin)SkinContainer.Skin(this.skinName);
        }
    }
}
