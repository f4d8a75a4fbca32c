/*
 * A lister header row of fixed height, drawing a gradient background under centred single-line
 * text that ends in an ellipsis when it does not fit. The Text and Color setters raise
 * invalidation flags. OnLayout rebuilds the gradient and the bounds only when their flags are set,
 * but copies the text on every pass. OnSizeChanged pins the height to DefaultHeaderHeight.
 */
using Renderer.Controls.Classes;
using Renderer.Controls.Base;
using Renderer.Visuals;
using System.Drawing;
using Renderer.OGL1Engine;
using Renderer.Utils;

namespace Renderer.Controls
{
    /// <summary>
    /// Represents the header in a lister.
    /// </summary>
    public class ItemHeader : ItemBase
    {
        /// <summary>
        /// Unscaled units. SetTextBounds scales them through Scale and ScaledRect.
        /// </summary>
        public const int DefaultHeaderHeight = 32;

        BackgroundVisual background;
        StringVisual stringVisual;
        Color color;
        string text = string.Empty;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ItemHeader()
        {
            background = new BackgroundVisual();
            stringVisual = new StringVisual()
            {
                Color = Color.White,
                CharSpace = 2,
                Alignment = Alignment.Center,
                LineAlignment = Alignment.Center,
                LineMode = LineMode.SingleLineEndElipsis,
            };
            // The initial colors come from the Skin. ApplySkin later resets Color from the new
            // skin.
            this.TextColor = Skin.TextColor;
            color = Skin.BackgroundColor;

            this.Visuals = new Visual[] { background, stringVisual };

            // Assigns the size field directly, with width 0, instead of going through the Size
            // property.
            this.size = new Size(0, DefaultHeaderHeight);
        }

        #region Properties
        public string Text
        {
            get { return this.text; }
            set { if (this.text != value) { this.text = value; Invalidate(InvalidationFlag.Text); } }
        }
        public Color Color
        {
            get { return this.color; }
            set { if (color != value) { color = value; Invalidate(InvalidationFlag.Color); } }
        }
        #endregion

        #region Method(s)

        protected override void OnSizeChanged()
        {
            // Any other height is replaced while the width is kept, so 100x50 becomes 100x32. The
            // return skips the base notification for the rejected size.
            if (this.Height != DefaultHeaderHeight)
            {
                this.Size = new Size(this.Size.Width, DefaultHeaderHeight);
                return;
            }
            base.OnSizeChanged();
        }

        private void SetTextBounds()
        {
            this.background.Size = Scale(Size);
            // Insets the text by 2 units on each side, so a 200x32 header gets text bounds of (2,
            // 2, 196, 28) before scaling.
            this.stringVisual.Bounds = ScaledRect(2, 2, Width - 4, Height - 4);
        }
        protected override void OnLayout()
        {
            // The gradient is recomputed only when Color was invalidated.
            if ((this.InvalidationMask & InvalidationFlag.Color) != 0)
                this.background.Colors = Renderer.Utils.ColorUtil.CreateGradientColor(color);
            // The text is assigned on every layout, whether or not the Text flag is set.
            stringVisual.Text = text;
            if (CheckFlag(InvalidationFlag.TextColor))
                this.stringVisual.Color = TextColor;
            if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Margin))
            {
                this.SetTextBounds();
            }
            base.OnLayout();
        }

        protected override void ApplySkin()
        {
            base.ApplySkin();
            this.Color = Skin.BackgroundColor;
        }
        #endregion
    }
}
