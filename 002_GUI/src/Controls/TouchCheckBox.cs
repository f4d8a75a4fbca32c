/*
 * A check box control drawn from a background, a state image and a caption string. Each layout
 * picks the state image from four textures by Checked and Enabled. The box toggles on a click
 * released inside the image, or on Enter or Space. OnMouseUp records the release point that
 * OnClick then tests. A skin supplies fonts, colors, the background and the four textures, and
 * CheckedChanged fires whenever Checked actually changes, whether from input or from code.
 */
namespace Renderer.Controls
{
    using System;

    using Renderer.Visuals;
    using Renderer.Controls.Base;
    using System.Drawing;
    using Renderer.OGL1Engine;
    using System.Windows.Forms;
    public class TouchCheckBox : NotifyEventControl, IInputEventBehavior
    {
        private ImageVisual checkBoxImage;
        private BkgImageVisual background;
        protected StringVisual stringVisual;
        protected Alignment linealigment = Alignment.Center;
        protected int spacing = 3;
        
        bool isChecked;
        private OGLImage checkedImage;
        private OGLImage uncheckedImage;
        private OGLImage disabledcheckedImage;
        private OGLImage disableduncheckedImage;
        /// <summary>
        /// Release point of the last mouse up, compared in OnClick against the image's rectangle in
        /// screen coordinates.
        /// </summary>
        private Point mousePoint;

        public TouchCheckBox() : base()
        {
            checkBoxImage = new ImageVisual();
            background = new BkgImageVisual();
            this.stringVisual = new StringVisual();
            this.stringVisual.LineMode = LineMode.MultiLine;

            Visuals = new Visual[] { background, checkBoxImage, stringVisual };
        }
        public OGLImage CheckedTexture
        {
            get { return this.checkedImage; }

            set
            {
                // Each texture setter invalidates only when the reference changes; the state image
                // itself is picked again at the next layout.
                if (this.checkedImage != value)
                {
                    this.checkedImage = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }
        public OGLImage UncheckedTexture
        {
            get { return this.uncheckedImage; }

            set
            {
                if (this.uncheckedImage != value)
                {
                    this.uncheckedImage = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }
        public OGLImage CheckedDisabledTexture
        {
            get { return this.disabledcheckedImage; }

            set
            {
                if (this.disabledcheckedImage != value)
                {
                    this.disabledcheckedImage = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }
        public OGLImage UncheckedDisabledTexture
        {
            get { return this.disableduncheckedImage; }

            set
            {
                if (this.disableduncheckedImage != value)
                {
                    this.disableduncheckedImage = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }
        public OGLImage Background
        {
            get { return this.background.Texture; }

            set
            {
                if (this.background.Texture != value)
                {
                    this.background.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }
        protected Alignment aligment;
        public Alignment Aligment
        {
            get
            {
                return aligment;
            }
            set
            {
                if (aligment != value)
                {
                    aligment = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        public Alignment LineAligment
        {
            get
            {
                return linealigment;
            }
            set
            {
                if (linealigment != value)
                {
                    linealigment = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }
        public int Spacing
        {
            get
            {
                return spacing;
            }
            set
            {
                if (spacing != value)
                {
                    spacing = value;
                    Invalidate(InvalidationFlag.Layout);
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
            get { return this.stringVisual.Text; }
            set { this.stringVisual.Text = value; }
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                // Handlers run synchronously before the redraw request, and setting the current
                // value raises nothing.
                if (isChecked != value)
                {
                    isChecked = value;
                    if (CheckedChangedHandlers != null) CheckedChangedHandlers(this, new EventArgs());
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }
        public OGLFont Font
        {
            get { return this.stringVisual.Font; }
            set { this.stringVisual.Font = value; }
        }
        private void InvalidateCheckBox()
        {
            if (Enabled)
                checkBoxImage.Image = Checked ? CheckedTexture : UncheckedTexture;
            else
                checkBoxImage.Image = Checked ? CheckedDisabledTexture : UncheckedDisabledTexture;
            // The image is sized from its source dimensions through ScaledSize.
            checkBoxImage.Size = ScaledSize(checkBoxImage.Image.SourceImageInfo.Width, checkBoxImage.Image.SourceImageInfo.Height);
        }
        protected override void OnLayout()
        {
            this.InvalidateCheckBox();
            int tw, th;
            Size ts = stringVisual.TextSize;
            th = ts.Height;
            // The row height is the taller of the text and the image.
            if (th < checkBoxImage.Height)
                th = checkBoxImage.Height;
            // The row width is image, gap and text. For example, a 20-wide image, spacing 3 and
            // 60-wide text give 83.
            tw = checkBoxImage.Width+spacing + ts.Width;
            int l = 0, t=0;
            switch (this.Aligment)
            {
                case Alignment.Near:
                    break;
                case Alignment.Far:
                    // With Width 200 and a row width of 83, Far gives l = 200 - 83 - 3 = 114,
                    // Center gives (200 - 83) / 2 = 58, and Near leaves 0.
                    l = Width - tw-spacing;
                    break;
                case Alignment.Center:
                    l = (Width - tw) / 2;
                    break;
            }
            l = l + HorizontalMargin;
            switch (this.LineAligment)
            {
                case Alignment.Near:
                    break;
                case Alignment.Far:
                    t = (th - checkBoxImage.Height) / 2;
                    t= Height - th +t; 
                    break;
                case Alignment.Center:
                    // The image is centered within the row, and the row is centered in the
                    // control. With Height 40 and a 20-high row and image, t = 0 + (40 - 20) / 2 =
                    // 10.
                    t = (th - checkBoxImage.Height) / 2;
                    t = (Height - th) / 2 + t;
                    break;
            }
            // The text starts one gap right of the image, using the image width converted back
            // through UnscaleX.
            checkBoxImage.Location = ScaledPoint(l, t); int tl = l+UnscaleX(checkBoxImage.Width)+spacing;
            // The text is centered vertically on the image and extends to the control's right
            // edge.
            int ttop = t + (checkBoxImage.Height - stringVisual.TextSize.Height) / 2;
            stringVisual.Bounds = ScaledRect(tl, ttop, Width - tl, stringVisual.Height);
            this.background.Bounds = new Rectangle(0, 0, Width, Height);
            base.OnLayout();
        }
        //VisualEvents
        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            // Without a skin, the text color is left as it is.
            if (Skin == null)
                return;
            if (Enabled)
                stringVisual.Color = Skin.TextColor;
            else
                stringVisual.Color = Converter.GetDisabledFontColor(Skin.TextColor);
        }
        public override void OnGotFocus()
        {
            base.OnGotFocus();
            stringVisual.Font = Skin.FocusedFont;
        }
        public override void OnLostFocus()
        {
            stringVisual.Font = Skin.Font;
            base.OnLostFocus();
        }
        //VisualEvents
        //TouchEvents
        private EventHandler CheckedChangedHandlers;
        public event EventHandler CheckedChanged
        {
            add { CheckedChangedHandlers += value; }
            remove { CheckedChangedHandlers -= value; }
        }
        //TouchEvents

        public override void OnMouseUp(MouseUpEventArgs e)
        {
            // draw once and reset timer
            e.AllowDoubleClick = false;
            // OnClick uses this point to decide whether the release landed on the image.
            mousePoint = e.UpPosition;
            base.OnMouseUp(e);
        }
        protected override void OnClick()
        {
            if (this.Enabled)
            {
                Rectangle br = ToScreenBounds();
                // The image's rectangle in screen coordinates: the control's screen origin plus
                // the image location and size.
                Rectangle r = new Rectangle(br.X + checkBoxImage.Location.X,br.Y + checkBoxImage.Location.Y,checkBoxImage.Size.Width,checkBoxImage.Size.Height);
                if (r.Contains(mousePoint))
                {
                    this.Checked = !this.Checked;
                }
            }
            // The base click handling runs whether or not the box toggled, including while
            // disabled.
            base.OnClick();
        }

        #region IInputEventBehavior Members

        public void OnKeyDown(KeyEventArgs e)
        {
            
        }

        public void OnKeyUp(KeyEventArgs e)
        {
            
        }

        public void OnKeyPress(KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '\r':
                case ' ':
                    // Enter and Space are marked handled even while disabled, but toggle only when
                    // enabled; other keys are left unhandled.
                    e.Handled = true;
                    if (this.Enabled)
                        this.Checked = !this.Checked;
                    break;
            }
        }
        #endregion
        TouchCheckBoxSkin skin=null;
        public TouchCheckBoxSkin Skin
        {
            set
            {
                // Reapplies only when the reference changes.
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
            this.Bounds = Skin.RefreshBounds(this.Bounds, true);
            this.Skin.ApplyBackground(this.background);
            Font = skin.Font;
            if (Enabled)
                stringVisual.Color = Skin.TextColor;
            else
                stringVisual.Color = Converter.GetDisabledFontColor(Skin.TextColor);
            
            // The textures are assigned through their setters, so each changed texture requests a
            // texture invalidation.
            this.CheckedTexture =skin.Checked;
            this.UncheckedTexture = skin.Unchecked;
            this.CheckedDisabledTexture = skin.DisabledChecked;
            this.UncheckedDisabledTexture = skin.Disabled;

        }
        string skinName;
        public UniversalSkinContainer SkinContainer = null;
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            // The explicit cast throws InvalidCastException if the named skin is of another type.
            Skin = (TouchCheckBoxSkin)SkinContainer.Skin(skinName);
        }
    }
    
}
