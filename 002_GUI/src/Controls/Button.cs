/*
 * Draws a button from three visuals: a background, an optional icon and a text string. Property
 * setters store into those visuals or fields and mark the control invalid with a flag for what
 * changed. OnLayout later reads the flags, rebuilds the background colors and their 180-degree
 * flip while the button is down or pressed, and places icon and text according to IconAligment.
 * Skins go through ApplySkin, which copies color, bitmap, font, icon, size and location from the
 * ButtonBaseSkin.
 */
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Visuals;

namespace Renderer.Controls
{
    using System;
    using System.Drawing;
    /// <summary>
    /// Standard round corner button with optional text and icon.
    /// </summary>
   [Behaviors(typeof(MouseBehavior), typeof(MouseHoverFocusBehavior), typeof(KeyFocusBehavior))]

    [SerializeData()]
    public class Button : ButtonBase,IContextMenuBehavior
    {
        /// <summary>
        /// Created once in the constructor and reused; Font, Text, Style and Texture read and write
        /// these visuals directly.
        /// </summary>
        private BackgroundVisual background;
        private StringVisual visualText;
        /// <summary>
        /// Base color from which SetBgColor derives the background's color set.
        /// </summary>
        private Color color;

        /// <summary>
        /// The corner radius of the background separate from bitmap see <see cref="Texture"/>
        /// </summary>
        public const int ButtonCornerRadius = 18;

        /// <summary>
        /// Constructor the standard button class
        /// </summary>
        public Button()
        {
            background = new BackgroundVisual();
            icon = new ImageVisual();
            visualText = new StringVisual();

            Alpha = 255;
            // The control's visual set is exactly these three instances, so the fields and what
            // gets rendered are the same objects.
            Visuals = new Visual[] { background, icon, visualText };
            // Default text color and color for robustness.
            TextColor = Color.Yellow;
            // Assigned through the property so the Color invalidation flag is raised and the first
            // layout builds the background colors.
            Color = Color.YellowGreen;
            IconAligment = Alignment.Near;



        }
        /// <summary>
        /// Gets or sets the font used for this button
        /// </summary>
        public OGLFont Font
        {
            get
            {
                return visualText.Font;
            }

            set
            {
                // Compared first so assigning the same font does not trigger another layout.
                if (this.Font != value)
                {
                    visualText.Font = value;
                    Invalidate(InvalidationFlag.Appearance);
                }

            }
        }
        /// <summary>
        /// Gets or sets a text that is showing in the button . <see cref="OGLImage"/> will inherit TextColor from <see cref="ButtonBase"/>
        /// </summary>
        [SerializeData()]
        public string Text
        {
            get
            {
                return visualText.Text;
            }

            set
            {
                // No equality check here: every assignment raises TextChanged and requests a text
                // invalidation.
                visualText.Text = value;
                OnTextChanged();
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="RenderStyle"/> used to create this button, This will effect of how color will be rendererd
        /// </summary>
        public RenderStyle Style
        {
            get
            {
                return background.Style;
            }
            set
            {
                if (Style != value)
                {
                    background.Style = value;
                    // Style only chooses the color set, so a color invalidation is enough for
                    // SetBgColor to rebuild it.
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }


        bool shadowedText;


        /// <summary>
        /// Is true if drawn text should contain shadow
        /// </summary>
        public bool ShadowedText
        {
            get { return shadowedText; }
            set
            {
                if (shadowedText != value)
                {
                    shadowedText = value;
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="OGLImage"/> that is used as a background for this button
        /// </summary>
        public OGLImage Texture
        {
            get
            {
                return background.Texture;
            }
            set
            {
                if (background.Texture != value)
                {
                    background.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }

        ImageVisual icon;
        /// <summary>
        /// Optional icon image
        /// </summary>
        public OGLImage Icon
        {
            get { return icon.Image; }
            set
            {
                if (icon.Image != value)
                {
                    icon.Image = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }

        /// <summary>
        /// Icon image alignment
        /// </summary>
        public Alignment IconAligment
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color of the button, default is Color.YellowGreen
        /// </summary>
        [SerializeData()]
        public Color Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    color = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        protected virtual void SetBgColor()
        {
            Color col = color;

            // Plastic style gets plastic colors; every other style falls back to chrome colors.
            background.Colors = Style == RenderStyle.Plastic ? ColorUtil.CreatePlasticColors(col) : ColorUtil.CreateChromeColors(col);
            // The background is flipped only while down or pressed and enabled, giving the pushed
            // look; a null list removes the flip.
            background.Transformations = IsDownOrPressed && Enabled ? flipTransformation : null;
            background.Invalidate();
        }

        /// <summary>
        /// One array shared by every Button, so changing its contents would affect all of them.
        /// </summary>
        private static readonly Transformation[] flipTransformation = new Transformation[]
		                                                             	{
		                                                             		new RotateTransform
		                                                             			{
		                                                             				Angle = RotateTransform.Degree180,
		                                                             				Axis = RotateAxis.XAxis
		                                                             			}
		                                                             	};
        /// <summary>
        /// Called when <see cref="ButtonBase.IsPressed"/> changes
        /// </summary>
        protected override void OnPressedChanged()
        {
            // Rebuilding here applies or removes the flip as soon as the press state changes,
            // before the PressedChanged listeners run.
            SetBgColor();

            base.OnPressedChanged();
        }
        /// <summary>
        /// Occurs when textchanges
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// Called when text changes
        /// </summary>
        protected virtual void OnTextChanged()
        {
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);

            Invalidate(InvalidationFlag.Text);
        }

        /// <summary>
        /// Called when new layout is inwork
        /// </summary>
        protected override void OnLayout()
        {
            
            // Copied on every layout because the ShadowedText setter only invalidates.
            visualText.Shadowed = shadowedText;

            // Colors and flip are rebuilt only when one of these flags is pending; Enabled is
            // included because it also decides the flip.
            if (CheckFlag(InvalidationFlag.Color | InvalidationFlag.Enabled |
                          InvalidationFlag.Appearance | InvalidationFlag.Layout))
                SetBgColor();

            // The text area is 12 units narrower and 4 units shorter than the button, converted to
            // scaled units.
            visualText.Size = Control.ScaledSize(Width - 12, Height - 4);
            background.Size = Scale(Size);

            visualText.Visible = !String.IsNullOrEmpty(Text);

            // Disabled buttons draw text as a blend, weighted by 128, of the button color and the
            // skin's text color instead of TextColor.
            visualText.Color = Enabled ? TextColor : ColorUtil.AlphaBlendColor(color, Skin.TextColor, 128);
            Size textSize = Unscale(visualText.TextSize);
            // An empty string counts as zero size, so the centering math treats the text as
            // absent.
            int actualWidth = visualText.Text == "" ? 0 : textSize.Width;
            int actualHeight = visualText.Text == "" ? 0 : textSize.Height;

            // Text offset while down or pressed, to look pushed in; the Far case applies it only
            // vertically.
            int dxy = IsDownOrPressed ? Scale(2) : 0;

            
            if (icon.Image != null)
            {
                int iconWidth = icon.Image.SourceImageInfo.Width;
                switch (IconAligment)
                {
                    // The icon sits 5 units from the left edge, vertically centered, and the text
                    // is centered in the space right of the icon. Example: width 200, icon 32
                    // wide, text 80 wide, not pressed: x = 32 + (200 - 32 - 80) / 2 = 76.
                    case Alignment.Near:
                        /***|-----------|
                         *   | **  text  |
                         *   |-----------|
                         */
                        icon.Bounds = new Rectangle(5, (Height-icon.Image.SourceImageInfo.Height)/2, icon.Image.SourceImageInfo.Width, icon.Image.SourceImageInfo.Height);
                        visualText.Location = Control.ScaledPoint(
                        iconWidth + ((Size.Width - iconWidth - actualWidth)/2) + dxy,
                        (Size.Height - actualHeight)/2 + dxy);
                        break;
                    
                    case Alignment.Far:
                        /***|-----------|
                        *  | text   **  |
                        *  |-----------|
                        */
                        icon.Bounds = new Rectangle(Width - icon.Image.SourceImageInfo.Width - 5,(Height - icon.Image.SourceImageInfo.Height)/2, icon.Image.SourceImageInfo.Width, icon.Image.SourceImageInfo.Height);
                        // The text's right edge ends where the icon begins (Width - iconWidth -
                        // 5), with no horizontal press offset.
                        visualText.Location = Control.ScaledPoint(Size.Width - iconWidth - actualWidth-5,
                        (Size.Height - actualHeight)/2 + dxy);
                        break;
                    
                    // Icon and text are stacked with a 5-unit gap and the block is centered
                    // vertically. Example: height 100, icon 40, text 20: block 40 + 5 + 20 = 65, y
                    // = 17, icon at 17, text at 17 + 40 + 5 = 62. With no text only the icon
                    // height is centered.
                    case Alignment.Center:
                        /***|-----------|
                        *  |     **    |
                        *  |  text     |
                        *  |-----------|
                        */
                        int y = icon.Image.SourceImageInfo.Height;
                        if (actualHeight > 0)
                            y += 5 + actualHeight;

                        y = (Height - y) / 2;

                        icon.Bounds = new Rectangle((Width - icon.Image.SourceImageInfo.Width) / 2,
                            y,
                            icon.Image.SourceImageInfo.Width,
                            icon.Image.SourceImageInfo.Height);

                        visualText.Location = Control.ScaledPoint((Size.Width - actualWidth)/2 + dxy,
                            y + icon.Image.SourceImageInfo.Height + 5);
                     break;
                        
                }
            }
            else
                visualText.Location = Control.ScaledPoint((Size.Width - actualWidth)/2 + dxy,
                    (Size.Height - actualHeight)/2 + dxy);
        }


        public override void PreLoad()
        {

            // The text visual is prepared before the base PreLoad runs.
            visualText.PreLoad();
            base.PreLoad();
        }

        public ContextMenu ContextMenu
        {
            get;
            set;
        }


        public override Renderer.Controls.Base.ButtonBaseSkin Skin
        {
            get
            {
                return base.Skin;
            }
            set
            {
                // The base setter already calls ApplySkin when the skin changes; this calls it
                // again unconditionally, so assigning even the same skin reapplies all its
                // settings.
                base.Skin = value;
                ApplySkin();
            }
        }
        protected override void ApplySkin()
        {
            base.ApplySkin();
            // The base call sets TextColor first; the rest then go through property setters, each
            // raising its own invalidation.
            this.Color = this.Skin.BackgroundColor;

            this.Texture = this.Skin.NormalBitmap;
            this.Font = this.Skin.Font;
            this.Icon = this.Skin.Icon;
            // Width and height both 0 mean the button takes its size from the background bitmap,
            // if there is one.
            if (this.Skin.Height == 0 && this.Skin.Width == 0)
            {
                if (this.Texture != null)
                    this.Size = new Size(this.Texture.SourceImageInfo.Width, this.Texture.SourceImageInfo.Height);
            }
            // Both values positive sets an explicit size; a mixed or negative pair leaves the size
            // untouched.
            if (this.Skin.Height > 0 && this.Skin.Width > 0)
            {
                this.Size = new Size(this.Skin.Width, this.Skin.Height);
            }
            // Location is applied only when both coordinates are zero or more; -1 or lower leaves
            // it unchanged.
            if(this.Skin.X>-1 && this.Skin.Y > -1)
                this.Location = new Point(this.Skin.X, this.Skin.Y);

            Invalidate(InvalidationFlag.Appearance);
        }
    }
}
