/*
 * Lays out a vertical list of formatted values as string visuals that slide past a fixed centre
 * band, and lets the user drag them and snap to one. The offset field is the first item's top;
 * ValidateOffset clamps it, OnLayout positions, shows and colours the items from it, and
 * GetSelectedChunk reads the laid-out positions back. A drag runs OnBeginScrollData, then OnScroll
 * for each move, then OnEndScrollData, which animates the offset to centre the item under the
 * centre line and then commits it and raises ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Renderer.Core;
using Renderer.Utils;
using Renderer.Animations;
using Renderer.Visuals;
using Renderer.OGL1Engine;

namespace Renderer.Controls
    {
    /// <summary>
    /// Class ValueScroller implements circular value vertical scrolling
    /// </summary>
    public class ValueSelectorScroller : NotifyEventControl, IScrollEventBehavior, ISkinned<ValueSelectorSkin>
        {
        private const int MaxLevel = 1000;

        /// <summary>
        /// It's fired when SelectedValue changes.
        /// </summary>
        public event ValueSelector.ValueChangedDelegate ValueChanged;

        /// <summary>
        /// SetValues and ClearValues add and remove each entry's string visual here in step with
        /// visValues.
        /// </summary>
        List<Visual> visuals;
        /// <summary>
        /// Each entry pairs a value with its string visual. Its index is the item's position from
        /// the top, and it is the same index that selectedIndex and SelectedChunk use.
        /// </summary>
        List<ValueEntry> visValues;

        /// <summary>
        /// True only between a vertical OnBeginScrollData with more than one value and the next
        /// OnEndScrollData. OnScroll ignores events while this is false.
        /// </summary>
        bool scroll;

        /// <summary>
        /// Gets or sets a value indicating whether to <see cref="ValueSelectorScroller"/> will automatically stop
        /// scrolling at a valid position.
        /// </summary>
        /// <value><c>true</c> if auto stop; otherwise, <c>false</c>.</value>
        public bool AutoStop { get; set; }
        /// <summary>
        /// Offset at the start of the current drag. It moves to the clamped offset whenever the
        /// drag hits an end of the range.
        /// </summary>
        private int offset0;
        /// <summary>
        /// Y of the first item's top relative to the control; item i's top is offset + i *
        /// itemHeight.
        /// </summary>
        private int offset;
        
        /// <summary>
        /// Goes to default.
        /// </summary>
        Animation gotoDefaultAnim;

        int beginChunk;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSelectorScroller"/> class.
        /// </summary>
        public ValueSelectorScroller()
            {
            AutoStop = true;
            // Row height used until the Font setter measures a value's text.
            itemHeight = 70;
            visuals = new List<Visual>();
            visValues = new List<ValueEntry>();
            }
        /// <summary>
        /// Releases all ressources used by the <see cref="Renderer.Controls.ValueSelectorScroller"/>.
        /// </summary>
        public override void Dispose()
            {
            if (gotoDefaultAnim != null)
                {
                // A snap animation may still be running from the last drag, so it is aborted
                // before the base disposal.
                gotoDefaultAnim.Abort();
                }
            base.Dispose();
            }

        #region Control implementation
        /// <summary>
        /// Gets the visuals.
        /// </summary>
        /// <value>The visuals.</value>
        public override IEnumerable<Visual> Visuals
            {
            get { return visuals; }
            // The cast requires a List<Visual>; assigning any other sequence throws
            // InvalidCastException.
            protected set { visuals = (List<Visual>)value; }
            }

        #endregion

        #region ValueSelectorScroller implementation

        private int ValidateOffset(int offset)
            {
            // Clamps so that some item always covers the centre line. The largest offset puts the
            // first item's top at the centre, and the smallest puts the last item's bottom there.
            // Example with Height 210, itemHeight 70 and 5 items: half is 35, SelectedChunkMinY is
            // 70, the maximum is 105, and minOffset is -350 + 70 + 35 = -245, so the last item
            // spans 35 to 105.
            int itemHalfHeight = itemHeight / 2;

            int SelectedChunkMinY = Height / 2 - itemHalfHeight;
            int SelectedChunkMaxY = SelectedChunkMinY + itemHalfHeight;

            // With no values, minOffset equals the maximum, Height / 2, so every offset clamps to
            // that one value.
            int minOffset = -itemHeight * visuals.Count + SelectedChunkMinY + itemHalfHeight;

            if (offset > SelectedChunkMaxY) offset = SelectedChunkMaxY;
            if (offset < minOffset) offset = minOffset;

            return offset;
            }

        /// <summary>
        /// Called when scrolling offset has changed.
        /// </summary>
        /// <param name="offset">The offset.</param>
        protected virtual void OnOffsetChange(int offset)
            {
            // Stores the value without clamping or comparing. The snap animation calls this
            // directly, while the Offset setter clamps first. The invalidation makes OnLayout
            // reposition the items.
            this.offset = offset;
            Invalidate(InvalidationFlag.LayoutAppearance);
            }
        
        /// <summary>
        /// Index of the committed value that SelectedValue returns. A finished snap and the
        /// SelectedValue setter update it, SetValues clamps it, and OnLayout recentres on it after
        /// a size change.
        /// </summary>
        int selectedIndex;

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public int Offset
            {
            get { return offset; }
            set
                {
                // Clamping comes before the comparison, so an out-of-range value that clamps to
                // the current offset changes nothing and triggers no layout.
                value = ValidateOffset(value);
                if (value != offset)
                    {
                    OnOffsetChange(value);
                    }
                }
            }


        /// <summary>
        /// gets/sets currently selected value index
        /// </summary>
        public int SelectedChunk
            {
            // The getter inspects the visuals' Y positions, which OnLayout sets, so after a new
            // Offset it reflects the change only once layout has run.
            get { return GetSelectedChunk(); }
            set
                {
                // This offset centres the given item: Height 210, itemHeight 70 and value 2 give
                // 105 - 35 - 140 = -70, which places that item at 70 to 140. The Offset setter
                // still clamps it, and neither selectedIndex nor ValueChanged is touched.
                int wantedOffset = Height / 2 - itemHeight / 2 - value * itemHeight;

                if (offset != wantedOffset)
                    {
                    Offset = wantedOffset;
                    }
                }
            }

        /// <summary>
        /// gets/sets currently selected visible value
        /// </summary>
        public object SelectedValue
            {
            // Returns null when there are no values; otherwise the value at selectedIndex, which
            // SetValues keeps within range.
            get { return visValues.Count > 0 ? visValues[selectedIndex].Value : null; }
            set
                {
                // Linear search with Equals on the stored values; the first match becomes both the
                // committed index and the centred item. A value not in the list leaves the
                // selection and offset unchanged. No ValueChanged is raised here;
                // ValueSelector.SelectedValue raises it after calling this setter.
                for (int i = 0; i < visValues.Count; i++)
                    {
                    if (visValues[i].Value.Equals(value))
                        {
                        selectedIndex = i;
                        SelectedChunk = i;
                        break;
                        }
                    }
                }
            }

        private OGLFont font = OGLFont.Regular;
        public OGLFont Font
            {
            get { return font; }
            set
                {
                if (font != value)
                    {
                    font = value;
                    // Every existing visual takes the new font; values added later get it in
                    // SetValues.
                    for (int i = 0; i < visValues.Count; i++)
                        {
                        visValues[i].visual.Font = font;
                        // itemHeight is remeasured only here, from the first value's text height
                        // plus 5, and only when at least one value exists. All items share this
                        // one height.
                        if (i == 0)
                            {
                            itemHeight = visValues[i].visual.TextSize.Height + 5;
                            }
                        }
                    Invalidate(InvalidationFlag.LayoutAppearance);
                    }
                }
            }


        private Alignment lineAligment = Alignment.Center;
        /// <summary>
        /// gets/sets string line alignment inside later line.
        /// </summary>
        public Alignment LineAligment
            {
            get { return lineAligment; }
            set
                {
                if (lineAligment != value)
                    {
                    lineAligment = value;
                    // Only existing visuals are updated here; SetValues copies the current setting
                    // into each new visual.
                    for (int i = 0; i < visValues.Count; i++)
                        {
                        visValues[i].visual.LineAlignment = lineAligment;
                        }
                    }
                }
            }

        /// <summary>
        /// gets/sets text aligment for all possible values together
        /// </summary>
        private Alignment aligment = Alignment.Center;
        public Alignment Aligment
            {
            get { return aligment; }
            set
                {
                if (aligment != value)
                    {
                    aligment = value;
                    for (int i = 0; i < visValues.Count; i++)
                        {
                        visValues[i].visual.Alignment = aligment;
                        }
                    }

                }
            }

        /// <summary>
        /// gets/sets main text color
        /// </summary>
        /// <value>The color.</value>
        private Color color = Color.WhiteSmoke;
        public Color Color
            {
            get { return color; }
            set
                {
                if (color != value)
                    {
                    color = value;
                    // When a skin is set, OnLayout overwrites these colours: the centred item gets
                    // the skin text colour and the rest get its disabled colour.
                    for (int i = 0; i < visValues.Count; i++)
                        {
                        visValues[i].visual.Color = color;
                        }
                    }
                }
            }

        /// <summary>
        /// Height in pixels of every row, shared by layout, clamping, centring and hit-testing.
        /// </summary>
        int itemHeight;

        /// <summary>
        /// gets number of values in ValueScroller
        /// </summary>
        /// <value>The values count.</value>
        public int ValuesCount
            {
            get { return visValues.Count; }
            }


        /// <summary>
        /// Clears the values.
        /// </summary>
        public void ClearValues()
            {
            if (visValues.Count > 0)
                {
                // Only the value visuals are removed; selectedIndex is left as is until the next
                // SetValues clamps it.
                foreach (ValueEntry v in visValues)
                    {
                    visuals.Remove(v.visual);
                    }
                visValues.Clear();
                }
            }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="Format">The format.</param>
        public void SetValues(IList<int> values, string Format)
            {
            // Replaces all values. Each new visual takes the current alignment, line alignment,
            // colour and font.
            ClearValues();
            foreach (int v in values)
                {
                StringVisual sv = new StringVisual();
                sv.Alignment = aligment;
                sv.LineAlignment = lineAligment;
                sv.Color = color;
                sv.Font = font;

                visuals.Add(sv);
                visValues.Add(new ValueEntry(sv, v, Format));
                }
            // Keeps the committed index valid for the new list: with selectedIndex 7 and 5 new
            // values it becomes 4, and with none it becomes 0.
            if (selectedIndex >= visValues.Count) selectedIndex = Math.Max(0, visValues.Count - 1);

            // The Size flag makes OnLayout recentre on selectedIndex; the Layout and Appearance
            // flags make it reposition and recolour the items.
            Invalidate(InvalidationFlag.Size | InvalidationFlag.Appearance | InvalidationFlag.Layout);
            }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="Format">The format.</param>
        public void SetValues(IList<Object> values, string Format)
            {
            // Same steps as the integer overload, but objects are stored as given, so the
            // SelectedValue setter matches them with their own Equals.
            ClearValues();
            foreach (object v in values)
                {
                StringVisual sv = new StringVisual();
                sv.Alignment = aligment;
                sv.LineAlignment = lineAligment;
                sv.Color = color;
                sv.Font = font;

                visuals.Add(sv);
                visValues.Add(new ValueEntry(sv, v, Format));
                }
            if (selectedIndex >= visValues.Count) selectedIndex = Math.Max(0, visValues.Count - 1);
            Invalidate(InvalidationFlag.Size | InvalidationFlag.Appearance | InvalidationFlag.Layout);
            }

        

        class ValueEntry
        {
            public StringVisual visual;
            public object Value;
            public ValueEntry(StringVisual sv, object v, string Format)
                {
                Value = v;
                visual = sv;
                // The text is fixed when the entry is created. With no format it is v.ToString();
                // otherwise string.Format is used, e.g. the format "{0:00}" and 5 give "05".
                if (string.IsNullOrEmpty(Format))
                    {
                    sv.Text = v.ToString();
                    }
                else
                    {
                    sv.Text = string.Format(Format, v);
                    }
                }
        }

        /// <summary>
        /// Returns the selected chunk.
        /// Chunk is position of Text according to selected view (selector)
        /// </summary>
        /// <returns></returns>
        protected virtual int GetSelectedChunk()
            {
            // The centre band spans minY to maxY, one row high around the middle. An item
            // qualifies if its top lies in the band's upper half or its bottom lies in the lower
            // half, that is, if it covers the centre line. With Height 210 and itemHeight 70 the
            // band is 70 to 140: top 100 qualifies since 30 <= 35, top 60 qualifies by its bottom
            // 130 since 60 >= 35, and top 110 does not.
            int minY = Height / 2 - itemHeight / 2;
            int maxY = Height / 2 + itemHeight / 2;
            // Items are checked from the top, so when one item's bottom and the next item's top
            // both sit exactly on the centre, the upper item wins. Hidden items are skipped.
            for (int i = 0; i < visValues.Count; i++)
                {
                StringVisual chunk = visValues[i].visual;
                if (chunk.Visible)
                    {
                    if ((chunk.Y >= minY && chunk.Y <= maxY) && (chunk.Y - minY <= itemHeight / 2))
                        {
                        return i;
                        }
                    else if ((chunk.Y + itemHeight >= minY && chunk.Y + itemHeight <= maxY) &&
                        (chunk.Y + itemHeight - minY >= itemHeight / 2))
                        {
                        return i;
                        }
                    }
                }
            // Falls back to item 0 when no visible item covers the centre, e.g. with no values.
            return 0;
            }

        #endregion

        #region Control overrides

        /// <summary>
        /// Called when layouting control.
        /// </summary>
        protected override void OnLayout()
            {
            if (CheckFlag(InvalidationFlag.Size))
                {
                // The centring offset depends on Height, so after a size change the rows are
                // recentred on the committed value.
                SelectedChunk = selectedIndex;
                }
            if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Appearance | InvalidationFlag.Layout))
                {
                int y = offset;
                for (int i = 0; i < visValues.Count; i++)
                    {
                    StringVisual chunk = visValues[i].visual;
                    chunk.Visible = false;
                    // An item is shown when its top or bottom lies strictly inside the control.
                    // Items outside stay hidden with their old bounds, so GetSelectedChunk ignores
                    // them.
                    if ((y > 0 && y < Height) || (y + itemHeight > 0 && y + itemHeight < Height))
                        {
                        chunk.Bounds = new Rectangle(0, y, Width, itemHeight);
                        chunk.Visible = true;
                        }
                    y += itemHeight;
                    }
                }

            // This is read after the new bounds are set, so the colouring follows the positions
            // just laid out, during a drag or snap as well.
            int sc = SelectedChunk;
            if (skin != null)
                {
                for (int i = 0; i < visValues.Count; i++)
                    {
                    if (i == sc)
                        {
                        visValues[i].visual.Color = skin.TextColor;
                        }
                    else
                        {
                        visValues[i].visual.Color = Converter.GetDisabledFontColor(Skin.TextColor);
                        }
                    }
                }

            base.OnLayout();
            }
        #endregion

        /// <summary>
        /// Gos to valid offset.
        /// </summary>
        private void GoToValidOffset()
            {
            // Reassigning through the setter re-applies ValidateOffset to the current offset
            // before the snap target is computed.
            Offset = Offset;
            int beginOffset = Offset;
            int endOffset = beginOffset;

            StopOffsetAnim();

            // The target centres the item covering the centre line in the last layout: chunk 2
            // with Height 210 and itemHeight 70 gives endOffset -70.
            int chunk = SelectedChunk;
            int default_chunk_offset = Height / 2 - itemHeight / 2;
            endOffset = default_chunk_offset - itemHeight * chunk;
            
            if (endOffset != beginOffset)
                {
                // Each progress value goes to OnOffsetChange; on completion the index is committed
                // and ValueChanged is raised.
                gotoDefaultAnim = new Animation(Animation.DefaultDuration, beginOffset, endOffset, 0);
                gotoDefaultAnim.Progress += new EventHandler<AnimEventArgs>(OnOffsetAnimProgress);
                gotoDefaultAnim.Complete += new EventHandler<AnimEventArgs>(gotoDefaultAnim_Complete);
                gotoDefaultAnim.InvokeAsync();
                }
            else
                {
                // Already aligned, so the value is committed and announced at once. ValueChanged
                // fires here and on completion even if the value is the same as before.
                selectedIndex = GetSelectedChunk();
                if (ValueChanged != null)
                    {
                    ValueChanged(SelectedValue);
                    }
                }
            }

        void gotoDefaultAnim_Complete(object sender, AnimEventArgs e)
            {
            // Reads the centred item from the layout positions reached by the end of the
            // animation.
            selectedIndex = GetSelectedChunk();
            if (ValueChanged != null)
                {
                ValueChanged(SelectedValue);
                }
            }

        #region IScrollEventBehavior Members

        /// <summary>
        /// Raises the <see cref="Renderer.Controls.Interfaces.IScrollEventBehavior.Scroll"/> event.
        /// </summary>
        /// <param name="e"><see cref="Renderer.Controls.ScrollEventArgs"/> associated with the event.</param>
        /// <remarks>
        /// This version will scroll only every next pixel according to <see cref="Renderer.Controls.ScrollEventArgs.Dy"/>
        /// </remarks>
        public virtual void OnScroll(ScrollEventArgs e)
            {
            if (!e.Handled && scroll)
                {
                e.Handled = true;
                int delta = e.Dy;

                // Dy is added to the drag's start offset, not the current one, so it counts as the
                // total movement since the drag began.
                Offset = offset0 + delta;

                // The setter clamped the position, so the base moves to the clamped offset, later
                // moves start from that edge, and Cancel is set. Example: maximum 105, offset0 80
                // and Dy 50 give 130, clamped to 105.
                if (Offset != offset0 + delta)
                    {
                    offset0 = Offset;
                    e.Cancel = true;
                    }
                }
            }

        /// <summary>
        /// Raises the <see cref="Renderer.Controls.Interfaces.IScrollEventBehavior.BeginScrollData"/> event.
        /// </summary>
        /// <param name="e"><see cref="Renderer.Controls.BeginScrollEventArgs"/> associated with the event.</param>
        public virtual void OnBeginScrollData(BeginScrollEventArgs e)
            {
            beginChunk = SelectedChunk;
            scroll = false;
            // Only vertical scrolls are taken; other directions are left unhandled.
            if (!e.Handled && (e.ScrollDirection & (ScrollDirection.Up | ScrollDirection.Down)) != 0)
                {
                // A snap in progress is stopped so the drag starts from the offset shown now.
                StopOffsetAnim();
                // With zero or one value there is nothing to scroll, so the scroll is cancelled
                // but still marked handled.
                if (visValues.Count > 1)
                    {
                    scroll = true;
                    offset0 = Offset;
                    }
                else
                    {
                    e.Cancel = true;
                    }
                e.Handled = true;
                }
            }

        /// <summary>
        /// Raises the <see cref="Renderer.Controls.Interfaces.IScrollEventBehavior.EndScrollData"/> event.
        /// </summary>
        /// <param name="e"><see cref="Renderer.Controls.EndScrollEventArgs"/> associated with the event.</param>
        public virtual void OnEndScrollData(EndScrollEventArgs e)
            {
            if (scroll)
                {
                // Snaps only after a drag that was accepted, then clears the flag for the next
                // one.
                GoToValidOffset();
                }
            scroll = false;
            }
        #endregion

        #region Animation overrides
        /// <summary>
        /// Called when, offset animation progress.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Renderer.Animations.AnimEventArgs"/> instance containing the event data.</param>
        private void OnOffsetAnimProgress(object sender, AnimEventArgs e)
            {
            // ValidateOffset is bypassed here; the end target from GoToValidOffset centres an
            // existing item and so lies within the clamp range.
            OnOffsetChange(e.Value);
            }

        /// <summary>
        /// Stops the offset anim.
        /// </summary>
        private void StopOffsetAnim()
            {
            // The reference is kept after Abort; the next GoToValidOffset replaces it.
            if (gotoDefaultAnim != null)
                {
                gotoDefaultAnim.Abort();
                }
            }
        #endregion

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
                // Only a different skin triggers ApplySkin, so reassigning the same skin keeps the
                // current font and colour.
                if (skin != value)
                    {
                    skin = value;
                    ApplySkin();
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
            // The cast requires the skin found under this name to be a ValueSelectorSkin; anything
            // else throws InvalidCastException.
            Skin = (ValueSelectorSkin)SkinContainer.Skin(skinName);
            }

        protected void ApplySkin()
            {
            // Assigning Font can remeasure itemHeight through the Font setter. The chosen colour
            // depends on Enabled at the moment the skin is applied.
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
