using System;
using Renderer.Controls.Base;
using Renderer.Controls.Interfaces;

namespace Renderer.Controls
{

    /// <summary>
    /// A base class for scrollbars controls
    /// </summary>
    [SerializeData]

    public abstract class ScrollBar:NotifyEventControl,IScrollEventBehavior
    {
        /// <summary>
        /// The value that bar's thumb is represting
        /// </summary>
        protected int position;
        /// <summary>
        /// Gets or sets the value that bar's thumb is representing
        /// </summary>
        public int Value
        {
            get { return position; }
            set
            {
                // Value is not clamped to Minimum or Maximum here, so callers keep it in range.
                // ValueChanged fires before the invalidation.
                if (position != value)
                {
                    position = value;
                    OnValueChanged();
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        /// <summary>
        /// The miniumum value allowed
        /// </summary>
        protected int minimum;


        /// <summary>
        /// Lowest value to be shown in scroll
        /// </summary>
        [SerializeData()]
        public int Minimum
        {
            get { return minimum; }
            set
            {
                // Negative values become 0. There is no check against Maximum, so Minimum can end
                // up above it.
                if (value < 0)
                    value = 0;
                if (minimum != value)
                {
                    minimum = value;
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        /// <summary>
        /// Hightest value to be shown in scroll
        /// </summary>
        protected int maximum=100;

        /// <summary>
        /// Gets or sets highest value to be shown in scroll
        /// </summary>
        public int Maximum
        {
            get { return maximum; }
            set
            {
                // Negative values become 0. There is no check against Minimum or the current
                // Value.
                if (value < 0)
                    value = 0;
                if (maximum != value)
                {
                    maximum = value;
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        /// <summary>
        /// Value that changes with user scrolls with thumbs
        /// </summary>
        protected int largeChange=1;
        /// <summary>
        /// How much value increases when user click on the scroll bar
        /// </summary>
        public int LargeChange
        {
            get { return largeChange; }
            set
            {
                // Any value is accepted, including zero or negative.
                if (largeChange != value)
                {
                    largeChange = value;
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }

        /// <summary>
        /// Is background of scroll bar shown by default
        /// </summary>
        bool showBackground=true;

        /// <summary>
        /// Gets or sets true if background of scroll bar is supposed to be drawn
        /// </summary>
        public bool ShowBackground
        {
            get { return showBackground; }
            set
            {
                if (showBackground != value)
                {
                    showBackground = value;
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets called when value of scrolll bar is changed
        /// </summary>
        protected virtual void OnValueChanged()
        {
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when scroll bar's value is changed
        /// </summary>
        public event EventHandler ValueChanged;
        /// <summary>
        /// Called when scrolling occurs
        /// </summary>
        /// <param name="e">The <see cref="Renderer.Controls.Base.ScrollEventArgs"/> instance containing the event data.</param>
        public void OnScroll(ScrollEventArgs e)
        {
            // Every scroll gesture that reaches the bar is marked handled and cancelled, so it
            // goes no further.
            e.Handled = true;
            e.Cancel = true;
        }

        /// <summary>
        /// Called when begins scroll
        /// </summary>
        /// <param name="e">The <see cref="Renderer.Controls.Base.BeginScrollEventArgs"/> instance containing the event data.</param>
        public void OnBeginScrollData(BeginScrollEventArgs e)
        {
            // Begin-scroll is consumed and cancelled the same way as OnScroll.
            e.Handled = true;
            e.Cancel = true;
        }
        /// <summary>
        /// Called when scrolling ends
        /// </summary>
        /// <param name="e">The <see cref="Renderer.Controls.Base.EndScrollEventArgs"/> instance containing the event data.</param>
        public void OnEndScrollData(EndScrollEventArgs e) 
        {
            // End-scroll is only marked handled. Cancel is left untouched.
            e.Handled = true;
        }
    

    }
}
