using Renderer.Controls.Base;
using Renderer.OGL1Engine;
using Renderer.Visuals;

namespace Renderer.Controls
{
    using System.Drawing;
    /// <summary>
    /// Button drawn by its images (normal, pressed, disabled) with an optional icon over them.
    /// </summary>
    public class ImageButton : ButtonBase
    {
        private ImageVisual image;
        private ImageVisual icon;
        private OGLImage normalImage;
        private OGLImage pressedImage;
        private OGLImage disabledImage;

        /// <summary>
        /// Constructor of the image button
        /// </summary>
        public ImageButton()
        {
            image = new ImageVisual();
            icon = new ImageVisual();
            Visuals = new Visual[] { image, icon };
            NotifyLongMouseDown = false;
            // Default size. ApplySkin replaces it with the skin size or the normal image size.
            Size = new Size(64, 64);
        }

        /// <summary>
        /// Gets or sets the image of the button in its normal state
        /// </summary>
        public OGLImage Image
        {
            get { return normalImage; }
            set
            {
                if (normalImage != value)
                {
                    normalImage = value;
                    Invalidate(InvalidationFlag.Texture | InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets or sets the image of the button while it is pressed or down
        /// </summary>
        public OGLImage PressedImage
        {
            get { return pressedImage; }
            set
            {
                if (pressedImage != value)
                {
                    pressedImage = value;
                    Invalidate(InvalidationFlag.Texture | InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets or sets the image of the button while it is disabled
        /// </summary>
        public OGLImage DisabledImage
        {
            get { return disabledImage; }
            set
            {
                if (disabledImage != value)
                {
                    disabledImage = value;
                    Invalidate(InvalidationFlag.Texture | InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets or sets the icon drawn in the middle of the button
        /// </summary>
        public OGLImage Icon
        {
            // The icon lives directly on its visual. The three state images are stored here and
            // only one is chosen in OnLayout.
            get { return icon.Image; }
            set
            {
                if (icon.Image != value)
                {
                    icon.Image = value;
                    Invalidate(InvalidationFlag.Texture | InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color the images are drawn with
        /// </summary>
        public Color Color
        {
            // Tints only the state image; the icon has its own IconColor.
            get { return image.Color; }
            set
            {
                if (image.Color != value)
                {
                    image.Color = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color the icon is drawn with
        /// </summary>
        public Color IconColor
        {
            get { return icon.Color; }
            set
            {
                if (icon.Color != value)
                {
                    icon.Color = value;
                    Invalidate(InvalidationFlag.Color);
                }
            }
        }

        /// <summary>
        /// Called when <see cref="ButtonBase.IsPressed"/> changes
        /// </summary>
        protected override void OnPressedChanged()
        {
            // The pressed state can select a different image, so the layout has to run again.
            Invalidate(InvalidationFlag.Appearance);
            base.OnPressedChanged();
        }

        /// <summary>
        /// Called when new layout is inwork
        /// </summary>
        protected override void OnLayout()
        {
            // Precedence is disabled, then pressed/down, then normal. A missing state image falls
            // back to the normal image, which may itself be null.
            OGLImage current = normalImage;
            if (!Enabled && disabledImage != null)
                current = disabledImage;
            else if (IsDownOrPressed && pressedImage != null)
                current = pressedImage;
            image.Image = current;
            image.Bounds = new Rectangle(0, 0, Width, Height);

            // The icon keeps its source pixel size and is centered. Example: a 32x24 icon on a
            // 64x64 button sits at (16,20). An icon larger than the button gets negative offsets.
            if (icon.Image != null)
            {
                int w = icon.Image.SourceImageInfo.Width;
                int h = icon.Image.SourceImageInfo.Height;
                icon.Bounds = new Rectangle((Width - w) / 2, (Height - h) / 2, w, h);
            }
            base.OnLayout();
        }

        protected override void ApplySkin()
        {
            base.ApplySkin();
            this.Image = this.Skin.NormalBitmap;
            // The skin's focused bitmap serves as the pressed image.
            this.PressedImage = this.Skin.FocusedBitmap;
            this.DisabledImage = this.Skin.DisabledBitmap;
            // A skin without an icon leaves any icon already set.
            if (this.Skin.Icon != null)
                this.Icon = this.Skin.Icon;
            // Size comes from the skin when both of its dimensions are positive, otherwise from
            // the normal image's source size. With neither, the size is left unchanged.
            if (this.Skin.Height > 0 && this.Skin.Width > 0)
                this.Size = new Size(this.Skin.Width, this.Skin.Height);
            else if (this.Image != null)
                this.Size = new Size(this.Image.SourceImageInfo.Width, this.Image.SourceImageInfo.Height);
        }
    }
}
