/*
 * A composite control showing a caption, an optional icon, a value string and a row of keyed
 * buttons over a background. OnLayout reserves a button strip at the right edge, then places the
 * caption and value by TextAligment; the icon sits at the value's left edge and the value text is
 * shifted past it. A skin, set directly or through SetSkinInfo, supplies fonts, colors, the
 * background and per-key button images. Buttons are skinned when added and again whenever the skin
 * changes, and their clicks come out through ButtonClick with the key each button was registered
 * under.
 */
namespace Renderer.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Renderer.Utils;
    using Renderer.Visuals;
    using Renderer.Controls.Base;
    using Renderer.OGL1Engine;
    using Renderer.Controls.Interfaces;
    
    public class ImageValue : NotifyEventControl
    {
        /// <summary>
        /// Holds the buttons as child controls and is what SubControls returns, so AddButton's
        /// buttons join this control's children.
        /// </summary>
        protected Classes.ControlCollection subControls;
        /// <summary>
        /// Gap used around the caption, value and icon and between neighbouring buttons; it
        /// defaults to 3.
        /// </summary>
        protected int spacing = 3;
        protected BkgImageVisual background;
        protected StringVisual text;
        protected StringVisual value;
        protected ImageVisual image;
        /// <summary>
        /// Buttons by key. OnLayout places them left to right in the dictionary's enumeration
        /// order, and GetButtonKey searches it by reference.
        /// </summary>
        System.Collections.Generic.Dictionary<string, ButtonBase> buttons;
        public ImageValue() : base()
        {
            subControls = new Classes.ControlCollection(this);
            buttons = new System.Collections.Generic.Dictionary<string, ButtonBase>();

            background = new BkgImageVisual();
            image = new ImageVisual();
            image.Color = System.Drawing.Color.White;

            text = new StringVisual();
            text.LineMode = Renderer.OGL1Engine.LineMode.WordWrap;
            text.Alignment = Renderer.OGL1Engine.Alignment.Near;
            text.LineAlignment = Renderer.OGL1Engine.Alignment.Center;

            value = new StringVisual();
            value.LineMode = Renderer.OGL1Engine.LineMode.WordWrap;
            value.Alignment = Renderer.OGL1Engine.Alignment.Near;
            value.LineAlignment = Renderer.OGL1Engine.Alignment.Center;

            this.Visuals = new Visuals.Visual[] { background, text, image, value };
            // The value string starts hidden; ShowTextValue shows it. Its bounds are still
            // computed in every layout pass.
            value.Visible = false;
        }

        public bool ShowTextValue
        {
            get { return this.value.Visible; }
            set { this.value.Visible = value; }
        }
        public OGLImage Background
        {
            get { return this.background.Texture; }

            set
            {
                // Only a different texture reference triggers a texture invalidation.
                if (this.background.Texture != value)
                {
                    this.background.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }
        public Alignment TextAligment
        {
            get { return this.text.Alignment; }
            set { this.text.Alignment = value; }
        }
        public Alignment TextLineAligment
        {
            get { return this.text.LineAlignment; }
            set { this.text.LineAlignment = value; }
        }

        public Alignment ValueAligment
        {
            get { return this.value.Alignment; }
            set { this.value.Alignment = value; }
        }
        public Alignment ValueLineAligment
        {
            get { return this.value.LineAlignment; }
            set { this.value.LineAlignment = value; }
        }

        protected internal override System.Collections.Generic.IList<Control> SubControls
        {
            get
            {
                // AddButton adds through this property, so buttons land in the same collection.
                return subControls;
            }
        }
        public override WindowsMobile.Led.Vibration Vibrator
        {
            get
            {
                return base.Vibrator;
            }
            set
            {
                // Reaches only the buttons present now; a button added later keeps its own
                // Vibrator setting.
                base.Vibrator = value;
                foreach (ButtonBase B in buttons.Values)
                {
                    B.Vibrator = value;
                }
            }
        }
        //TouchEvents
        public event EventHandler ValueChanged;
        //TouchEvents
        public int Spacing
        {
            get
            {
                return spacing;
            }
            set
            {
                // Every position computed in OnLayout depends on the gap, so a change requests a
                // new layout.
                if (spacing != value)
                {
                    spacing = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        /// <summary>
        /// Extra inset for the caption, measured from the left edge for Near and from the button
        /// strip for Far; Center ignores it.
        /// </summary>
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
            set { this.text.Text = value; }
        }

        public string Value
        {
            get { return this.value.Text; }
            set
            {
                // ValueChanged fires only on a real change and after the new text is stored, so
                // handlers read the new Value.
                if (this.value.Text != value)
                {
                    this.value.Text = value;
                    if (ValueChanged != null) ValueChanged(this, new EventArgs());
                }
            }
        }

        public OGLImage Image
        {
            get { return this.image.Image; }
            set
            {
                if (this.image.Image != value)
                {
                    this.image.Image = value;
                    // With a skin, the icon size comes from SetIconSize, which may impose a fixed
                    // size. Without one, the icon takes the source image's own size; a null image
                    // leaves the old size in place.
                    if (Skin != null)
                    {
                        Skin.SetIconSize(this);
                    }
                    else if (image.Image != null)
                    {
                        image.Size = new Size(image.Image.SourceImageInfo.Width, image.Image.SourceImageInfo.Height);
                    }
                    // A null image only hides the icon. OnLayout still reserves image.Width plus a
                    // gap before the value text.
                    image.Visible = !(image.Image == null);
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }

        public Size ImageSize
        {
            get { return this.image.Size; }
            set
            {
                // Width and height are compared separately, so setting an equal size does nothing.
                if (value.Width != image.Width || value.Height != image.Height)
                {
                    this.image.Size = value;
                    Invalidate(InvalidationFlag.Size);
                }
            }
        }

        public OGLFont TextFont
        {
            get { return this.text.Font; }
            set { this.text.Font = value; }
        }
        public OGLFont ValueFont
        {
            get { return this.value.Font; }
            set { this.value.Font = value; }
        }

        public Color BackgroundColor
        {
            get
            {
                // Texture and BackgroundColor are mutually exclusive
                if (this.background.UseImage)
                    return Color.Empty;

                // arbitrarily select color setting from top left corner 
                return this.background.Colors[0];
            }

            set
            {
                // Setting a color takes the background out of image mode, so the getter then
                // returns this color instead of Color.Empty.
                this.background.Colors = ColorUtil.SingleColor(value);
                this.background.UseImage = false;
            }
        }
        /// <summary>
        /// Fixed caption width; 0 means OnLayout measures the caption text instead.
        /// </summary>
        protected int textWidth = 0;
        public int TextWidth
        {
            get { return textWidth; }
            set { textWidth = value; }
        }
        protected override void OnLayout()
        {
            int textLeft = 0, textTop = 0, valueLeft = 0, valueTop = 0, btnwidth = 0;
            int textHeight = 0, valueHeight = 0, valueWidth = 0, textWidth = 0, rightOffset = 0, xp = 0;
            // The strip width is the sum of button widths plus one gap between each pair. For
            // example, two 30-wide buttons with spacing 3 give 3 + 30 + 30 = 63; with no buttons
            // it stays 0 and rightOffset equals Width.
            if (buttons.Count > 0)
            {
                btnwidth = (buttons.Count-1) * spacing;
                foreach (ButtonBase b in buttons.Values)
                {
                    btnwidth += b.Width;
                }
            }
            // Left edge of the button strip. With Width 200 and a 63-wide strip this is 137, so
            // the last button ends exactly at 200.
            rightOffset = Width - btnwidth;
            textWidth = this.textWidth;
            if (textWidth == 0)
                textWidth = text.TextSize.Width;
            // This measured width is replaced in each of the three alignment cases below.
            valueWidth = value.TextSize.Width;
            switch (TextAligment)
            {
                // Caption on the left, with the value filling the space up to the strip. For
                // example, with textWidth 50 and spacing 3: textLeft = 3, valueLeft = 3 + 50 + 3 =
                // 56, and valueWidth = 137 - 56 - 3 = 78.
                case Alignment.Near:
                    //text
                    textLeft = spacing + HorizontalMargin;
                    textTop = spacing;
                    textHeight = Height - 2 * spacing;

                    //value
                    valueLeft = textLeft + textWidth+spacing;
                    valueTop = spacing;
                    valueWidth = rightOffset - valueLeft - spacing;
                    valueHeight = Height - 2 * spacing;
                    break;

                // Caption pushed against the button strip, with the value taking the space to its
                // left. With the same numbers, textLeft = 137 - 50 - 3 = 84 and valueWidth = 84 -
                // 3 - 3 = 78.
                case Alignment.Far:
                    //text
                    textLeft = rightOffset - textWidth - spacing - HorizontalMargin;
                    textTop = spacing;
                    textHeight = Height - 2 * spacing;

                    //value
                    valueLeft = spacing;
                    valueTop = spacing;
                    valueHeight = Height - 2 * spacing;
                    valueWidth = textLeft - valueLeft - spacing;
                    break;

                // The caption spans the whole width left of the strip at its measured height, and
                // the value sits below it. Here the TextWidth property and HorizontalMargin are
                // not used.
                case Alignment.Center:
                    //text
                    textLeft = 0;
                    textTop = spacing;
                    textWidth = rightOffset;
                    textHeight = this.text.TextSize.Height;

                    //value
                    valueLeft = spacing;
                    valueTop = textHeight + spacing * 2;
                    valueWidth = rightOffset - 2 * spacing;
                    valueHeight = Height - valueTop - spacing;
                    break;
            }
            //buttons processing
            xp = rightOffset; //initial horizontal position
            // Each button is centered vertically and placed one gap after the previous one,
            // starting at rightOffset.
            foreach (ButtonBase b in buttons.Values)
            {
                b.Location = new Point(xp, (Height - b.Height) / 2);
                xp += b.Width+spacing;
            }
            //buttons processing
            text.Bounds = new Rectangle(textLeft, textTop, textWidth, textHeight);
            // The icon shares the value's left edge and is centered on the control's full height,
            // whatever the alignment.
            image.Location = new Point(valueLeft, (Height) / 2 - image.Height / 2);
            // The value text starts after the icon width plus a gap. With valueLeft 56, a 16-wide
            // icon and spacing 3 it starts at 75 and is 78 - 19 = 59 wide.
            value.Bounds = new Rectangle(valueLeft+image.Width+spacing, valueTop, valueWidth-(image.Width+spacing), valueHeight);
            this.background.Bounds = new Rectangle(0, 0, Width, Height);
            // The base layout runs only after all visuals and buttons have their positions.
            base.OnLayout();
        }
        //VisualEvents
        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            // Without a skin, text colors are left as they are. Otherwise the caption gets the
            // skin color or its disabled variant, and the value copies it.
            if (Skin == null)
                return;
            if (Enabled)
                text.Color = Skin.TextColor;
            else
                text.Color = Converter.GetDisabledFontColor(Skin.TextColor);
            value.Color = text.Color;
        }
        public override void OnGotFocus()
        {
            base.OnGotFocus();
            if (Skin != null)
            {
                // Only the caption switches to the focused font; the value font stays as it is.
                this.text.Font = Skin.FocusedFont;
            }
        }
        public override void OnLostFocus()
        {
            if (Skin != null)
            {
                // Restores the skin's normal caption font before the base focus-loss handling
                // runs.
                this.text.Font = Skin.Font;
            }
            base.OnLostFocus();
        }
        //SkinProcessing
        ImageValueSkin skin = null;
        public ImageValueSkin Skin
        {
            set
            {
                // Reapplies only when the reference changes, so assigning the same skin again does
                // not refresh the control.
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

        protected void ApplySkin()
        {
            if (Skin == null)
                return;
            // Steps run in order: skin bounds, background, fonts, colors, then buttons. Only
            // buttons that are ImageButton instances are re-skinned.
            this.Bounds = Skin.RefreshBounds(this.Bounds, true);
            Skin.ApplyBackground(this.background);
            TextFont = skin.Font;
            ValueFont = skin.ValueFont;
            if (Enabled)
                text.Color = Skin.TextColor;
            else
                text.Color = Converter.GetDisabledFontColor(Skin.TextColor);
            value.Color = text.Color;
            foreach (string key in buttons.Keys)
            {
                ImageButton ib = buttons[key] as ImageButton;
                if (ib != null)
                {
                    ApplySkinForButton(key, ib);
                }
            }
        }
        string skinName;
        public UniversalSkinContainer SkinContainer = null;
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            // The explicit cast throws InvalidCastException if the container holds a skin of
            // another type under this name.
            Skin = (ImageValueSkin)SkinContainer.Skin(skinName);
        }
        protected void ApplySkinForButton(string key,ImageButton ib)
        {
            if (Skin == null)
                return;
            ImageSchema S = null;
            // The key is lowercased to match the skin's Buttons keys, which ImageValueSkin stores
            // lowercased. If no schema exists, the button is left untouched.
            Skin.Buttons.TryGetValue(key.ToLower(), out S);
            if (S == null)
                return;
            ib.Image = S.NormalBitmap;
            ib.DisabledImage = S.DisabledBitmap;
            ib.PressedImage = S.FocusedBitmap;
            // The button takes its size from its normal image; a missing normal image leaves its
            // size alone.
            if (ib.Image != null)
                ib.Size = new Size(ib.Image.SourceImageInfo.Width, ib.Image.SourceImageInfo.Height);
        }
        private void FocusChangedLocalHandler(object sender, EventArgs e)
        {
            // Focus changes from buttons are ignored while this control is disabled.
            if (!Enabled)
                return;
            bool b = HasFocus;
            if (!b)
                foreach (ButtonBase bb in buttons.Values)
                {
                    b |= bb.HasFocus;
                }
            // A button's focus change is reported as a focus change of this control.
            if (sender != null)
                OnFocusChanged();
        }

        public void AddButton(string key, ButtonBase button)
        {
            if (button == null)
            {
                // A null argument is replaced by a plain ImageButton, which then receives the
                // skin's images for this key.
                button = new ImageButton();
            }
            // A duplicate key makes Dictionary.Add throw before any handler is attached or the
            // button is added as a child.
            buttons.Add(key, button);
            button.FocusChanged += new EventHandler(this.FocusChangedLocalHandler);
            button.Click += new EventHandler(button_Click);
            if (button is ImageButton)
                ApplySkinForButton(key, (ImageButton)button);
            this.SubControls.Add(button);
        }

        
        
        void button_Click(object sender, EventArgs e)
        {
            // ButtonClick is raised only while enabled and only if it has subscribers.
            if (Enabled)
            {
                if (ButtonClick != null)
                {
                    string key = GetButtonKey(sender as ButtonBase);
                    // A sender that is not a registered button yields an empty key, and the click
                    // is not reported.
                    if (string.IsNullOrEmpty(key)) return;
                    ButtonClick(this, key);
                }
            }
        }
        string GetButtonKey(ButtonBase button)
        {
            // Linear search by reference; returns an empty string for null or for a button that
            // was never added.
            if (button == null) return string.Empty;
            foreach (string key in buttons.Keys)
            {
                if (buttons[key] == button)
                    return key;
            }
            return string.Empty;
        }


        //TouchEvents
        public event TouchLabelValue.ButtonClickHandler ButtonClick;
        //TouchEvents
        
    }
}
