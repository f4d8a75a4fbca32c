/*
 * Provides a touch-friendly numeric entry control and the XML-loaded skin that styles it. The
 * control holds its value as text in a read-only TextBox. Optional image buttons add or subtract
 * preset steps through AsDouble, so every step passes through the Min/Max clamp and raises
 * ValueChanged only when the shown text changes. A TouchNumberInputSkin supplies fonts, colours,
 * the value-field image and one ImageSchema per button key, using the same lowercase key strings
 * the control uses. ApplySkin styles the parts, and OnLayout places the caption, the value field,
 * the plus buttons to its left and the minus buttons to its right.
 */
using System;
using System.Collections.Generic;
using Renderer.OGL1Engine;
using Renderer.Visuals;
using Renderer.Controls.Base;
using System.Drawing;
using Renderer.Controls.Classes;
using Renderer.Images;

namespace Renderer.Controls
{
    public class TouchNumberInput : NotifyEventControl
    {
        /// <summary>
        /// Children owned by this control: the input box and every enabled button; the SubControls
        /// override exposes this collection to the base class.
        /// </summary>
        protected ControlCollection subControls;

        BkgImageVisual background;
        ImageVisual bkgValue;
        StringVisual caption;

        TextBox inputBox;
        /// <summary>
        /// One entry per enabled button, keyed by the TouchNumberInputSkin key strings; a key being
        /// present is what the Add1/Min1/Keyboard-style properties report as true.
        /// </summary>
        Dictionary<string, ImageButton> buttons;

        /// <summary>
        /// Step sizes read by the click handlers at click time, so changing Add1Value etc. after a
        /// button exists still takes effect; the minus steps are stored negative and added.
        /// </summary>
        double fAdd1Value = 1;
        double fAdd2Value = 10;
        double fAdd3Value = 100;
        double fMinus1Value = -1;
        double fMinus2Value = -10;
        double fMinus3Value = -100;
        /// <summary>
        /// Defaults leave the value effectively unbounded until MinValue/MaxValue are set.
        /// </summary>
        double fMinValue = double.MinValue;
        double fMaxValue = double.MaxValue;
        
        /// <summary>
        /// Number of decimal places AsDecimal rounds to.
        /// </summary>
        public int Precision = 3;

        protected Alignment captionLineAligment, captionAligment = Alignment.Center, valueLineAligment = Alignment.Center, linealigment = Alignment.Center;
        /// <summary>
        /// Composite format string used to turn the numeric value into the text box contents.
        /// </summary>
        protected string valueFormat = "{0}";

        /// <summary>
        /// spacing is the pixel gap used throughout OnLayout; captionWidth of 0 means the caption
        /// width is derived from its text.
        /// </summary>
        protected int spacing = 5, captionWidth;

        public int ValueShift;
        #region constructor
        public TouchNumberInput()
            : base()
        {
            subControls = new ControlCollection(this);
            inputBox = new TextBox();
            // Starts read-only so the value changes only through the buttons or code;
            // OnEnabledChanged later sets ReadOnly to the inverse of Enabled.
            inputBox.ReadOnly = true;
            background = new BkgImageVisual();
            bkgValue = new ImageVisual();
            bkgValue.Color = Color.White;
            caption = new StringVisual();

            // Only these three are drawn as this control's visuals; the text box and buttons
            // render as sub-controls.
            Visuals = new Visual[] { background, caption, bkgValue };

            buttons = new Dictionary<string, ImageButton>();

            SubControls.Add(inputBox);
            // Each button created later subscribes the same handler, so focus on any part of the
            // control updates the caption font.
            inputBox.FocusChanged += new EventHandler(FocusChangedLocalHandler);
        }
        /// <summary>
        /// Treats the control as focused if it, the input box or any button has focus, and switches
        /// the caption between the skin's focused and normal font. It does nothing while disabled
        /// or before a skin is set, because both fonts come from the skin.
        /// </summary>
        private void FocusChangedLocalHandler(object sender, EventArgs e)
        {
            if (!Enabled || skin == null) return;
            bool hasFocus = HasFocus || inputBox.HasFocus;
            if (!hasFocus)
            {
                foreach (ButtonBase b in buttons.Values)
                    hasFocus |= b.HasFocus;
            }
            if (hasFocus)
                caption.Font = Skin.FocusedFont;
            else
                caption.Font = Skin.Font;        
        }
        #endregion
        #region Properties
        #region INPUTBUTTONS
        protected internal override IList<Control> SubControls
        {
            get { return subControls; }
        }
        /// <summary>
        /// Setting the vibrator also pushes it to every existing button; buttons created later copy
        /// it in GetNewButtonDef.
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
                foreach (ImageButton ib in buttons.Values)
                {
                    ib.Vibrator = value;
                }
            }
        }
        /// <summary>
        /// Toggles the smallest plus-step button. Enabling twice is a no-op; disabling removes it
        /// from both the dictionary and the children, and re-enabling builds a fresh, freshly
        /// skinned button.
        /// </summary>
        public bool Add1
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.Add1); }
            set
            {
                string key = TouchNumberInputSkin.Add1;
                if( value )
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key); 
                    // Reads the current value, adds the step and writes it back through AsDouble,
                    // so clamping applies: at 95 with MaxValue 100, a step of 10 gives 100.
                    ib.Click += delegate(object s, EventArgs e) {AsDouble = AsDouble + fAdd1Value;};
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        public bool Add2
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.Add2); }
            set
            {
                string key = TouchNumberInputSkin.Add2;
                if (value)
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key);
                    ib.Click += (s, e) => { AsDouble = AsDouble + fAdd2Value; };
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        public bool Add3
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.Add3); }
            set
            {
                string key = TouchNumberInputSkin.Add3;
                if (value)
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key);
                    ib.Click += (s, e) => { AsDouble = AsDouble + fAdd3Value; };
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        public bool Min1
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.Min1); }
            set
            {
                string key = TouchNumberInputSkin.Min1;
                if (value)
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key);
                    ib.Click += (s, e) => { AsDouble = AsDouble + fMinus1Value; };
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        public bool Min2
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.Min2); }
            set
            {
                string key = TouchNumberInputSkin.Min2;
                if (value)
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key);
                    ib.Click += (s, e) => { AsDouble = AsDouble + fMinus2Value; };
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        public bool Min3
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.Min3); }
            set
            {
                string key = TouchNumberInputSkin.Min3;
                if (value)
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key);
                    ib.Click += (s, e) => { AsDouble = AsDouble + fMinus3Value; };
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        /// <summary>
        /// Connector buttons get no click handler; they are only skinned and placed next to the
        /// plus or minus group.
        /// </summary>
        public bool AddConnector
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.AddConnector); }
            set
            {
                string key = TouchNumberInputSkin.AddConnector;
                if (value)
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key);
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        public bool MinConnector
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.MinusConnector); }
            set
            {
                string key = TouchNumberInputSkin.MinusConnector;
                if (value)
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key);
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        public bool Keyboard
        {
            get { return buttons.ContainsKey(TouchNumberInputSkin.Keyboard); }
            set
            {
                string key = TouchNumberInputSkin.Keyboard;
                if (value)
                {
                    if (buttons.ContainsKey(key))
                        return;
                    ImageButton ib = GetNewButtonDef(key);
                    // Forwards the click to KeyboardButtonClick subscribers with the button as
                    // sender; the value itself is not touched.
                    ib.Click += (s, e) => { if(KeyboardButtonClick != null ) KeyboardButtonClick( s, e); };
                    buttons.Add(key, ib);
                    SubControls.Add(ib);
                }
                else
                {
                    ImageButton ib = null;
                    if (!buttons.TryGetValue(key, out ib))
                        return;
                    buttons.Remove(key);
                    SubControls.Remove(ib);
                }
            }
        }
        #endregion

        public double Add1Value
        {
            get { return fAdd1Value; }
            set { fAdd1Value = value; }
        }
        public double Add2Value
        {
            get { return fAdd2Value; }
            set { fAdd2Value = value; }
        }
        public double Add3Value
        {
            get { return fAdd3Value; }
            set { fAdd3Value = value; }
        }
        public double Minus1Value
        {
            get { return fMinus1Value; }
            set { fMinus1Value = value; }
        }
        public double Minus2Value
        {
            get { return fMinus2Value; }
            set { fMinus2Value = value; }
        }
        public double Minus3Value
        {
            get { return fMinus3Value; }
            set { fMinus3Value = value; }
        }
        public OGLImage Background
        {
            get { return background.Texture; }
            set
            {
                if (background.Texture != value)
                {
                    background.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }
        /// <summary>
        /// The getter reads only the first entry of the background colour array; the setter
        /// replaces the whole array with a single colour.
        /// </summary>
        public Color BackColor
        {
            get { return background.Colors[0]; }
            set { background.Colors = Renderer.Utils.ColorUtil.SingleColor(value); }
        }
        public Alignment CaptionAligment
        {
            get { return captionAligment; }
            set
            {
                if (captionAligment != value)
                {
                    captionAligment = value;
                    caption.Alignment = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        public Alignment CaptionLineAligment
        {
            get { return captionLineAligment; }
            set
            {
                if (captionLineAligment != value)
                {
                    captionLineAligment = value;
                    caption.LineAlignment = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        /// <summary>
        /// Used only by OnLayout to choose between placing the buttons beside or above/below the
        /// value field.
        /// </summary>
        public Alignment ValueLineAligment
        {
            get { return valueLineAligment; }
            set
            {
                if (valueLineAligment != value)
                {
                    valueLineAligment = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        /// <summary>
        /// Shifts the whole caption, value and button block vertically inside the control's Height.
        /// </summary>
        public Alignment LineAligment
        {
            get { return linealigment; }
            set
            {
                if (linealigment != value)
                {
                    linealigment = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        public string CaptionText
        {
            get { return caption.Text; }
            set { caption.Text = value; }
        }
        public OGLFont CaptionFont
        {
            get { return caption.Font; }
            set { caption.Font = value; }
        }
        public OGLFont ValueFont
        {
            get { return inputBox.Font; }
            set { inputBox.Font = value; }
        }
        public int CaptionWidth
        {
            get { return captionWidth; }
            set { captionWidth = value; }
        }
        /// <summary>
        /// The getter rounds the double through Convert.ToInt32; the setter formats the integer
        /// directly with valueFormat and, like AsDouble, raises ValueChanged only when the text
        /// actually changes.
        /// </summary>
        public int AsInteger
        {
            get { return Convert.ToInt32(AsDouble); }
            set
            {
                string val = string.Format(valueFormat, value);
                if (val.ToString() != inputBox.Text)
                {
                    inputBox.Text = val;
                    if (ValueChanged != null)
                        ValueChanged(this, new EventArgs());
                }
            }
        }
        public double AsDouble
        {
            get { 
                if (inputBox.Text == string.Empty )
                    return 0;
                return Convert.ToDouble(inputBox.Text);
            }
            set
            {
                // Clamps into [MinValue, MaxValue] and rounds to 8 decimals before formatting. For
                // example, with limits 0..100, 105 becomes "100"; if the box already shows "100",
                // nothing is written and no event fires. If MinValue exceeds MaxValue, the outer
                // Math.Min makes MaxValue win.
                value = Math.Min(Math.Max(value, fMinValue), fMaxValue);
                string val = string.Format(valueFormat, Math.Round(value, 8));
                if (val.ToString() != inputBox.Text)
                {
                    inputBox.Text = val;
                    if (ValueChanged != null)
                        ValueChanged(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Rounds to Precision places before casting, e.g. 1.23456 with Precision 3 gives 1.235m.
        /// </summary>
        public decimal AsDecimal
        {
            get
            {
                return (decimal)(Math.Round(AsDouble, Precision));
            }
        }
        public string ValueFormat
        {
            get { return valueFormat; }
            // Reformats the current value under the new format. The value is parsed from the text
            // written with the old format, the write is not clamped, and it raises no
            // ValueChanged.
            set {
                if (value != valueFormat)
                {
                    valueFormat = value;
                    inputBox.Text = string.Format(valueFormat, AsDouble);
                }
            }
        }
        public double MaxValue
        {
            get { return fMaxValue; }
            // Tightening a limit immediately pulls the current value inside it through AsDouble,
            // which can raise ValueChanged.
            set { 
                fMaxValue = value;
                if (AsDouble > fMaxValue)
                    AsDouble = fMaxValue;
            }
        }
        public double MinValue
        {
            get { return fMinValue; }
            set {
                fMinValue = value;
                if (AsDouble < fMinValue)
                    AsDouble = fMinValue;
            }
        }
        public Size ValueSize
        {
            get { return inputBox.Size; }
            set { inputBox.Size = value; }
        }

        public int Spacing
        {
            get { return spacing; }
            set
            {
                if (spacing != value)
                {
                    spacing = value;
                    this.Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        public event EventHandler ValueChanged;
        #endregion
        #region Skin Usage
        TouchNumberInputSkin skin;
        /// <summary>
        /// Reassigning the same skin skips ApplySkin; a different, non-null skin restyles every
        /// part.
        /// </summary>
        public TouchNumberInputSkin Skin
        {
            get { return skin; }
            set
            {
                if (skin != value)
                {
                    skin = value;
                    ApplySkin();
                }
            }
        }
        /// <summary>
        /// Pulls bounds, background, caption font and colour, and value text colour from the skin,
        /// then sets up the value-field image and reskins every existing button. Without a skin
        /// nothing changes.
        /// </summary>
        protected void ApplySkin()
        {
            if (Skin == null)
                return;
            Bounds = Skin.RefreshBounds(Bounds, true);
            Skin.ApplyBackground(background);
            caption.Font = skin.Font;
            if (Enabled)
            {
                caption.Color = Skin.TextColor;
            }
            else
            {
                caption.Color = Converter.GetDisabledFontColor(Skin.TextColor);
            }
            inputBox.TextColor = Skin.ValueForeColor;
            // With a skin value image, the text box's own backgrounds are cleared and bkgValue
            // draws the image behind it instead.
            if (Skin.Value != null)
            {
                inputBox.BackgroundTexture = SysImages.Empty;
                inputBox.SelectedBackgroundTexture = SysImages.Empty;
                bkgValue.Image = Skin.Value;
                // Zero dimensions of the input box are filled from the image: a 0x0 box with a
                // 120x40 image becomes 120x40, while an 80x0 box becomes 80x40.
                int bw = inputBox.Width, bh = inputBox.Height;
                if (bw == 0)
                    bw = Skin.Value.SourceImageInfo.Width;
                if (bh == 0)
                    bh = Skin.Value.SourceImageInfo.Height;
                if (bw != inputBox.Width || bh != inputBox.Height)
                    inputBox.Size = new Size(bw, bh);
                bkgValue.Size = inputBox.Size;
                bkgValue.Visible = true;
            }
            else
            {
                bkgValue.Visible = false;
            }
            // A disabled control never shows the value image, whatever the skin says.
            if (!Enabled)
            {
                bkgValue.Visible = false;
            }
            foreach (string key in buttons.Keys)
            {
                ImageButton val = buttons[key];
                if( val != null )
                    ApplySkinForButton(key, val);
            }
        }
        /// <summary>
        /// Every button is created through here so it shares the control's vibrator, current skin
        /// images and focus handling.
        /// </summary>
        protected ImageButton GetNewButtonDef(string key)
        {
            ImageButton ib = new ImageButton();
            ib.Vibrator = this.Vibrator;
            ApplySkinForButton(key, ib);
            ib.FocusChanged += new EventHandler(FocusChangedLocalHandler);
            return ib;
        }
        /// <summary>
        /// Looks the key up lowercased in the skin's button table; a missing entry leaves the
        /// button untouched. The button is sized to the source size of its normal image.
        /// </summary>
        protected void ApplySkinForButton(string bkey, ImageButton ib)
        {
            if (Skin == null)
                return;
            ImageSchema val = null;
            Skin.Buttons.TryGetValue(bkey.ToLower(), out val);
            if (val == null)
                return;
            ib.Image = val.NormalBitmap;
            ib.DisabledImage = val.DisabledBitmap;
            ib.PressedImage = val.FocusedBitmap;
            if( ib.Image != null )
                ib.Size = new Size(ib.Image.SourceImageInfo.Width, ib.Image.SourceImageInfo.Height);
        }
        string skinName;
        /// <summary>
        /// Keeps the container and name, then assigns Skin, which triggers ApplySkin. The explicit
        /// cast throws if the container returns a skin of another type.
        /// </summary>
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            Skin = (TouchNumberInputSkin)SkinContainer.Skin(skinName);
        }
        #endregion
        #region Layout & Focus
        public UniversalSkinContainer SkinContainer;
        #region Layout
        /// <summary>
        /// Tallest enabled button, or 0 with none; OnLayout sizes the value row from it.
        /// </summary>
        protected int MaxButtonsHeight
        {
            get
            {
                int h = 0;
                foreach (ButtonBase b in buttons.Values)
                {
                    h = Math.Max(h, b.Height);
                }
                return h;
            }
        }
        /// <summary>
        /// Computes the block height, the widths of the buttons, caption and input, then the
        /// vertical and horizontal positions, and finally places everything. Each alignment is
        /// applied in turn: caption, then value row, then the LineAligment shift of the whole
        /// block.
        /// </summary>
        protected override void OnLayout()
        {
            int controlHeight  = 0;
            int buttonHeight = MaxButtonsHeight;
            // Centered values share one row with the buttons (e.g. buttons 40 and input 30 give
            // 40); otherwise they stack with a gap (40 + 30 + 5 = 75).
            if (valueLineAligment == Alignment.Center)
                controlHeight = Math.Max(buttonHeight, inputBox.Height);
            else
                controlHeight = buttonHeight + inputBox.Height + spacing;
            // A centered caption shares the row; any other line alignment puts it on its own row
            // above or below.
            if (CaptionLineAligment == Alignment.Center)
            {
                controlHeight = Math.Max(caption.TextSize.Height, controlHeight);
            }
            else
            {
                controlHeight += caption.TextSize.Height + spacing;            
            }
            // Total button strip width including gaps: three 30-pixel buttons with spacing 5 give
            // 90 + 2*5 = 100.
            int wBtns = 0;
            if (buttons.Count > 0)
            {
                wBtns = (buttons.Count - 1) * spacing;
                foreach (ButtonBase bb in buttons.Values)
                {
                    wBtns += bb.Width;
                }
            }
            // Caption width is its text width, widened to the full control width when it has its
            // own row; a positive CaptionWidth overrides both.
            int captionW = caption.TextSize.Width;
            if (captionLineAligment != Alignment.Center)
                captionW = Width;
            if (captionWidth > 0 )
                captionW = captionWidth;
            int inputW = inputBox.Width;
            // An input box with no width takes the leftover space. For example, Width 300, buttons
            // 100 on the same row and a 60-pixel centered caption give 300 - 100 - 65 - 10 = 125.
            if (inputW == 0)
            {
                inputW = Width;
                if (valueLineAligment == Alignment.Center)
                    inputW = inputW - wBtns;
                if (captionLineAligment == Alignment.Center)
                    inputW = inputW - (captionW + spacing);
                inputW = inputW - 2 * spacing;

            }
            int iHorizontalPos = 0, iVerticalPos = 0, iInputVPos = 0, iButtonVPos = 0;
            switch (CaptionAligment)
            {
                case Alignment.Near:
                    iHorizontalPos = spacing;
                    break;
                case Alignment.Far:
                    iHorizontalPos = Width - caption.TextSize.Width - spacing;
                    break;
                case Alignment.Center:
                    iHorizontalPos = (Width - caption.TextSize.Width) / 2;
                    break;
            }
            // Near puts the caption at the top with the input below it; Far puts the caption at
            // the bottom with the input above it; Center centers the caption and starts the input
            // at the caption's vertical midpoint.
            switch (CaptionLineAligment)
            {
                case Alignment.Near:
                    iVerticalPos = spacing;
                    iInputVPos = iVerticalPos + caption.TextSize.Height + spacing;
                    break;
                case Alignment.Far:
                    iVerticalPos = controlHeight - caption.TextSize.Height - spacing;
                    iInputVPos = iVerticalPos - (inputBox.Height + spacing);
                    break;
                case Alignment.Center:
                    iVerticalPos = (controlHeight - caption.TextSize.Height) / 2;
                    iInputVPos = iVerticalPos + caption.TextSize.Height / 2;
                    break;
            }
            int iInputHPos = 0, iBtnVCenter = 0;
            // Sets where the buttons sit relative to the input: Near puts them a gap below it; Far
            // and Center keep them on the input's row. Center also centers shorter buttons inside
            // the input height, e.g. input 30 and buttons 20 give an offset of 5.
            switch (valueLineAligment)
            {
                case Alignment.Near:
                    iButtonVPos = iInputVPos;
                    iInputHPos = (Width - inputW) / 2;
                    iBtnVCenter = iButtonVPos + inputBox.Height + spacing;
                    break;
                case Alignment.Far:
                    iButtonVPos = iInputVPos + buttonHeight + spacing;
                    iInputHPos = (Width - inputW) / 2;
                    iBtnVCenter = iInputVPos;
                    break;
                case Alignment.Center:
                    if (buttonHeight < inputBox.Height)
                    {
                        iButtonVPos = iInputVPos;
                        iBtnVCenter = iInputVPos + (inputBox.Height - buttonHeight) / 2;
                    }
                    else
                    {
                        iButtonVPos = iInputVPos + (buttonHeight - inputBox.Height) / 2;
                        iBtnVCenter = iInputVPos;
                    }
                    iInputHPos = (Width - inputW) / 2;
                    break;
            }
            // Moves the block as a unit: Near by one spacing, Far to the bottom less spacing,
            // Center by half the free height (Height 60 and block 40 gives +10).
            switch (LineAligment)
            {
                case Alignment.Near:
                    iVerticalPos += spacing;
                    iInputVPos += spacing;
                    iButtonVPos += spacing;
                    iBtnVCenter += spacing;
                    break;
                case Alignment.Far:
                    iVerticalPos += Height - controlHeight - spacing;
                    iInputVPos += Height - controlHeight - spacing;
                    iButtonVPos += Height - controlHeight - spacing;
                    iBtnVCenter += Height - controlHeight - spacing;
                    break;
                case Alignment.Center:
                    iVerticalPos += (Height - controlHeight) / 2;
                    iInputVPos += (Height - controlHeight) / 2;
                    iButtonVPos += (Height - controlHeight) / 2;
                    iBtnVCenter += (Height - controlHeight) / 2;
                    break;
            }
            int x = 0;
            // Sums the widths of the plus-side buttons into a negative offset so that group ends
            // at the input's left edge.
            foreach (string bkey in buttons.Keys)
            {
                if (bkey == TouchNumberInputSkin.Add1) { x -= buttons[bkey].Width; }
                if (bkey == TouchNumberInputSkin.Add2) { x -= buttons[bkey].Width; }
                if (bkey == TouchNumberInputSkin.Add3) { x -= buttons[bkey].Width; }
                if (bkey == TouchNumberInputSkin.AddConnector) { x -= buttons[bkey].Width; }
            }
            caption.Bounds = new Rectangle(iHorizontalPos, iVerticalPos, captionW, caption.TextSize.Height);
            inputBox.Bounds = new Rectangle(iInputHPos, iInputVPos, inputW, inputBox.Height);
            bkgValue.Bounds = new Rectangle(iInputHPos, iInputVPos, inputW, inputBox.Height);
            // For example, Add2 and Add1 at 30 each plus a 10-wide connector give x = -70; with
            // the input at 100, Add2 sits at 30, Add1 at 60 and the connector at 90, flush against
            // the input.
            x = iInputHPos + x;
            ButtonBase b=null;
            // The plus side runs outward from largest step to smallest: Add3, Add2, Add1, then the
            // connector nearest the input.
            if( Add3 )
            {
                b = buttons[TouchNumberInputSkin.Add3];
                b.Location = new Point(x, iBtnVCenter);
                x += b.Width;
            }
            if (Add2)
            {
                b = buttons[TouchNumberInputSkin.Add2];
                b.Location = new Point(x, iBtnVCenter);
                x += b.Width;
            }
            if (Add1)
            {
                b = buttons[TouchNumberInputSkin.Add1];
                b.Location = new Point(x, iBtnVCenter);
                x += b.Width;
            }
            if (AddConnector)
            {
                b = buttons[TouchNumberInputSkin.AddConnector];
                b.Location = new Point(x, iBtnVCenter);
            }
            // The minus side starts at the input's right edge and runs connector, Min1, Min2, Min3
            // outward, with buttons flush against each other.
            x = iInputHPos + inputBox.Width;

            if (MinConnector)
            {
                b = buttons[TouchNumberInputSkin.MinusConnector];
                b.Location = new Point(x, iBtnVCenter);
                x += b.Width;
            }
            if (Min1)
            {
                b = buttons[TouchNumberInputSkin.Min1];
                b.Location = new Point(x, iBtnVCenter);
                x += b.Width;
            }
            if (Min2)
            {
                b = buttons[TouchNumberInputSkin.Min2];
                b.Location = new Point(x, iBtnVCenter);
                x += b.Width;
            }
            if (Min3)
            {
                b = buttons[TouchNumberInputSkin.Min3];
                b.Location = new Point(x, iBtnVCenter);
                x += b.Width;
            }
            // The background fills the control; base layout runs only after all children have
            // their bounds.
            background.Bounds = new Rectangle(0, 0, Width, Height);
            base.OnLayout();
        }
        #endregion
        #region Focus
        #region Focus Handling
        /// <summary>
        /// Both focus callbacks refresh the caption font through the shared handler.
        /// </summary>
        public override void OnGotFocus()
        {
            FocusChangedLocalHandler(null, null);
        }
        public override void OnLostFocus()
        {
            FocusChangedLocalHandler(null, null);
            base.OnLostFocus();
        }
        #endregion
        #endregion
        #endregion
        #region ENABLED HANDLING

        /// <summary>
        /// Mirrors Enabled onto the input box and every button, and switches the caption colour and
        /// value image visibility. The base handler runs first, so Enabled already holds the new
        /// state.
        /// </summary>
        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            inputBox.Enabled = Enabled;
            // Enabling clears ReadOnly, so the read-only state set in the constructor lasts only
            // until the first enabled change.
            inputBox.ReadOnly = !Enabled;
            foreach (ImageButton ib in buttons.Values)
            {
                ib.Enabled = Enabled;
                // A disabled button whose disabled image is the same as its normal image is tinted
                // gray so it still looks disabled; otherwise the tint is cleared.
                if (!Enabled && ib.Image == ib.DisabledImage)
                    ib.Color = Color.Gray;
                else
                    ib.Color = Color.Empty;
            }
            if (Enabled)
            {
                if (skin != null)
                    caption.Color = Skin.TextColor;
                // The value image comes back only when the skin actually has one, matching
                // ApplySkin.
                if (skin != null && skin.Value != null)
                    bkgValue.Visible = true;
            }
            else
            {
                if (skin != null)
                    caption.Color=Converter.GetDisabledFontColor(Skin.TextColor);
                bkgValue.Visible = false;
            }
        }
        #endregion
        #region event handling
        protected void ib_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Raised by the Keyboard button's click with that button as sender.
        /// </summary>
        public event EventHandler KeyboardButtonClick;
        #endregion
    }
    /// <summary>
    /// Skin data for the control: the value-field image path and colour, plus one ImageSchema per
    /// button, keyed by the lowercase names that the static fields below also use.
    /// </summary>
    public class TouchNumberInputSkin : UniversalSkin, IXMLLoadedSkin
    {
        string sValue;

        /// <summary>
        /// Any failure resolving the texture yields null, which ApplySkin treats as having no value
        /// image.
        /// </summary>
        public OGLImage Value
        {
            get
            {
                try
                {
                    return fContainer.GetTexture(sValue);
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Reads this element's own attributes after the base skin has loaded, then reads child
        /// elements until an end element. Attribute names are compared case-insensitively, and a
        /// value that fails to parse is ignored, keeping the previous setting.
        /// </summary>
        public override bool LoadFromXML(System.Xml.XmlReader reader, string ImagesPath)
        {
            base.LoadFromXML(reader, ImagesPath);
            reader.MoveToElement();
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name.ToLower().CompareTo("valuecolor") == 0)
                {
                    try
                    {
                        ValueForeColor = Converter.ColorFromString(reader.Value);
                    }
                    catch { }
                }
                else if (reader.Name.ToLower().CompareTo("value") == 0)
                {
                    // The value image path is the images folder path joined directly to the
                    // attribute text.
                    sValue = ImagesPath + reader.Value.ToString();
                }
                else if (reader.Name.ToLower().CompareTo("inputshift") == 0)
                {
                    try
                    {
                        InputShift = Convert.ToInt32(reader.Value);
                    }
                    catch { }
                }
            }
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element
                    && reader.Name.ToLower().StartsWith("button_"))
                {
                    // Strips the 7-character "button_" prefix, so an element named Button_Add1 is
                    // stored under "add1", matching TouchNumberInputSkin.Add1. A second element
                    // with the same key makes Dictionary.Add throw.
                    string key = reader.Name.ToLower().Substring(7);
                    Buttons.Add(key, new ImageSchema());
                    Buttons[key].Container = Container;
                    Buttons[key].LoadFromXML(reader, ImagesPath);
                    // A button with a transparent background inherits the skin's background
                    // colour.
                    if (Buttons[key].BackgroundColor == Color.Transparent)
                        Buttons[key].BackgroundColor = BackgroundColor;
                }
                // Stops on the first end-element node the loop sees, ending this skin's content.
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement) break;
            }
            return true;
        }
        #region Buttons
        public Dictionary<string, ImageSchema> Buttons = new Dictionary<string, ImageSchema>();

        public Color ValueForeColor = Color.White;
        /// <summary>
        /// Shared keys for both the control's button dictionary and the skin's Buttons table; they
        /// are lowercase to match the lowercased XML element names.
        /// </summary>
        public static string
            Add1 = "add1",
            Add2 = "add2",
            Add3 = "add3",
            Min1 = "min1",
            Min2 = "min2",
            Min3 = "min3",
            Keyboard = "keyb",
            AddConnector = "addc",
            MinusConnector = "minc";
        #endregion
        /// <summary>
        /// Parsed from the inputshift attribute; it stays 0 when the attribute is absent or not an
        /// integer.
        /// </summary>
        public int InputShift = 0;
    }
}
