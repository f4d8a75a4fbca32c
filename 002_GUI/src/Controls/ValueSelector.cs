using System;
using System.Collections.Generic;
using System.Drawing;

using Renderer.Visuals;
using Renderer.Utils;
using Renderer.Controls.Classes;

namespace Renderer.Controls
    {
    /// <summary>
    /// Frames a ValueSelectorScroller inside a background visual; most properties forward straight
    /// to the scroller.
    /// </summary>
    public class ValueSelector : NotifyEventControl, ISkinned<ValueSelectorSkin>
        {
        private const int MaxLevel = 1000;

        public delegate void ValueChangedDelegate(object NewValue);

        /// <summary>
        /// It's fired when SelectedValue changes.
        /// </summary>
        public event ValueChangedDelegate ValueChanged;

        List<Visual> visuals;
        protected BkgImageVisual background;
        protected ValueSelectorScroller scroller;

        ControlCollection subControls;
        
        public ValueSelector()
            {
            subControls = new ControlCollection(this);

            background = new BkgImageVisual();

            visuals = new List<Visual>(1);
            visuals.Add(background);

            scroller = new ValueSelectorScroller();
            // The scroller is inset 4 px left and right and 8 px top and bottom. OnLayout repeats
            // the same inset, so change both together.
            scroller.Bounds = new System.Drawing.Rectangle(4, 8, Width - 8, Height - 16);
            scroller.NotifyLongMouseDown = false;
            // Re-raises scroll-driven selection changes from this control, so subscribers need not
            // reach the scroller.
            scroller.ValueChanged += new ValueSelector.ValueChangedDelegate(scroller_ValueChanged);

            SubControls.Add(scroller);
            }

        private void scroller_ValueChanged(object NewValue)
            {
            if (ValueChanged != null)
                {
                ValueChanged(NewValue);
                }
            }


        public override void Dispose()
            {
            base.Dispose();
            }

        #region Control implementation
        protected internal override IList<Control> SubControls
            {
            get { return subControls; }
            }

        public override IEnumerable<Renderer.Visuals.Visual> Visuals
            {
            get { return visuals; }
            // The setter casts, so the assigned sequence must be a List<Visual> or an
            // InvalidCastException is thrown.
            protected set { visuals = (List<Visual>)value; }
            }

        protected override void OnLayout()
            {
            background.Bounds = new System.Drawing.Rectangle(0, 0, Width, Height);
            scroller.Bounds = new System.Drawing.Rectangle(4, 8, Width - 8, Height - 16);
            }
        #endregion
       
        #region ValueSelectorScroller implementation

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public int Offset
            {
            get { return scroller.Offset; }
            set { scroller.Offset = value; }
            }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        public Renderer.OGL1Engine.OGLFont Font
            {
            get { return scroller.Font; }
            set { scroller.Font = value; }
            }

        /// <summary>
        /// gets/sets string line alignment inside later line.
        /// </summary>
        public Renderer.OGL1Engine.Alignment LineAligment
            {
            get { return scroller.LineAligment; }
            set { scroller.LineAligment = value; }
            }

        /// <summary>
        /// gets/sets text aligment for all possible values together
        /// </summary>
        public Renderer.OGL1Engine.Alignment Aligment
            {
            get { return scroller.Aligment; }
            set { scroller.Aligment = value; }
            }

        /// <summary>
        /// gets/sets main text color
        /// </summary>
        /// <value>The color.</value>
        public Color Color
            {
            get { return scroller.Color; }
            set { scroller.Color = value; }
            }

        /// <summary>
        /// gets/sets background color
        /// </summary>
        /// <value>The color of the background.</value>
        public Color BackgroundColor
            {
            // Reports Color.Empty while an image is in use, since the stored colour is then not
            // shown.
            get { return background.UseImage ? Color.Empty : background.Colors[0]; }
            set
                {
                // Assigning a colour switches the background out of image mode.
                background.Colors = Renderer.Utils.ColorUtil.SingleColor(value);
                background.UseImage = false;
                }
            }

        /// <summary>
        /// gets/sets image used as background
        /// </summary>
        /// <value>The background.</value>
        public Renderer.OGL1Engine.OGLImage Background
            {
            get { return background.Texture; }
            set
                {
                // The texture is invalidated only when a different image is assigned.
                if (background.Texture != value)
                    {
                    background.Texture = value;
                    Invalidate(InvalidationFlag.Texture);
                    }
                }
            }
        #endregion

        /// <summary>
        /// gets number of values in ValueScroller
        /// </summary>
        /// <value>The values count.</value>
        public int ValuesCount
            {
            get { return scroller.ValuesCount; }
            }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="Format">The format.</param>
        public void SetValues(IList<int> values, string Format)
            {
            scroller.SetValues(values, Format);
            }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="Format">The format.</param>
        public void SetValues(IList<Object> values, string Format)
            {
            scroller.SetValues(values, Format);
            }


        /// <summary>
        /// Sets the integer range.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <param name="Format">The format.</param>
        /// <remarks>if Format is empty string or null, numbers are shown without any special format</remarks>
        public void SetIntegerRange(int min, int max, string Format)
            {
            // Both ends are inclusive: min 1 and max 3 give 1, 2, 3. When min is greater than max
            // the list is empty.
            List<int> val = new List<int>();
            for (int i = min; i <= max; i++)
                {
                val.Add(i);
                }
            SetValues(val, Format);
            }


        /// <summary>
        /// gets/sets SelectedValue
        /// </summary>
        public object SelectedValue
            {
            get
                {
                return scroller.SelectedValue;
                }
            set
                {
                // The event fires only for a value different from the current one. It carries what
                // the scroller reports after the assignment, not the argument passed in.
                if (!object.Equals(scroller.SelectedValue, value))
                    {
                    scroller.SelectedValue = value;

                    if (ValueChanged != null)
                        {
                        ValueChanged(scroller.SelectedValue);
                        }
                    }
                }
            }

        #region ISkinned<ValueSelectorSkin> Members

        private ValueSelectorSkin skin;
        public UniversalSkinContainer SkinContainer;

        private string skinName;

        /// <summary>
        /// Gets or sets the skin.
        /// </summary>
        /// <value>The skin.</value>
        public ValueSelectorSkin Skin
            {
            get { return skin; }
            set
                {
                if (skin != value)
                    {
                    // The field is assigned before ApplySkin, because ApplySkin reads it.
                    skin = value;
                    ApplySkin();
                    // Passed on after this control's own skin is applied; the scroller then
                    // reapplies font and colour from the same skin.
                    scroller.Skin = skin;
                    }
                }
            }

        /// <summary>
        /// Sets the skin info.
        /// </summary>
        /// <param name="SkinName">Name of the skin.</param>
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
            {
            this.skinName = SkinName;
            this.SkinContainer = Container;
            // The container must hold a ValueSelectorSkin under this name, or the cast throws.
            Skin = (ValueSelectorSkin)SkinContainer.Skin(skinName);
            }


        protected void ApplySkin()
            {
            // Bounds come from the skin first. Font and Color forward to the scroller. The text
            // colour is chosen from Enabled at the moment the skin is applied.
            Bounds = Skin.RefreshBounds(Bounds, true, true);

            Skin.ApplyBackground(background);

            Font = skin.Font;
            if (Enabled)
                {
                Color = Skin.TextColor;
                }
            else
                {
                Color = Converter.GetDisabledFontColor(Skin.TextColor);
                }
            }
        #endregion
        }
    }
