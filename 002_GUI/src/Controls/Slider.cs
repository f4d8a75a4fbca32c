/*
 * A horizontally paged scroller that wraps around. Each item in Chunks is one page, a full control
 * width wide. Offset is a pixel position along all chunks laid end to end. OnLayout rebuilds the
 * visible sub-control list from Offset. A horizontal drag records its start in OnBeginScrollData,
 * moves the offset in OnScroll, and OnEndScrollData animates it to the nearest chunk boundary. The
 * non-generic Slider is simply Slider<Control>.
 */
using System;
using System.Collections.Generic;

using Renderer.Utils;
using Renderer.Core;
using Renderer.Animations;


using Renderer.Visuals;
using Renderer.Controls.Classes;


namespace Renderer.Controls
{
    public class Slider : Slider<Control>
    {

    }
    /// <summary>
    /// Represents a scroll-panel in which you can put various controls to display.
    /// </summary>
    public class Slider<T> : NotifyEventControl, IScrollEventBehavior where T : Control
    {
        #region Fields
        private const int MaxLevel = 1000;
        /// <summary>
        /// Set only when a horizontal drag starts with more than one chunk. It gates both OnScroll
        /// and the snap at the end of the drag.
        /// </summary>
        private bool scroll;
        /// <summary>
        /// The Offset when the drag began. Scroll deltas are applied against it.
        /// </summary>
        private int offset0;
        /// <summary>
        /// Holds only the chunks placed by the last layout, unlike chunks, which holds every page.
        /// </summary>
        private ControlCollection subControls;
        private ControlCollection<T> chunks;
        private int offset;
        private Animation gotoDefaultAnim;
        private int beginChunk;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Slider()
        {
            // By default a released scroll is cancelled once it reaches another chunk (see
            // OnScroll).
            this.AutoStop = true;
            this.subControls = new ControlCollection(this);
            this.chunks = new ControlCollection<T>(this);
        }
        #endregion


        #region Destructors

        /// <summary>
        /// Aborts any running snap animation before the base teardown.
        /// </summary>
        public override void Dispose()
        {
            // Stop the anim
            if (gotoDefaultAnim != null)
                gotoDefaultAnim.Abort();

            base.Dispose();
        }
        #endregion

        #region Properties / Methods

        protected internal override IList<Control> SubControls
        {
            get { return this.subControls; }
        }
        /// <summary>
        /// Gets or sets the scroll-panel's offset.
        /// </summary>
        /// <value>The offset.</value>
        public int Offset { get { return this.offset; } set { value = ValidateOffset(value); if (value != offset) OnOffsetChange(value); } }
        /// <summary>
        /// Gets or sets the displayed Control
        /// </summary>
        /// <value>The control.</value>
        public int SelectedChunk
        {
            get { return GetSelectedChunk(); }
            set
            {
                // Chunk index times width, for example chunk 2 at width 240 gives 480. The Offset
                // setter then wraps it.
                int newOffset = value * this.Width;
                if (offset != newOffset)
                    Offset = newOffset;
            }
        }

        public IList<T> Chunks
        {
            get { return this.chunks; }
        }

        public bool AutoStop
        {
            get;
            set;
        }


        /// <summary>
        /// Wraps the offset into [-length, length], with both ends kept. For width 100 and 3 chunks
        /// (length 300), 650 becomes 50 and -700 becomes -100. No chunks or zero width gives 0.
        /// </summary>
        private int ValidateOffset(int offset)
        {
            int length = this.Chunks.Count * this.Width;
            if (length == 0)
                return 0;
            while (offset > length) offset -= length;
            while (offset < -length) offset += length;
            return offset;
        }

        /// <summary>
        /// Animation frames also arrive here, bypassing ValidateOffset. Invalidating layout and
        /// appearance makes the next OnLayout re-place the chunks.
        /// </summary>
        protected virtual void OnOffsetChange(int offset)
        {
            this.offset = offset;
            Invalidate(InvalidationFlag.LayoutAppearance);
        }


        protected override void OnLayout()
        {
            // Children are re-placed only for size, appearance or layout invalidations.
            if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Appearance | InvalidationFlag.Layout))
            {
                this.SubControls.Clear();

                int chunks = this.Chunks.Count;
                int length = this.Width * chunks;
                if (length == 0)
                {
                    base.OnLayout();
                    return;
                }
                // pos is normalised into [0, length). first is the chunk under the left edge, and
                // x (in (-Width, 0]) is where that chunk starts. For width 100, 3 chunks and
                // offset -50: pos is 250, first is 2, x is -50. Chunk 2 goes at -50 and chunk 0 at
                // 50.
                int pos = this.offset % length;
                if (pos < 0) pos += length;
                int first = pos / this.Width;
                if (first > chunks) first -= chunks;
                else if (first < 0) first += chunks;
                int x = first * this.Width - pos;
                if (x > length) x -= length;

                // x starts at most at 0, so normally two chunks are added, the second wrapping
                // back to index 0.
                while (x <= this.Width)
                {
                    Control child = this.Chunks[first];
                    child.Bounds = new System.Drawing.Rectangle(x, 0, this.Width, Height);
                    this.subControls.Add(child);
                    x += Width;
                    first++;
                    // With one chunk it is placed once, since setting Bounds again would move the
                    // same control.
                    if (chunks == 1) break;
                    if (first >= chunks)
                        first = 0;
                }
            }
            base.OnLayout();
        }


        /// <summary>
        /// Offset = Offset re-wraps the current value. A non-aligned offset is then animated to the
        /// nearest chunk boundary. For width 100 and 3 chunks, 160 gives piece 2 and animates 160
        /// to 200. An offset of -30 becomes 270 and animates to 300, which OnLayout reads as 0.
        /// </summary>
        private void GoToValidOffset()
        {
            Offset = Offset;
            int offset = this.Offset;
            this.StopOffsetAnim();
            if (offset % this.Width != 0)
            {
                int chunkWidth = this.Width;
                int chunks = this.chunks.Count;
                int offsetsWidth = chunkWidth * chunks;
                if (offset < 0) offset += offsetsWidth; // This should no be necessary.
                offset %= chunkWidth * chunks;
                // Get new x0-offset
                int piece = (offset + chunkWidth / 2) / chunkWidth;
                int x0 = piece * chunkWidth;
                if (offset - x0 > chunkWidth) offset -= offsetsWidth;
                gotoDefaultAnim = new Animation(Animation.DefaultDuration, offset, x0, 0);
                gotoDefaultAnim.Progress += OnOffsetAnimProgress;
                gotoDefaultAnim.InvokeAsync();
            }
        }
        /// <summary>
        /// Adding half a width rounds to the chunk covering the centre. For width 100 and 3 chunks,
        /// Offset 160 gives 210 and chunk 2. Offset -80 gives -30, which becomes 270 and chunk 2.
        /// </summary>
        protected virtual int GetSelectedChunk()
        {
            int width = this.Width;
            // A zero width is treated as 1 to avoid dividing by zero.
            if (width == 0)
                width = 1;
            int offset = this.Offset + (width / 2);
            // Assume the loaded controls are placed left to right,
            // and that this.Offset depending on the Animation is an offset
            // (actually the offset from right border of the chunk at the left)
            int chunks = this.Chunks.Count;
            if (chunks == 0)
                return 0;
            if (offset % width != 0)
            {
                // Interpolate the offset to valid position
                int chunkWidth = width;
                int offsetsWidth = chunkWidth * chunks;
                if (offset < 0) offset += offsetsWidth; // This should no be necessary.
                offset %= chunkWidth * chunks;
                // Get interpolated offset and new x0-offset
                int piece = (offset + chunkWidth / 2) / chunkWidth;
                int x0 = piece * chunkWidth;
                if (offset - x0 > chunkWidth) offset -= offsetsWidth;
            }
            // The modulo plus the correction below keeps the result in [0, chunks).
            int p = width > 0 ? (offset / width) % chunks : 0;
            if (p < 0) p += chunks;
            return p;
        }
        #endregion
        #region Event Forwarding
        /// <summary>
        /// Performs the IScrollEventBehavior::OnScroll.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnScroll(ScrollEventArgs e)
        {
            if (!e.Handled && scroll)
            {
                // After release, once the selected chunk differs from the one at drag start,
                // Cancel is set. The offset for this event is still applied.
                if (this.AutoStop && !e.IsMouseDown && beginChunk != this.SelectedChunk)
                {
                    e.Cancel = true;
                }
                e.Handled = true;
                // Dx is subtracted from the fixed start offset, so it is read as the total
                // displacement since the drag began. A positive Dx lowers the offset.
                Offset = offset0 - e.Dx;
            }
        }

        /// <summary>
        /// Performs the IScrollEventBehavior::OnBeginScrollData.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnBeginScrollData(BeginScrollEventArgs e)
        {
            // Recorded on every begin, including vertical drags that this slider ignores.
            this.beginChunk = this.SelectedChunk;
            scroll = false;
            // Only left or right drags are taken. With zero or one chunk the drag is claimed but
            // cancelled, so nothing moves.
            if (!e.Handled && (e.ScrollDirection & (ScrollDirection.Left | ScrollDirection.Right)) != 0)
            {
                StopOffsetAnim();
                if (Chunks.Count > 1)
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
        /// Performs the IScrollEventBehavior::OnEndScrollData.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnEndScrollData(EndScrollEventArgs e)
        {
            // Snaps only when this slider owned the drag.
            if (scroll)
                this.GoToValidOffset();
            scroll = false;
        }
        #endregion

        private void OnOffsetAnimProgress(object sender, AnimEventArgs e)
        {
            this.OnOffsetChange(e.Value);
        }
        private void StopOffsetAnim()
        {
            if (gotoDefaultAnim != null)
                gotoDefaultAnim.Abort();
        }
    }
}
