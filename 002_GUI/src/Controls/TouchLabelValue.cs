/*
 * One-row control with a label at the left, a value text after it and optional keyed buttons at
 * the right, all drawn over a background visual. Buttons come in through AddButton and are kept
 * both in a string-keyed dictionary and in the sub-control collection. They are skinned from the
 * skin's button image schemas, looked up by the lowercased key. A click on a button is raised
 * again as ButtonClick together with that key. The skin supplies fonts and colours, and focus
 * switches the label font.
 */
namespace Renderer.Controls
{
    using System;
    using System.Drawing;
    using Renderer.Utils;
    using Renderer.Visuals;
    using Renderer.Controls.Base;
    using Renderer.OGL1Engine;

    /// <summary>
    /// Label and value in one row, with optional buttons on its right side
    /// </summary>
    public class TouchLabelValue : NotifyEventControl
    {
        /// <summary>
        /// The key passed is the one the button was registered with in AddButton.
        /// </summary>
        public delegate void ButtonClickHandler(object sender, string key);

        protected Classes.ControlCollection subControls;
        protected int spacing = 3;
        protected BkgImageVisual background;
        protected StringVisual text;
        protected StringVisual value;
        /// <summary>
        /// Keyed by the caller's string; layout places the buttons in the dictionary's enumeration
        /// order.
        /// </summary>
        System.Collections.Generic.Dictionary<string, ButtonBase> buttons;
        public TouchLabelValue() : base()
        {
            subControls = new Classes.ControlCollection(this);
            buttons = new System.Collections.Generic.Dictionary<string, ButtonBase>();

            background = new BkgImageVisual();

            text = new StringVisual();
            text.LineMode = Renderer.OGL1Engine.LineMode.WordWrap;
            text.Alignment = Renderer.OGL1Engine.Alignment.Near;
            text.LineAlignment = Renderer.OGL1Engine.Alignment.Center;

            value = new StringVisual();
            value.LineMode = Renderer.OGL1Engine.LineMode.WordWrap;
            value.Alignment = Renderer.OGL1Engine.Alignment.Near;
            value.LineAlignment = Renderer.OGL1Engine.Alignment.Center;

            // Visual order: background, then label, then value.
            this.Visuals = new Visuals.Visual[] { background, text, value };
        }

        public Alignment ValueAligment
        {
            get { return this.value.Alignment; }
            set { this.value.Alignment = value; }
        }

        protected internal override System.Collections.Generic.IList<Control> SubControls
        {
            get
            {
                return subControls;
            }
        }
        /// <summary>
        /// Only buttons already added receive the vibrator; AddButton does not copy it to later
        /// buttons.
        /// </summary>
        public override WindowsMobile.Led.Vibration Vibrator
        {
            get
            {
                return base.Vibrator;
            }
            set
            {
                base.Vibrator = value;
                foreach (ButtonBase B in buttons.Values)
                {
                    B.Vibrator = value;
                }
            }
        }
        protected int hmargin;

        public int HorizontalMargin
        {
            get
            {
                return hmargin;
            }
            set
            {
                if (hmargin != value)
                {
                    hmargin = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        public string Text
        {
            get { return this.text.Text; }
            set
            {
                this.text.Text = value;
                Invalidate(InvalidationFlag.Layout);
            }
        }

        public string Value
        {
            get { return this.value.Text; }
            set
            {
                this.value.Text = value;
                Invalidate(InvalidationFlag.Layout);
            }
        }

        /// <summary>
        /// Zero means the label width is taken from the measured text each layout.
        /// </summary>
        protected int textWidth = 0;
        public int TextWidth
        {
            get { return textWidth; }
            set { textWidth = value; }
        }
        /// <summary>
        /// Example: Width 300, spacing 3, buttons 40 and 50 wide: btnwidth = 3 + 90 = 93 and
        /// rightOffset = 207. A measured label of 80 with no margin puts the label at 3, the value
        /// at 86 with width 118, and the buttons at 207 and 250, ending at 300.
        /// </summary>
        protected override void OnLayout()
        {
            int btnwidth = 0;
            if (buttons.Count > 0)
            {
                btnwidth = (buttons.Count - 1) * spacing;
                foreach (ButtonBase b in buttons.Values)
                {
                    btnwidth += b.Width;
                }
            }
            int rightOffset = Width - btnwidth;
            // The local copy replaces zero with the measured width without changing the stored
            // setting.
            int textWidth = this.textWidth;
            if (textWidth == 0)
                textWidth = text.TextSize.Width;

            //text on the left, value beside it up to the buttons
            int textLeft = spacing + HorizontalMargin;
            int valueLeft = textLeft + textWidth + spacing;
            text.Bounds = new Rectangle(textLeft, spacing, textWidth, Height - 2 * spacing);
            value.Bounds = new Rectangle(valueLeft, spacing, rightOffset - valueLeft - spacing, Height - 2 * spacing);

            //buttons processing
            int xp = rightOffset; //initial horizontal position
            foreach (ButtonBase b in buttons.Values)
            {
                // Each button is centred vertically; the last button ends flush with the right
                // edge, with no trailing margin.
                b.Location = new Point(xp, (Height - b.Height) / 2);
                xp += b.Width + spacing;
            }
            this.background.Bounds = new Rectangle(0, 0, Width, Height);
            base.OnLayout();
        }
        //VisualEvents
        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            // Without a skin, enabling or disabling leaves the text colours untouched.
            if (Skin == null)
                return;
            if (Enabled)
                text.Color = Skin.TextColor;
            else
                text.Color = Converter.GetDisabledFontColor(Skin.TextColor);
            // The value text always takes the label's current colour.
            value.Color = text.Color;
        }
        /// <summary>
        /// Only the label font changes on focus; the value keeps its ValueFont.
        /// </summary>
        public override void OnGotFocus()
        {
            base.OnGotFocus();
            if (Skin != null)
            {
                this.text.Font = Skin.FocusedFont;
            }
        }
        public override void OnLostFocus()
        {
            if (Skin != null)
            {
                this.text.Font = Skin.Font;
            }
            base.OnLostFocus();
        }
        //SkinProcessing
        TouchLabelValueSkin skin = null;
        public TouchLabelValueSkin Skin
        {
            set
            {
                if (skin != value)
                {
                    skin = value;
                    ApplySkin();
                }
            }
            get
            {
                return skin;
            }
        }

        /// <summary>
        /// Bounds are refreshed from the skin first, then background, fonts, colours and images of
        /// already added image buttons are applied.
        /// </summary>
        protected void ApplySkin()
        {
            if (Skin == null)
                return;
            this.Bounds = Skin.RefreshBounds(this.Bounds, true);
            Skin.ApplyBackground(this.background);
            this.text.Font = skin.Font;
            this.value.Font = skin.ValueFont;
            if (Enabled)
                text.Color = Skin.TextColor;
            else
                text.Color = Converter.GetDisabledFontColor(Skin.TextColor);
            value.Color = text.Color;
            // Buttons that are not ImageButton keep their own look.
            foreach (string key in buttons.Keys)
            {
                ImageButton ib = buttons[key] as ImageButton;
                if (ib != null)
                {
                    ApplySkinForButton(key, ib);
                }
            }
            Invalidate(InvalidationFlag.Appearance);
        }
        string skinName;
        public UniversalSkinContainer SkinContainer = null;
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            // The container entry must be a TouchLabelValueSkin, or the cast throws
            // InvalidCastException.
            Skin = (TouchLabelValueSkin)SkinContainer.Skin(skinName);
        }
        /// <summary>
        /// The key is lowercased to match skin button names, which the loader stores in lower case.
        /// With no matching schema the button is left as it is; with a normal image it is resized
        /// to that image's source size.
        /// </summary>
        protected void ApplySkinForButton(string key, ImageButton ib)
        {
            if (Skin == null)
                return;
            ImageSchema S = null;
            Skin.Buttons.TryGetValue(key.ToLower(), out S);
            if (S == null)
                return;
            ib.Image = S.NormalBitmap;
            ib.DisabledImage = S.DisabledBitmap;
            ib.PressedImage = S.FocusedBitmap;
            if (ib.Image != null)
                ib.Size = new Size(ib.Image.SourceImageInfo.Width, ib.Image.SourceImageInfo.Height);
        }
        /// <summary>
        /// Focus changes of buttons are forwarded only while the control is enabled and a sender is
        /// given.
        /// </summary>
        private void FocusChangedLocalHandler(object sender, EventArgs e)
        {
            if (!Enabled)
                return;
            if (sender != null)
                OnFocusChanged();
        }

        /// <summary>
        /// A null button is replaced by a new ImageButton. A duplicate key makes Dictionary.Add
        /// throw before any handler is attached or child added.
        /// </summary>
        public void AddButton(string key, ButtonBase button)
        {
            if (button == null)
            {
                button = new ImageButton();
            }
            buttons.Add(key, button);
            button.FocusChanged += new EventHandler(this.FocusChangedLocalHandler);
            button.Click += new EventHandler(button_Click);
            if (button is ImageButton)
                ApplySkinForButton(key, (ImageButton)button);
            this.SubControls.Add(button);
            Invalidate(InvalidationFlag.Layout);
        }

        /// <summary>
        /// Clicks are dropped while disabled, when no handler is attached, or when the sender is
        /// not a registered button.
        /// </summary>
        void button_Click(object sender, EventArgs e)
        {
            if (Enabled)
            {
                if (ButtonClick != null)
                {
                    string key = GetButtonKey(sender as ButtonBase);
                    if (string.IsNullOrEmpty(key)) return;
                    ButtonClick(this, key);
                }
            }
        }
        /// <summary>
        /// Finds the key by reference with a linear search, returning an empty string when there is
        /// none.
        /// </summary>
        string GetButtonKey(ButtonBase button)
        {
            if (button == null) return string.Empty;
            foreach (string key in buttons.Keys)
            {
                if (buttons[key] == button)
                    return key;
            }
            return string.Empty;
        }

        //TouchEvents
        public event ButtonClickHandler ButtonClick;
        //TouchEvents
    }
}
