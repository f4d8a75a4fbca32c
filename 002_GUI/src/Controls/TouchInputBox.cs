/*
 * Captioned single-line input. It draws a background and a caption visual and holds an inner
 * TextBox as its only sub-control. Text, SelectAll, Focus, Enabled and Vibrator are passed through
 * to that inner box. Assigning a skin, directly or through SetSkinInfo, sets fonts, colours, the
 * input height and the control's own bounds. Layout first places the caption above, below or
 * beside the field. It then aligns the caption horizontally and finally places the field
 * vertically in the space left over. Focus changes on the inner box swap the caption between the
 * skin's focused and normal fonts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Renderer.OGL1Engine;
using Renderer.Visuals;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;

namespace Renderer.Controls
{
    /// <summary>
    /// Captioned one-line text field: a caption and an inner <see cref="TextBox"/>
    /// </summary>
    public class TouchInputBox : NotifyEventControl
    {
        protected ControlCollection subControls;

        BkgImageVisual background;
        StringVisual caption;
        TextBox inputBox;

        /// <summary>
        /// Defaults: caption above the field, left-aligned, with the field centred vertically in
        /// the remaining area.
        /// </summary>
        protected Alignment captionLineAligment = Alignment.Near, captionAligment = Alignment.Near, linealigment = Alignment.Center;
        /// <summary>
        /// One margin, in pixels, used around and between every part and in the derived input and
        /// control heights.
        /// </summary>
        protected int spacing = 5;

        public TouchInputBox()
            : base()
        {
            subControls = new ControlCollection(this);
            background = new BkgImageVisual();
            caption = new StringVisual();
            caption.LineMode = LineMode.SingleLine;
            Visuals = new Visual[] { background, caption };

            inputBox = new TextBox();
            // SubControls returns subControls, so this registers the inner box as the control's
            // child.
            SubControls.Add(inputBox);
            inputBox.FocusChanged += new EventHandler(FocusChangedLocalHandler);
        }

        private void FocusChangedLocalHandler(object sender, EventArgs e)
        {
            // Before a skin is assigned, inner focus changes are dropped entirely, including the
            // OnFocusChanged notification.
            if (Skin == null) return;
            caption.Font = inputBox.HasFocus ? Skin.FocusedFont : Skin.Font;
            OnFocusChanged();
        }

        protected internal override IList<Control> SubControls
        {
            get { return subControls; }
        }

        /// <summary>
        /// The vibrator is copied to the inner box so that both react the same way.
        /// </summary>
        public override WindowsMobile.Led.Vibration Vibrator
        {
            get { return base.Vibrator; }
            set
            {
                base.Vibrator = value;
                inputBox.Vibrator = value;
            }
        }

        public string Text
        {
            get { return inputBox.Text; }
            set { inputBox.Text = value; }
        }

        public string CaptionText
        {
            get { return caption.Text; }
            // Unlike the alignment setters, this one relayouts on every assignment because the
            // caption size drives all positions.
            set
            {
                caption.Text = value;
                Invalidate(InvalidationFlag.Layout);
            }
        }

        public Alignment CaptionAligment
        {
            get { return captionAligment; }
            set
            {
                if (captionAligment != value)
                {
                    captionAligment = value;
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
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }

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

        public void SelectAll()
        {
            inputBox.SelectAll();
        }

        /// <summary>
        /// The keys go to the inner text field
        /// </summary>
        public override void Focus()
        {
            // Base Focus is not called; keyboard focus goes straight to the inner text box.
            inputBox.Focus();
        }

        #region Skin Usage
        TouchInputBoxSkin skin;
        public TouchInputBoxSkin Skin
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
        /// Reads the skin through both the property and the field. Callers reach it only when the
        /// skin value changes.
        /// </summary>
        protected void ApplySkin()
        {
            Skin.ApplyBackground(background);
            caption.Font = skin.Font;
            caption.Color = Enabled ? Skin.TextColor : Converter.GetDisabledFontColor(Skin.TextColor);
            inputBox.Font = Skin.InputFont;
            inputBox.TextColor = Skin.InputForeColor;
            // Input textures are only replaced when the skin has an input background; otherwise
            // the box keeps its previous textures.
            if (Skin.InputBackground != null)
            {
                inputBox.BackgroundTexture = Skin.InputBackground;
                inputBox.SelectedBackgroundTexture = Skin.InputSelectedBackground;
            }
            // Example: a font CharHeight of 20 with spacing 5 gives a 30-pixel input.
            inputBox.Height = Skin.InputFont.CharHeight + 2 * spacing;
            Rectangle bounds = Skin.RefreshBounds(Bounds, true);
            // A zero skin height is replaced by margin, caption, margin, input, margin; a caption
            // of 18 and input of 30 give 18 + 30 + 15 = 63.
            if (bounds.Height == 0)
                bounds.Height = caption.TextSize.Height + inputBox.Height + 3 * spacing;
            Bounds = bounds;
            Invalidate(InvalidationFlag.Appearance);
        }

        string skinName;
        public UniversalSkinContainer SkinContainer;
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            // The container entry must be a TouchInputBoxSkin, or the cast throws
            // InvalidCastException.
            Skin = (TouchInputBoxSkin)SkinContainer.Skin(skinName);
        }
        #endregion

        #region Layout
        /// <summary>
        /// Example with Height 63, caption 18 high and input 30: Near puts the caption at 5 and the
        /// area at 28, 30 high, so the field sits at 28. Far puts the caption at 40 and the field
        /// at 5. Center puts the caption at 22 and the field at 5 + (53 - 30)/2 = 16.
        /// </summary>
        protected override void OnLayout()
        {
            Size textSize = caption.TextSize;
            int inputTop = spacing, inputLeft = spacing, inputHeight = inputBox.Height;
            int captionTop = spacing, captionLeft = spacing;
            int areaTop = spacing, areaHeight = Height - 2 * spacing;

            switch (captionLineAligment)
            {
                case Alignment.Near:
                    // caption above the field
                    captionTop = spacing;
                    areaTop = captionTop + textSize.Height + spacing;
                    areaHeight = Height - areaTop - spacing;
                    break;
                case Alignment.Far:
                    // caption below the field
                    captionTop = Height - textSize.Height - spacing;
                    areaHeight = captionTop - 2 * spacing;
                    break;
                case Alignment.Center:
                    // caption beside the field
                    captionTop = (Height - textSize.Height) / 2;
                    // The field starts right after the caption text plus one margin on each side.
                    inputLeft = spacing + textSize.Width + spacing;
                    break;
            }

            // A caption beside the field stays at the left margin, so CaptionAligment has no
            // effect in that case.
            if (captionLineAligment != Alignment.Center)
            {
                switch (captionAligment)
                {
                    case Alignment.Near:
                        captionLeft = spacing;
                        break;
                    case Alignment.Far:
                        captionLeft = Width - textSize.Width - spacing;
                        break;
                    case Alignment.Center:
                        captionLeft = (Width - textSize.Width) / 2;
                        break;
                }
            }

            switch (linealigment)
            {
                case Alignment.Near:
                    inputTop = areaTop;
                    break;
                case Alignment.Far:
                    inputTop = areaTop + areaHeight - inputHeight;
                    break;
                case Alignment.Center:
                    inputTop = areaTop + (areaHeight - inputHeight) / 2;
                    break;
            }

            caption.Bounds = new Rectangle(captionLeft, captionTop, textSize.Width, textSize.Height);
            // The field stretches from its left edge to one margin short of the control's right
            // edge.
            inputBox.Bounds = new Rectangle(inputLeft, inputTop, Width - inputLeft - spacing, inputHeight);
            background.Bounds = new Rectangle(0, 0, Width, Height);
            base.OnLayout();
        }
        #endregion

        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            // Enabled is passed to the inner box; the caption colour is recomputed only when a
            // skin exists.
            inputBox.Enabled = Enabled;
            if (Skin != null)
                caption.Color = Enabled ? Skin.TextColor : Converter.GetDisabledFontColor(Skin.TextColor);
        }
    }
}
