// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the Windows Mobile soft input panel (SIP),
// which only exists on the device: it keeps the Enabled state and raises EnabledChanged; nothing is drawn.
using System;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : System.ComponentModel.Component
    {
        private bool enabled;

        /// <summary>Raised when <see cref="Enabled"/> changes.</summary>
        public event EventHandler EnabledChanged;

        /// <summary>Whether the panel is shown.</summary>
        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                if (this.enabled == value)
                    return;
                this.enabled = value;
                if (this.EnabledChanged != null)
                    this.EnabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Where the panel sits on the device's VGA screen: 160 pixels high above the 52-pixel menu bar.</summary>
        public Rectangle Bounds
        {
            // Fixed here. The real Bounds reports the device's actual panel.
            get { return new Rectangle(0, 640 - 52 - 160, 480, 160); }
        }
    }
}
