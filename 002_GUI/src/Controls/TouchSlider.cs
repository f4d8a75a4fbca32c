using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Core;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Visuals;

namespace Renderer.Controls
{
    #region TouchSlider

    /// <summary>
    /// Very basic implementation of control used to select numeric values
    /// </summary>
    public class TouchSlider : NotifyEventControl, IInputEventBehavior, IScrollEventBehavior
    {
        #region members

        private BkgImageVisual background;
        private BackgroundVisual slidebkg;
        private SlideValueVisual slideval;
        private Renderer.Visuals.StringVisual caption, leftstring, rightstring;

        protected Alignment captionAligment;                            // where the caption is placed (Alignment), default top
        protected Alignment captionLineAligment = Alignment.Center;     // where the caption is placed (Alignment) versus the line-slider element, default center
        protected Alignment linealigment = Alignment.Center;            // where the line-slider element is placed (Alignment), default center
        protected int spacing = 5;                                      // spacing between elements (px), default 5
        protected int hmargin;                                          // horizontal margin (px), default 0
        protected int captionWidth;                                     // width of caption (px)
        protected int leftWidth;                                        // width of left string value (px), default 0
        protected int rightWidth;                                       // width of right string value (px), default 0
        protected int sliderValueShift;                                 // shift of the slider value compared to the background (px)
        protected double maxValue = 100;                                // maximal value of the slider, default 100
        protected double minValue;                                      // minimal value of the slider, default 0
        protected int maxRightValueWidth;
        protected double currentValue = 100;                            // current value, default 100
        protected string valueFormat = "";                              // the format of the text displayed at the right of the slider-line, default string.empty
        protected double step = 1;                                      // the unit by which value is changed, default 1
        public UniversalSkinContainer SkinContainer;

        private TouchSliderSkin skin;
        private string skinName;

        #endregion

        public TouchSlider()
        {
            background = new BkgImageVisual();
            // The default heights of 23 and 21 px stay until a skin with textures replaces them.
            slidebkg = new BackgroundVisual
            {
                Size = new Size(1, 23),
                Colors = Renderer.Utils.ColorUtil.SingleColor(Color.White)
            };
            slideval = new SlideValueVisual
            {
                Size = new Size(1, 21),
                Colors = Renderer.Utils.ColorUtil.SingleColor(Color.White)
            };
            caption = new Renderer.Visuals.StringVisual();
            leftstring = new Renderer.Visuals.StringVisual();
            rightstring = new Renderer.Visuals.StringVisual();

            Visuals = new Visual[] { background, caption, leftstring, rightstring, slidebkg, slideval };
        }

        #region background

        /// <summary>
        /// Backgorund of the TouchSlider control
        /// </summary>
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
        /// Background of the slider-line element
        /// </summary>
        public OGLImage SlideBackground
        {
            get { return slidebkg.Texture; }
            set
            {
                if (slidebkg.Texture != value)
                {
                    slidebkg.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }

        /// <summary>
        /// Moving element of slider-line
        /// </summary>
        public OGLImage SlideValue
        {
            get { return slideval.Texture; }
            set
            {
                if (slideval.Texture != value)
                {
                    slideval.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                }
            }
        }

        #endregion

        #region alignment

        /// <summary>
        /// Gets or sets the aligment of the caption label
        /// </summary>
        public Alignment CaptionAligment
        {
            get
            {
                return captionAligment;
            }
            set
            {
                if (captionAligment != value)
                {
                    captionAligment = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }

        /// <summary>
        /// Gets or sets the aligment of the caption label versus the slider element
        /// </summary>
        public Alignment CaptionLineAligment
        {
            get
            {
                return captionLineAligment;
            }
            set
            {
                if (captionLineAligment != value)
                {
                    captionLineAligment = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }

        /// <summary>
        /// Gets or sets the aligment of the slider on the vertical axis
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

        /// <summary>
        /// Gets or sets the spacing between the elements of the slider-control
        /// </summary>
        public int Spacing
        {
            get { return spacing; }
            set
            {
                if (spacing != value)
                {
                    spacing = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal margin of the slider-control
        /// </summary>
        public int HorizontalMargin
        {
            get { return hmargin; }
            set
            {
                if (hmargin != value)
                {
                    hmargin = value;
                    Invalidate(InvalidationFlag.Layout);
                }
            }
        }

        #endregion

        #region strings

        /// <summary>
        /// Gets or sets the text of the caption label
        /// </summary>
        public string CaptionText
        {
            get { return caption.Text; }
            set { caption.Text = (value); }
        }

        /// <summary>
        /// Gets or sets the text of the margin label placed left of the slider element
        /// </summary>
        public string LeftMarginText
        {
            get
            {
                return leftstring.Text;
            }
            set
            {
                leftstring.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the text of the margin label placed right of the slider element
        /// </summary>
        public string RightMarginText
        {
            get
            {
                return rightstring.Text;
            }
            set
            {
                rightstring.Text = value;
            }
        }

        #endregion

        #region fonts

        /// <summary>
        /// Gets or sets the font of the caption label of the contrtol
        /// </summary>
        public OGLFont CaptionFont
        {
            get { return caption.Font; }
            set { caption.Font = value; }
        }

        /// <summary>
        /// Gets or sets the font of the margin labels of the control
        /// </summary>
        public OGLFont MarginFont
        {
            get
            {
                return leftstring.Font;
            }
            set
            {
                leftstring.Font = value;
                rightstring.Font = value;
            }
        }

        #endregion

        #region widths

        /// <summary>
        /// Gets or sets the width of the caption label. Use the value of 0 if you want to use default width defined by the content of the text
        /// </summary>
        public int CaptionWidth
        {
            get { return captionWidth; }
            set
            {
                captionWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the left margin label. Use 0 if you want the label to adjust its width depending on the content of the text.
        /// </summary>
        public int LeftWidth
        {
            get
            {
                return leftWidth;
            }
            set
            {
                leftWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the right margin label. Use 0 if you want the label to adjust its width depending on the content of the text.
        /// </summary>
        public int RightWidth
        {
            get
            {
                return rightWidth;
            }
            set
            {
                rightWidth = value;
            }
        }

        #endregion

        #region heights

        /// <summary>
        /// Gest or sets the height of the slider background image
        /// </summary>
        public int SliderBackgroundHeight
        {
            get
            {
                return slidebkg.Height;
            }
            set
            {
                if (slidebkg.Height != value)
                {
                    // Only the height changes here. The line's width is set on the next layout.
                    slidebkg.Size = new Size(slidebkg.Width, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the slider value image
        /// </summary>
        public int SliderValueHeight
        {
            get
            {
                return slideval.Height;
            }
            set
            {
                if (slideval.Height != value)
                {
                    slideval.Size = new Size(slideval.Width, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the shift of the slider value image compared to the slider background
        /// </summary>
        public int SliderValueShift
        {
            get
            {
                return sliderValueShift;
            }
            set
            {
                sliderValueShift = value;
            }
        }

        #endregion

        #region values

        /// <summary>
        /// Gets or sets the maximal value of the slider-control
        /// </summary>
        public Double MaxValue
        {
            get { return maxValue; }
            set
            {
                if (maxValue != value)
                {
                    maxValue = value;
                    // Lowering the maximum below the current value pulls the value down through
                    // Value, which also refreshes the label. Raising it leaves the value alone.
                    if (currentValue > maxValue)
                    {
                        Value = maxValue;
                    }
                    DeterminemaxRightValueWidth();
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimal value of the slider-control
        /// </summary>
        public Double MinValue
        {
            get { return minValue; }
            set
            {
                if (minValue != value)
                {
                    minValue = value;
                    // Raising the minimum above the current value pushes the value up through
                    // Value. Lowering it leaves the value alone.
                    if (currentValue < minValue)
                    {
                        Value = minValue;
                    }
                    DeterminemaxRightValueWidth();
                    Invalidate(InvalidationFlag.Appearance);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current value of the slider-control
        /// </summary>
        [Browsable(true)]
        [Description("Gets or sets the current value of the slider-control")]
        public Double Value
        {
            get { return currentValue; }
            set 
			{
				if (currentValue != value)
				{
					currentValue = value;

					// The maximum is applied first, then the minimum. If minValue exceeds
					// maxValue, the result is minValue.
					if (currentValue > maxValue)
					{
						currentValue = maxValue;
					}

					if (currentValue < minValue)
					{
						currentValue = minValue;
					}

					// Without a format, the right label keeps whatever RightMarginText holds.
					if (!string.IsNullOrEmpty(valueFormat))
					{
						// string.Format uses the current culture, so decimal separators follow it.
						rightstring.Text = string.Format(valueFormat, currentValue);
					}
	
					Invalidate(InvalidationFlag.Appearance);
				}
			}
        }

        /// <summary>
        /// Gets or sets the format of the right string-label value
        /// </summary>
        public string ValueFormat
        {
            get { return valueFormat; }
            set
            {
                if (valueFormat != value)
                {
                    valueFormat = value;

                    if (!string.IsNullOrEmpty(valueFormat))
                    {
                        rightstring.Text = string.Format(valueFormat, currentValue);
                        DeterminemaxRightValueWidth();
                    }
                }
            }
        }

		/// <summary>
		/// This measures the formatted text at both ends of the range and keeps the wider width, so
		/// the right label keeps one width while the value moves. For example, with "{0}" and a
		/// range of -100 to 10, "-100" decides.
		/// </summary>
		protected void DeterminemaxRightValueWidth()
		{
			if (string.IsNullOrEmpty(valueFormat))
			{
				maxRightValueWidth = 0;
				return;
			}

			// The right label doubles as the measuring tool, so its shown text is saved here and
			// put back afterwards.
			string reservedText = rightstring.Text;

			rightstring.Text = string.Format(valueFormat, maxValue);
			int widthmax = rightstring.TextSize.Width;

			rightstring.Text = string.Format(valueFormat, minValue);
			int widthmin = rightstring.TextSize.Width;

			rightstring.Text = reservedText;

			if (widthmin > widthmax)
			{
				maxRightValueWidth = widthmin;
			}
			else
			{
				maxRightValueWidth = widthmax;
			}
		}

        /// <summary>
        /// Gets or sets the unit by which the current value of the slider is changed
        /// </summary>
        public Double Step
        {
            get { return step; }
            set
            {
                step = value;
            }
        }

        #endregion

        /// <summary>
        /// Layouts the slider-control
        /// </summary>
        protected override void OnLayout()
        {
            #region definitions

            /* declaration of needed elements - coordinat systems
             *
             * caption ------------------------------------------------------ - nr. 2
             * I SC I                                                          - nr. 1
             * I  I                                                             
             * I  I L ---------------------------------------------------- R  - nr. 3, nr. 4, nr. 5
             * I  I I IS = = = = = = = = = = = = = = = = = = = = = = = = I I   - nr. 6, nr. 7
             * I  I I III = = = = = = = = = = = = = = = = = = = = = = = III I   - nr. 8
             * I  I I IS = = = = = = = = = = = = = = = = = = = = = = = = I I   - nr. 6, nr. 7
             * I  I L ---------------------------------------------------- R  - nr. 3, nr. 4, nr. 5
             * I II                                                            - nr. 1
             * I ----------------------------------------------------------- - nr. 0
             * 
             * caption  = the label that displays the caption label
             * SC       = slider caption - place where the element slidebkg lives, depins on nr. 0 and nr. 1, contain slidebkg.
             * LC       = left caption - place where the field leftstring lives
             * RC       = right caption - place where the element rightstring lives
             * IS       = place where the element slider lives - depends on the value of linealigment (the distance between the bottom edge of the IS element and the bottom edge of the
             *            SC element), depends on nr. 6
             * III      = element used to determine the place of the slider that determines the position of the IS element - depends on nr. 7
             * 
             * 
             * -----    = (from left to right) - the total width of the TouchSlider control
             * 0        = the zero coordinat system with the upper-left corner coinciding with the upper left edge of the TouchSlider
             * 1        = the caption text height (obtained from the caption label) and slidebkg.Height, from the bottom edge of the 
             *            TouchSlider
             * 2        = the caption label calculated width or width of nr.2 defined by the caller
             * 3        = the calculated width of the leftstring object or width of nr.3 defined by the caller
             * 4        = the calculated width of the space left over from nr. 2 and nr. 3 excluding the spacing element, depends on
             *            the nr. 2 and 3
             * 5        = the calculated width of the space left over from nr. 4 excluding spacing element, depends on the nr. 4
             * 6        = the calculated height of the IS element - slidebkg.Height
             * 7        = the calculated width of the indicator that determines position of the slider and the value
             *            depends on currentValue - the current software value of the TouchSlider
             * 8        = image used to show the position, where the level of utilized value is presented, during the movement of
             *            the slider element
             * 
             */

            int captionLineMaxHeight = 0;   // actual height of the sum of two elements - caption label (2 in the schema), and slider (1 in the schema)
            // Side by side, the row is as tall as the taller of caption and line. Stacked, it is
            // their sum plus one spacing.
            if (CaptionLineAligment == Alignment.Center)
            {
                captionLineMaxHeight = Math.Max(caption.TextSize.Height, slidebkg.Height);
            }
            else
            {
                captionLineMaxHeight = caption.TextSize.Height + slidebkg.Height + spacing;
            }

            int captionRealWidth = caption.TextSize.Width;  // calculated width of the caption label
            if (captionWidth > 0)                           // if caption label width is defined by the caller
            {
                captionRealWidth = captionWidth;            // use the caption label width
            }
            int leftRealWidth = leftstring.TextSize.Width;  // calculated width of the leftstring label
            if (leftWidth > 0)                              // if left label width (element 3 in the schema) is defined by the caller
            {
                leftRealWidth = leftWidth;                  // use this width
            }
            int rightRealWidth = rightstring.TextSize.Width;// calculated width of the right label
            if (maxRightValueWidth > 0)
            {
                rightRealWidth = maxRightValueWidth;
            }
            // RightWidth takes precedence over maxRightValueWidth, which takes precedence over the
            // measured text width.
            if (rightWidth > 0)                             // if the right label width (element 4 in the schema) is defined by the caller
            {
                rightRealWidth = rightWidth;                // use this width
            }

            // This is the width left for the slider line. With Width 300, spacing 5, a 60 px
            // caption beside the line, a 20 px left label and a 40 px right label: 300 - 65 - 25 -
            // 45 - 10 = 155 px.
            int calculatedAllWidth = Width;                 // total width
            if (CaptionLineAligment == Alignment.Center)    // if caption label and the slider are next to each other
            {
                calculatedAllWidth -= captionRealWidth + spacing;    // include also the width of the caption label
            }
            if (leftRealWidth > 0)
            {
                calculatedAllWidth -= leftRealWidth + spacing;
            }
            if (rightRealWidth > 0)
            {
                calculatedAllWidth -= rightRealWidth + spacing;
            }
            // Two spacings are always removed, on top of the per-element ones.
            calculatedAllWidth -= 2*spacing;

            // check alignment of caption label and calculate adjustments of caption label on the horizontal axis
            int captionXadjustment = 0;
            int captionYadjustment = 0;
            int slideXadjustment = 0;
            int slideYadjustment = 0;
            switch (CaptionAligment)
            {
                case Alignment.Near:
                    captionXadjustment = spacing;                                                                           // x adjustment
                    break;
                case Alignment.Far:
                    // Far and Center use the measured text width, not captionRealWidth.
                    captionXadjustment = Width - caption.TextSize.Width - spacing;                                          // x adjustment
                    break;
                case Alignment.Center:
                    captionXadjustment = (Width - caption.TextSize.Width) / 2;                                              // x adjustment
                    break;
            }
            // HorizontalMargin moves the caption only. The line follows it only in the Center case
            // below, where slideXadjustment starts from captionXadjustment.
            captionXadjustment += HorizontalMargin;

            // check alignment of caption label over the line-slider element
            switch (CaptionLineAligment)                                                                                    // caption is aligned over the line-slider element
            {
                case Alignment.Near:                                                                                        // caption is placed above the line-slider element
                    captionYadjustment = spacing;                                                                           // y adjustment
                    // In the stacked layouts the line starts after the left label, at spacing +
                    // left width + spacing.
                    slideXadjustment = spacing + leftRealWidth + spacing;                                                   // x adjustment
                    slideYadjustment = captionYadjustment + caption.TextSize.Height + spacing;                              // y adjustment
                    break;
                case Alignment.Far:                                                                                         // caption is placed below the line-slider element
                    captionYadjustment = captionLineMaxHeight - caption.TextSize.Height - spacing;                          // y adjustment
                    slideXadjustment = spacing + leftRealWidth + spacing;                                                   // x adjustment
                    slideYadjustment = captionYadjustment - (slidebkg.Height + spacing);                                    // y adjustment
                    break;
                case Alignment.Center:                                                                                      // caption is placed next to the line-slider element
                    captionYadjustment = (captionLineMaxHeight - caption.TextSize.Height) / 2;                              // y adjustment
                    slideXadjustment = captionXadjustment + captionRealWidth + spacing;                                     // x adjustment
                    slideYadjustment = captionYadjustment + (caption.TextSize.Height - slidebkg.Height) / 2;               // y adjustment
                    break;
            }

            // check alignment of the line-slider element on the vertical axis - alignment of caption over the line-slider had to be done before
            switch (LineAligment)
            {
                case Alignment.Near:
                    captionYadjustment += spacing;                                                                          // y adjustment
                    slideYadjustment += spacing;                                                                            // y adjustment
                    break;
                case Alignment.Far:
                    captionYadjustment += Height - captionLineMaxHeight - spacing;                                          // y adjustment
                    slideYadjustment += Height - captionLineMaxHeight - spacing;                                            // y adjustment
                    break;
                case Alignment.Center:
                    captionYadjustment += (Height - captionLineMaxHeight) / 2;                                              // y adjustment
                    slideYadjustment += (Height - captionLineMaxHeight) / 2;                                                // y adjustment
                    break;
            }

            caption.Bounds = new Rectangle(captionXadjustment, captionYadjustment, captionRealWidth, caption.TextSize.Height);
            slidebkg.Bounds = new Rectangle(slideXadjustment, slideYadjustment, calculatedAllWidth, slidebkg.Height);
            // The right label is pinned to the right edge. Both margin labels are centred
            // vertically on the line.
            rightstring.Bounds = new Rectangle(Width - spacing - rightRealWidth, slideYadjustment + (slidebkg.Height - rightstring.TextSize.Height) / 2, rightRealWidth, rightstring.TextSize.Height);
            leftstring.Bounds = new Rectangle(spacing, slideYadjustment + (slidebkg.Height - leftstring.TextSize.Height) / 2, leftRealWidth, leftstring.TextSize.Height);

            int slideValueCurrentWidth = getSlideValueWidth(currentValue);
            // The value bar is inset by sliderValueShift both horizontally and vertically inside
            // the line.
            slideval.Bounds = new Rectangle(slideXadjustment + sliderValueShift, slideYadjustment + sliderValueShift, slideValueCurrentWidth, slideval.Height);
            background.Bounds = new Rectangle(0, 0, Width, Height);

            #endregion

            base.OnLayout();
        }

        /// <summary>
        /// Determines the actual width of slider-line for given value
        /// </summary>
        /// <param name="value">given value</param>
        /// <returns>width of slider-line</returns>
        protected int getSlideValueWidth(double value)
        {
            // For example, with a line width of 200, a shift of 2, a range of 0 to 100 and a value
            // of 25: 196 * 25 / 100 = 49 px.
            int realLenghtLine = slidebkg.Width - 2 * sliderValueShift;                                 // realy available width of the slider-line
            // Math.Abs keeps the span positive if the bounds are given in reverse order.
            double totalValueDifference = Math.Abs(maxValue - minValue);                                // total possible value difference of the slider
            double currentValueDifference = value - minValue;                                           // current value difference, relativ to the minimal value of the slider
            // Convert.ToInt32 rounds half to even, so 48.5 becomes 48.
            int slideValueCurrentWidth = Convert.ToInt32(realLenghtLine * currentValueDifference / totalValueDifference);     // check width of the slider-line with value
            if (slideval.Texture != null)
            {
                // The bar is never narrower than the piece image, so it keeps the image's width
                // even at minValue.
                if (slideValueCurrentWidth < slideval.Texture.SourceImageInfo.Width)
                {
                    slideValueCurrentWidth = slideval.Texture.SourceImageInfo.Width;
                }
            }
            return slideValueCurrentWidth;
        }

        #region IKeyBehavior Members

        /// <summary>
        /// Handles key down message
        /// </summary>
        /// <param name="e">Key event args</param>
        public void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    {
                        // Value clamps the result, so pressing Left at minValue keeps it there.
                        // Other keys stay unhandled.
                        Value = currentValue - step;
                        e.Handled = true;
                        break;
                    }
                case Keys.Right:
                    {
                        Value = currentValue + step;
                        e.Handled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles key up message
        /// </summary>
        /// <param name="e">Key event args</param>
        public void OnKeyUp(KeyEventArgs e)
        {}

        /// <summary>
        /// Handles key press
        /// </summary>
        /// <param name="e">Key event args</param>
        public void OnKeyPress(KeyPressEventArgs e)
        {}

        #endregion

        // SKINS

        #region Skins

        /// <summary>
        /// Gets or sets current skin of the control
        /// </summary>
        public TouchSliderSkin Skin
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
        /// Applies current skin
        /// </summary>
        protected void ApplySkin()
        {
            // Nothing is applied until a skin is assigned.
            if (Skin == null)
                return;
            Bounds = Skin.RefreshBounds(this.Bounds, true);
            Skin.ApplyBackground(background);
            caption.Font = skin.Font;

            // This makes the same enabled/disabled choice as OnEnabledChanged. Both places must
            // change together.
            if (Enabled)
            {
                caption.Color = Skin.TextColor;
                slideval.Texture = Skin.Piece;
            }
            else
            {
                caption.Color = Converter.GetDisabledFontColor(Skin.TextColor);
                slideval.Texture = Skin.PieceDisabled;
            }

            // The margin labels copy the caption color, so this has to run after the caption color
            // is set.
            leftstring.Color = caption.Color;
            rightstring.Color = caption.Color;

            slidebkg.Texture = Skin.PieceBackground;
            // With a texture, the line is tinted white and takes the image's height. Without one,
            // it is a solid block in the skin's background color.
            if (slidebkg.Texture != null)
            {
                slidebkg.Colors = Renderer.Utils.ColorUtil.SingleColor(Color.White);
                slidebkg.Size = new Size(slidebkg.Width, slidebkg.Texture.SourceImageInfo.Height);
            }
            else
            {
                slidebkg.Colors = Renderer.Utils.ColorUtil.SingleColor(Skin.BackgroundColor);
            }

            // With a texture, the value bar takes the image's height. Without one, it is filled
            // with the skin's text color.
            if (slideval.Texture != null)
            {
                slideval.Colors = Renderer.Utils.ColorUtil.SingleColor(Color.White);
                slideval.Size = new Size(slideval.Width, slideval.Texture.SourceImageInfo.Height);
            }
            else
            {
                slideval.Colors = Renderer.Utils.ColorUtil.SingleColor(Skin.TextColor);
            }
        }

        /// <summary>
        /// DEPRECATED Sets the skin of the control
        /// </summary>
        /// <param name="Container">skin container from which the skin is taken</param>
        /// <param name="SkinName">name of the skin</param>
        public void SetSkinInfo(UniversalSkinContainer Container, String SkinName)
        {
            skinName = SkinName;
            SkinContainer = Container;
            // The cast throws InvalidCastException if the container returns a skin of another
            // type.
            Skin = (TouchSliderSkin)SkinContainer.Skin(skinName);
        }

        #endregion

        /// <summary>
        /// Sets the value of the slider-line according to given point
        /// </summary>
        /// <param name="p">Point used to set the value</param>
        /// <returns>Returns true if the point falls into the available interval of slider-control, otherwise false</returns>
        public bool SetValueFromPoint(Point p)
        {
            if (Enabled)
            {
                // p is in screen coordinates and is compared against the control's screen bounds.
                Rectangle allowedInterval = ToScreenBounds();   // whole available interval
                
                // explanation: to adjust the responsiness of the system, the responsive interval had to be moved is decreased at its left border (its left coordinate is moved left and its width is correspondingly increased)
                Rectangle allowedIntervalSpacing = new Rectangle(allowedInterval.X + slidebkg.Location.X - 5, allowedInterval.Y + slidebkg.Location.Y, slidebkg.Size.Width + 5, slidebkg.Size.Height - sliderValueShift * 2);

                if (allowedIntervalSpacing.Contains(p))     // if the point falls into the available interval of the slider-line
                {
                    // This is measured from the widened left edge, so a tap exactly where the line
                    // starts gives 5 - sliderValueShift px.
                    int sliderCalculatedWidth = p.X - allowedIntervalSpacing.X - sliderValueShift;      // determine the width of the slider-value and adjust it
                    // For example, with a line width of 200, a shift of 0, a range of 0 to 100 and
                    // p 55 px right of the widened edge: 100 * 55 / 200 = 27.5. Because measuring
                    // starts 5 px early, the rightmost points give values above maxValue, which
                    // Value clamps.
                    double value = minValue + (maxValue - minValue) * sliderCalculatedWidth / (slidebkg.Width - sliderValueShift  * 2);// determine the value from the point
                    // The bar is resized at once for direct feedback. Value then clamps the value
                    // and invalidates.
                    slideval.Bounds = new Rectangle(slideval.X, slideval.Y, getSlideValueWidth(value), slideval.Height);
                    Value = value;
                    return true;
                }
            }
            // If the slider is disabled or the point misses the line, this returns false and the
            // mouse handlers leave the event unhandled.
            return false;
        }

		public override void OnMouseDown(MouseDownEventArgs e)
		{
			// The event counts as handled only when the point hit the line.
			e.Handled = SetValueFromPoint(e.Position);
		}

		public override void OnMouseMove(MouseMoveEventArgs e)
		{
			e.Handled = SetValueFromPoint(e.Position);
		}
        
        /// <summary>
        /// Handles gotFocus and set slide-line to focused state (according to Skins)
        /// </summary>
        public override void OnGotFocus()
        {
            // A disabled slider ignores focus changes entirely, including the base handling.
            if (Enabled)
            {
                if (skin != null)
                {
                    caption.Font = Skin.FocusedFont;
                }
                base.OnGotFocus();
            }
        }

        /// <summary>
        /// Handles lostFocus and set slide-line to unfocused state (according to Skins)
        /// </summary>
        public override void OnLostFocus()
        {
            // As on focus gain, a disabled slider skips both the font change and the base
            // handling.
            if (Enabled)
            {
                if (skin != null)
                {
                    caption.Font = Skin.Font;
                }
                base.OnLostFocus();
            }
        }

        /// <summary>
        /// Handles change of the enabled property, that sets the control to another state (according to skins)
        /// </summary>
        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();            // first, call the original method
            if (skin == null)                   // no skin yet: ApplySkin sets the state when one is assigned
            {
                return;
            }
            if (Enabled)                        // set all subordinated labels to the enabled state
            {
                caption.Color = Skin.TextColor;
                slideval.Texture = Skin.Piece;
            }
            else
            {
                caption.Color = Converter.GetDisabledFontColor(Skin.TextColor);
                slideval.Texture = Skin.PieceDisabled;
            }
            leftstring.Color = caption.Color;
            rightstring.Color = caption.Color;
        }

        #region IScrollEventBehavior Members

        public void OnScroll(ScrollEventArgs e)
        {
            // Scrolling is cancelled so a drag over the slider changes the value.
            e.Cancel = true;
        }

        public void OnBeginScrollData(BeginScrollEventArgs e)
        {
            e.Cancel = true;
        }

        public void OnEndScrollData(EndScrollEventArgs e)
        {
        }

        #endregion
    }

    #endregion

}
