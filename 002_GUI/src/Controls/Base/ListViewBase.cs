/*
 * A virtualised, vertically scrolling list control. It asks a VirtualItemCollection for items,
 * lays out only those visible from the current TopOffset, and pins the header above the first
 * visible item to the top of the item area. TopOffset is the shared scroll state: drag gestures,
 * ScrollTo animations, keyboard selection via EnsureVisible and the scrollbar's ValueChanged all
 * write it, and it writes back to the scrollbar and invalidates layout. ShowScrollbar shows the
 * bar and restarts its idle timer; hiding hooks HideScrollbarDelay onto Screen.Tick. Bulk changes
 * belong between BeginInit and EndInit, which re-clamps the offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Renderer.Core;
using Renderer.Animations;
using System.Windows.Forms;
using WindowsMobile.Led;

namespace Renderer.Controls.Base
{
    public class ListViewBase : EventControl, IMouseEventBehavior, IScrollEventBehavior, IInputEventBehavior, Interfaces.ITransitionBehavior, ISkinned<ListViewBaseSkin>
    {
        /// <summary>
        /// Idle time before HideScrollbarDelay starts lowering the scrollbar alpha. It is measured
        /// against hideScrollbarTick, which is taken from Environment.TickCount.
        /// </summary>
        public const int HideScrollbarDelayValue = 3500;
        public const int BorderSize = 0;
        /// <summary>
        /// Used as the header alpha and also as the scrollbar's shown alpha; the fade in
        /// HideScrollbarDelay never rises above it.
        /// </summary>
        public const int HeaderAlpha = 220;
        public const int TopHeaderAlpha = 220;

        /// <summary>
        /// TopOffset captured when a vertical drag begins; OnScroll subtracts the drag distance
        /// from it.
        /// </summary>
        int mouseTop;
        bool initializing;
        VScrollBar vScrollBar;
        bool showScrollBar;
        Classes.ControlCollection subControls;
        int top;
        ItemBase selectedItem;
        Animation moveAnimation;
        List<ItemBase> headers = new List<ItemBase>();
        Margin containerMargin;
        /// <summary>
        /// Cached client bounds shrunk by ItemsMargin. It is reset to Empty in OnSizeChanged and
        /// PreLayout so MarginRect recomputes it on the next read.
        /// </summary>
        Rectangle marginRect;
        Margin selectMargin;
        /// <summary>
        /// Tick of the last show request or hide. HideScrollbarDelay measures the elapsed time from
        /// it.
        /// </summary>
        int hideScrollbarTick;

        protected int scrollBarAlpha = 255;
        protected bool alwaysShowScrollbar;
        #region Events
        private EventHandler<ItemEventArgs> AttachItemHandler;
        private EventHandler<ItemEventArgs> DetachItemHandler;
        private EventHandler<ItemEventArgs> SelectedItemChangedHandler;
        private EventHandler<ItemEventArgs> ItemClickedHandler;
        private EventHandler<ItemEventArgs> ItemWasAddedHandler;
        #endregion

        /// <summary>
        /// Set only when a gesture begins mostly vertical (Ay &gt; Ax); OnScroll moves the content
        /// only while it is set.
        /// </summary>
        bool notifyScroll;
        public ListViewBase()
        {
            subControls = new Classes.ControlCollection(this);
            // Items must exist before ItemHeight is assigned, because ItemHeight forwards to the
            // collection.
            Items = new Classes.VirtualItemCollection(this);
            ItemHeight = Control.ScaleY(40);

            vScrollBar = new VScrollBar();
            vScrollBar.Alpha = HeaderAlpha;
            vScrollBar.Visible = false;
            vScrollBar.Value = 0;

            vScrollBar.ValueChanged += OnScrollbarValueChanged;

            containerMargin = new Margin(0);
        }

        void OnScrollbarValueChanged(object sender, EventArgs e)
        {
            // Dragging the scrollbar scrolls the content. There is no feedback loop: TopOffset
            // pushes the same value back, and its setter ignores a value equal to the current one.
            TopOffset = vScrollBar.Value;
        }

        public override void Dispose()
        {
            // Aborts any running scroll animation so it cannot keep writing TopOffset after
            // disposal.
            StopScrolling();
            ShowScrollbar = false;
            
            if (moveAnimation != null)
                moveAnimation.Abort();
            base.Dispose();
        }

        public virtual Vibration Vibrator
        { get; set; }

        protected VScrollBar VScrollBar
        {
            get { return vScrollBar; }
        }

        public Margin ItemsMargin
        {
            get { return containerMargin; }
            set {
                if(containerMargin != value)
                {
                    containerMargin = value;
                    // Routed through OnSizeChanged so the cached marginRect is dropped and the
                    // offset is re-clamped for the new margins.
                    OnSizeChanged();
                }
            }
        }

        public Margin SelectMargin
        {
            get { return selectMargin; }
            set
            {
                if (selectMargin != value)
                {
                    selectMargin = value;
                    OnSizeChanged();
                }
            }
        }

        public bool IsInitializing
        {
            get { return initializing; }
        }

        public bool AlwaysShowScrollbar
        {
            get { return alwaysShowScrollbar; }
            set
            {
                if (alwaysShowScrollbar != value)
                {
                    alwaysShowScrollbar = value;
                    // Turning the option on shows the bar only when the content is taller than the
                    // control. Turning it off clears it at once, since the ShowScrollbar setter no
                    // longer upgrades false to true.
                    if(value)
                    {
                        if(CanShowScrollbar())
                         ShowScrollbar = true;
                    }
                    else
                    {
                        ShowScrollbar = false;
                    }
                }
            }
        }

        protected Rectangle MarginRect
        {
            get
            {
                // Example: ClientBounds (0,0,240,320) with LeftZero 5, TopZero 10, RightZero 5 and
                // BottomZero 10 gives (5,10,230,300). An empty result is simply recomputed on
                // every read.
                if (marginRect.IsEmpty)
                {
                    Margin margin = containerMargin;
                    Rectangle rectangle = ClientBounds;
                    rectangle.Offset(margin.LeftZero, margin.TopZero);
                    rectangle.Width -= margin.LeftZero + margin.RightZero;
                    rectangle.Height -= margin.TopZero + margin.BottomZero;
                    marginRect = rectangle;
                }

                return marginRect;
            }
        }

        public int TotalHeight
        {
            get { return Items.TotalHeight; }
        }

        public int ItemCount
        {
            get { return Items.ItemCount; }
            set
            {
                if (Items.ItemCount != value)
                {
                    Items.ItemCount = value;
                    // Includes the Layout flag so OnLayoutChildControls rebuilds the visible items
                    // for the new count.
                    Invalidate(InvalidationFlag.Custom | InvalidationFlag.Appearance | InvalidationFlag.Layout);
                }
            }
        }

        public ItemBase SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Values that are unchanged, or are items that do not implement ISelectable, are
                // ignored. Null is accepted and clears the selection.
                if (selectedItem != value && (value == null || value is Interfaces.ISelectable))
                {
                    OnSelectedItemChanged(selectedItem, value);
                }
            }
        }

        /// <summary>
        /// Top position of the content in the listview
        /// The top position is the negated offset of the content from the top.
        /// </summary>
        public int TopOffset
        {
            get { return top; }
            set
            {
                // When the control cannot scroll, every request collapses to 0.
                if (!CanScroll)
                    value = 0;
                if (top != value)
                {
                    // The order matters: invalidate, store, notify subclasses with both values,
                    // then sync the scrollbar. The scrollbar's ValueChanged then re-enters this
                    // setter with an equal value and stops at the check above.
                    Invalidate(InvalidationFlag.LayoutAppearance);
                    int oldOffset = top;
                    top = value;
                    OnTopOffsetChanged(oldOffset, value);
                    vScrollBar.Value = value;
                }
            }
        }

        protected virtual bool CanScroll
        {
            get { return true; }
        }

        public virtual bool ShowScrollbar
        {
            get { return showScrollBar; }
            set
            {
                // A false request becomes true when AlwaysShowScrollbar is set and the content
                // overflows, so an always-shown bar survives key-up and gesture-end hides.
                bool canShow = CanShowScrollbar();
                value = value || (AlwaysShowScrollbar ? canShow : false);

                // Every true request resets the alpha and hideScrollbarTick, even when the bar is
                // already shown. This restarts the idle timer.
                if(value)
                {
                    vScrollBar.Alpha = HeaderAlpha;
                    hideScrollbarTick = Environment.TickCount;
                }
                if (showScrollBar != value)
                {
                    showScrollBar = value;
                    if (showScrollBar)
                    {
                        if (!VScrollBar.Visible)
                        {
                            VScrollBar.Alpha = HeaderAlpha;
                            VScrollBar.Visible = true;
                            // Showing cancels any pending fade. This happens only when the bar was
                            // hidden, the same case in which hiding subscribed it.
                            Screen.Tick -= HideScrollbarDelay;
                        }
                    }
                    else
                    {
                        // On hide, HideScrollbarDelay is hooked to Screen.Tick unless the bar is
                        // always shown. The bar's Visible flag is cleared immediately either way,
                        // and the handler unsubscribes once the alpha reaches 0.
                        if(!AlwaysShowScrollbar)
                        {
                            hideScrollbarTick = Environment.TickCount;
                            Screen.Tick += HideScrollbarDelay;
                        }
                        
                        vScrollBar.Visible = false;
                    }
                    Invalidate(InvalidationFlag.LayoutAppearance);
                }
            }
        }
        #region Items
        public Classes.VirtualItemCollection Items { get; private set; }
        #endregion

        #region Initialization & Dispose
        public virtual int ItemHeight
        {
            get { return Items.ItemHeight; }
            set { Items.ItemHeight = value; }
        }

        public virtual bool IsItemSelected(ItemBase item)
        {
            return item == SelectedItem;
        }
        #endregion

        #region Interface And Stuff
        protected override void OnSizeChanged()
        {
            // Drop the cached margin rectangle before anything below reads MarginRect.
            marginRect = Rectangle.Empty;

            base.OnSizeChanged();
            // Keeps the selected item on screen after a resize by recomputing TopOffset for the
            // new height.
            if (SelectedItem != null)
            {
                PreLayout();
                EnsureVisible(SelectedItem);
            }
            // Clamping runs animated, and only once the control is initialised.
            if (!CheckFlag(InvalidationFlag.Uninitialized))
            {
                EnsureValidOffset(true);
            }
            if (AlwaysShowScrollbar)
                AdjustScrollbar();
        }

        bool CanShowScrollbar()
        {
            // True only when the content is strictly taller than the control; equal heights need
            // no scrollbar.
            return Height < TotalHeight;
        }

        protected internal virtual ItemBase OnAttachItem(int index)
        {
            // Asks AttachItem subscribers to supply the item for index. The result is null when
            // there is no subscriber or the handler leaves Item unset.
            if (AttachItemHandler != null)
            {
                ItemEventArgs e = new ItemEventArgs(index);
                AttachItemHandler(this, e);
                return e.Item;
            }
            return null;
        }

        protected internal virtual void OnDetachItem(int index, ItemBase item)
        {
            // The item is told first, then subscribers get the index and the same item. The item
            // must not be null.
            item.OnDetach(index);
            if(DetachItemHandler != null)
            {
                ItemEventArgs e = new ItemEventArgs(index);
                e.Item = item;
                DetachItemHandler(this, e);
            }
        }

        protected virtual void OnTopOffsetChanged(int oldOffset, int newOffset)
        {
        }
        #endregion
        #region Layout
        /// <summary>
        /// This may be an ItemBase or multipal ItemBase things
        /// </summary>
        protected List<ItemBase> Headers { get { return headers; } }
        protected virtual void OnLayoutChildControls()
        {
            // Drops an always-shown bar once the content no longer exceeds the control height.
            if (AlwaysShowScrollbar && vScrollBar.Visible && TotalHeight < Height)
                ShowScrollbar = false;

            // The child list is rebuilt from scratch on every layout, so only items inside the
            // current window are children.
            subControls.Clear();

            int itemIndex = GetItemAt(TopOffset);
            // The item width shrinks by the scrollbar width only while the bar is visible.
            int scrollWidth = vScrollBar.Visible ? vScrollBar.Width : 0;
            Margin margin = ItemsMargin;

            Rectangle subRect = new Rectangle(margin.LeftZero, margin.TopZero, Width - margin.LeftZero - margin.RightZero - scrollWidth, Height - margin.TopZero - margin.BottomZero);
            if (itemIndex >= 0)
            {
                headers.Clear();
                // y is the content-space offset of the first visible item. The screen Y is y -
                // TopOffset + subRect.Top, so with offset 80, TopOffset 100 and top 0 the item
                // sits at -20, partly above the edge.
                int y = Items.GetOffset(itemIndex);

                for (int i = itemIndex; i < ItemCount; i++)
                {
                    ItemBase layoutItem = Items[i];

                    layoutItem.Bounds = new Rectangle(subRect.Left, y - TopOffset + subRect.Top, subRect.Width, layoutItem.Height);

                    // y advances by ActualHeight, while the bounds above use Height.
                    y += layoutItem.ActualHeight;

                    // The first item starting at or below the bottom edge ends the pass. It has
                    // received bounds but is not added.
                    if (layoutItem.Y >= subRect.Bottom)
                        break;
                    else
                    {
                        // Headers are held back and appended after the ordinary items, so they
                        // follow them in the child list.
                        if (layoutItem is ItemHeader)
                        {
                            headers.Add(layoutItem);
                            layoutItem.Alpha = ListViewBase.HeaderAlpha;
                            // A header scrolled above the top is clamped to Y 0, not to
                            // subRect.Top.
                            if (layoutItem.Y < 0)
                            {
                                layoutItem.Location = new Point(layoutItem.X, 0);
                            }
                        }
                        else
                        {
                            subControls.Add(layoutItem);
                        }
                    }
                }

                // The header governing the first visible item is pinned to the top of the item
                // area. It is skipped in the loop below, so it is added only once.
                int topHeaderIndex = Items.GetHeaderIndexAboveIndex(itemIndex);
                ItemHeader topHeader = null;
                if (topHeaderIndex >= 0)
                {
                    topHeader = Items[topHeaderIndex] as ItemHeader;

                    subControls.Remove(topHeader);
                    topHeader.Alpha = ListViewBase.TopHeaderAlpha;
                    topHeader.Bounds = new Rectangle(subRect.Left, subRect.Top, subRect.Width, Items[topHeaderIndex].Height);
                    subControls.Add(topHeader);
                }

                foreach (ItemBase header in headers)
                {
                    if (topHeader != header)
                    {
                        subControls.Add(header);
                    }
                }

                // The list is only a scratch buffer during layout; it is cleared again here.
                headers.Clear();
            }
            if (vScrollBar != null && vScrollBar.Visible)
            {
                // The scrollbar is added last, after items and headers.
                subControls.Add(vScrollBar);
            }
        }

        /// <summary>
        /// The parameter shadows the TopOffset property. A negative result makes
        /// OnLayoutChildControls skip item layout.
        /// </summary>
        public int GetItemAt(int TopOffset)
        {
            return Items.GetItemIndexFromTop(TopOffset);
        }
        #endregion

        #region Selection
        protected virtual void OnSelectedItemChanged(ItemBase oldItem, ItemBase newItem)
        {
            // The field is updated before notifying either item, so each item's OnSelectedChanged
            // already sees the new SelectedItem through IsItemSelected.
            selectedItem = newItem;
            if (oldItem != null)
            {
                oldItem.OnSelectedChanged();
            }
            if (newItem != null)
            {
                newItem.OnSelectedChanged();
            }
            if(SelectedItemChangedHandler != null)
            {
                // The index is -1 because only the item is reported.
                SelectedItemChangedHandler(this, new ItemEventArgs( -1) { Item = newItem });
            }
            Invalidate(InvalidationFlag.Custom | InvalidationFlag.Appearance);
        }

        public virtual void OnItemClick(ItemBase item)
        {
            if(ItemClickedHandler != null)
            {
                ItemClickedHandler(this, new ItemEventArgs(-1) { Item = item });
            }
        }
        #endregion

        public virtual void EnsureValidOffset(bool animate)
        {
            // The allowed range is 0 to TotalHeight - MarginRect.Bottom. Example: TotalHeight 1000
            // and MarginRect (0,10,240,300) give Bottom 310, so TopOffset 800 is pulled back to
            // 690. Being above 0 always animates; only the lower clamp honours animate.
            Rectangle margin = MarginRect;
            if (TotalHeight > margin.Height)
            {
                int min = 0;
                int max = margin.Bottom;
                if (TopOffset < min)
                {
                    ScrollTo(min);
                }
                else if (TopOffset + max + min > TotalHeight)
                {
                    int maxTop = TotalHeight - max - min;
                    if (animate)
                        ScrollTo(maxTop);
                    else
                        TopOffset = maxTop;
                }
            }
            else if (TopOffset != 0)
            {
                // When the content fits, any offset returns to 0, always animated.
                ScrollTo(0);
            }
        }

        public void ScrollTo(int top)
        {
            // Aborting first keeps two animations from writing TopOffset at once.
            StopScrolling();
            // Runs asynchronously for a duration of 200 from the current offset. Each Progress
            // step sets TopOffset, which moves the scrollbar and invalidates layout.
            moveAnimation = new Animation(200, TopOffset, top, 0);
            moveAnimation.Progress += OnScrolling;
            moveAnimation.InvokeAsync();
        }
        public void ScrollToSync(int top)
        {
            StopScrolling();
            // Same as ScrollTo but uses Invoke with the default duration, running the whole
            // animation before returning.
            moveAnimation = new Animation(Animation.DefaultDuration, TopOffset, top, 0);
            moveAnimation.Progress += OnScrolling;
            moveAnimation.Invoke();
        }

        void OnScrolling(object sender, AnimEventArgs e)
        {
            TopOffset = e.Value;
        }

        protected virtual void StopScrolling()
        {
            if (moveAnimation != null)
                moveAnimation.Abort();
        }

        public int IndexOfItem(ItemBase item)
        {
            return Items.IndexOf(item);
        }
        public ItemBase GetItem(int index)
        {
            return Items[index];
        }

        #region FocusStuff
        public void SelectNextItem()
        {
            // Walks forward from the item after the selection, or from 0 when nothing is selected,
            // to the first ISelectable. If none is found, the selection is unchanged.
            int i = SelectedItem == null ? 0 : SelectedItem.ItemIndex + 1;
            for (; i < ItemCount; i++)
            {
                ItemBase item = GetItem(i);
                if (item is Interfaces.ISelectable)
                {
                    SelectedItem = item;
                    EnsureVisible(item);
                    item.Focus();
                    break;
                }
            }
        }

        public void SelectPrevItem()
        {
            // With no selection, the search starts at the last item and walks backward to the
            // first ISelectable.
            int i = SelectedItem == null ? (ItemCount - 1) : (SelectedItem.ItemIndex - 1);

            if (i >= 0)
            {
                for (; i >= 0; i--)
                {
                    ItemBase item = GetItem(i);
                    if (item is Interfaces.ISelectable)
                    {
                        SelectedItem = item;
                        EnsureVisible(item);
                        item.Focus();
                        break;
                    }
                }
            }
        }

        public virtual void ClickSelectedItem()
        {
            ItemBase selected = SelectedItem;
            // A null selection fails the type test, so nothing is clicked.
            if (selected is Interfaces.ISelectable)
            {
                selected.OnClick();
            }
        }

        public virtual void EnsureVisible(ItemBase item)
        {
            // The position is computed in content space. Example: visible height 300 with no
            // select margins, a 20-high header at index 0, TopOffset 100. An item at 500 with
            // height 40 ends at 540, and 440 > 300 gives TopOffset 240, so its bottom meets the
            // visible bottom. An item at 50 gives -50 < 20, so TopOffset 30 places it just under
            // the header.
            int index = Items.IndexOf(item);
            int top = Items.GetOffset(index);
            int bottom = top + item.Height;
            int headerHeight = 0;
            int visibleHeight = MarginRect.Height - SelectMargin.BottomZero;
            int topMargin = SelectMargin.TopZero;
            // Only a header at index 0 is counted, as an allowance for the pinned header.
            if (ItemCount > 0 && GetItem(0) is ItemHeader)
            {
                headerHeight += GetItem(0).Height;
            }
            if (bottom - TopOffset > visibleHeight)
            {
                // The offset is written directly, without animation or clamping.
                TopOffset = -(visibleHeight - bottom);
            }
            else if (top - TopOffset < (headerHeight + topMargin))
            {
                TopOffset = -(headerHeight + topMargin - top);
            }
        }
        public virtual void FocusItem()
        {
            ItemBase item = SelectedItem;
            if (item == null)
            {
                // Without a selection, the first item is brought into view. Focus goes only to
                // ISelectable items, and SelectedItem is not changed.
                item = (ItemCount > 0 ? GetItem(0) : null);
            }
            if (item != null)
                EnsureVisible(item);
            if (item != null && item is Interfaces.ISelectable)
            {
                item.Focus();
            }
        }
        #endregion
        public virtual void SelectItem(ItemBase item)
        {
            SelectedItem = item;
        }
        void HideScrollbarDelay(object sender, TimeEventArgs e)
        {
            // Example: 3700 elapsed is 200 past the delay, giving alpha 255 - 100 = 155. Values
            // above HeaderAlpha clamp to 220, so the fade visibly starts about 70 past the delay
            // and hits 0 at 510 past it. The handler then unsubscribes itself.
            int tickDif = e.Tick - hideScrollbarTick;
            if (tickDif > HideScrollbarDelayValue)
            {
                tickDif -= HideScrollbarDelayValue;
                int alpha = 255 - (tickDif / 2);
                if (alpha < 0)
                    alpha = 0;
                if (alpha > HeaderAlpha)
                    alpha = HeaderAlpha;
                vScrollBar.Alpha = alpha;

                if (alpha <= 0)
                {
                    Screen.Tick -= HideScrollbarDelay;
                    vScrollBar.Visible = false;
                }
            }
        }

        #region EventStuff
        public event EventHandler<ItemEventArgs> AttachItem
        {
            add { AttachItemHandler += value; }
            remove { AttachItemHandler -= value; }
        }
        public event EventHandler<ItemEventArgs> DetachItem
        {
            add { DetachItemHandler += value; }
            remove { DetachItemHandler -= value; }
        }
        public event EventHandler<ItemEventArgs> SelectedItemChanged
        {
            add { SelectedItemChangedHandler += value; }
            remove { SelectedItemChangedHandler -= value; }
        }
        public event EventHandler<ItemEventArgs> ItemClicked
        {
            add { ItemClickedHandler += value; }
            remove { ItemClickedHandler -= value; }
        }
        public event EventHandler<ItemEventArgs> ItemWasAdd
        {
            add { ItemWasAddedHandler += value; }
            remove { ItemWasAddedHandler -= value; }
        }
        #endregion

        /// <summary>
        /// The index is not used; any height change triggers a full relayout.
        /// </summary>
        internal void ItemHeightChanged(int index) {
            Invalidate(InvalidationFlag.LayoutAppearance);
        }
        public virtual void ItemRemoved(int index, ItemBase removed) {
            // When the selected item is removed, selection moves to the item found below the same
            // index. If index is no longer below ItemCount, the previous index is used instead; -1
            // leaves nothing selected.
            if (removed == SelectedItem)
            {
                int lastIndex = index < ItemCount ? index : --index;
                SelectedItem = (lastIndex >= 0) ? Classes.ListViewUtil.GetNextItemBelowIndex(lastIndex, Items) : null;
            }
            // During initialisation the scrollbar is left alone; EndInit settles it.
            if (!initializing && !CanShowScrollbar())
            {
                ShowScrollbar = false;
            }
        }
        public virtual void ItemAdded(int index){
            // An always-shown bar needs its range refreshed for the new TotalHeight, and appears
            // once the content overflows.
            if(AlwaysShowScrollbar)
            {
                AdjustScrollbar();
                if (CanShowScrollbar())
                    ShowScrollbar = true;
            }
            if(ItemWasAddedHandler != null)
            {
                ItemEventArgs args = new ItemEventArgs(index);
                args.Item = Items[index];
                ItemWasAddedHandler(this, args);
            }
            Invalidate(InvalidationFlag.LayoutAppearance);
        }

        protected virtual void OnItemsChanged()
        {
        }

        public virtual void BeginInit()
        {
            // While set, ItemRemoved does not hide the scrollbar.
            Items.Initializing = true;
            initializing = true;
        }

        public virtual void EndInit()
        {
            Items.Initializing = false;
            initializing = false;
            // Visibility and offset are settled once for the whole batch. The offset is clamped
            // without animation so the content does not visibly slide after loading.
            if (!CanShowScrollbar())
            {
                ShowScrollbar = false;
            }
            EnsureValidOffset(false);
            Invalidate(InvalidationFlag.LayoutAppearance);
        }

        protected internal override IList<Control> SubControls
        {
            get { return subControls; }
        }
        public override void OnMouseDown(MouseDownEventArgs e)
        {
            // A touch halts any running scroll animation, and the press is marked handled.
            StopScrolling();
            e.Handled = true;
            base.OnMouseDown(e);
        }

        public override void OnMouseUp(MouseUpEventArgs e)
        {
            StopScrolling();

            base.OnMouseUp(e);

            // Releasing hides the bar unless the ShowScrollbar setter keeps it for
            // AlwaysShowScrollbar.
            ShowScrollbar = false;

            // Only a real button release snaps an out-of-range offset back into range.
            if (e.Reason == MouseUpReason.ButtonUp)
            {
                EnsureValidOffset(true);
            }
        }

        protected override void PreLayout()
        {
            // Layout or appearance changes may alter the client bounds, so the margin cache is
            // dropped.
            if ((this.InvalidationMask & (InvalidationFlag.Layout | InvalidationFlag.Appearance)) != 0)
            {
                marginRect = Rectangle.Empty;
            }
            base.PreLayout();
        }
        protected override void OnLayout()
        {
            // Children are laid out first, then the scrollbar geometry is refreshed from the
            // current size and TotalHeight.
            OnLayoutChildControls();

            AdjustScrollbar();
        }

        private void AdjustScrollbar()
        {
            // The bar runs down the right edge at full height. Maximum TotalHeight with
            // LargeChange Height makes its value range match TopOffset.
            vScrollBar.Bounds = Control.ScaledRect(this.Width - vScrollBar.Width, 0, vScrollBar.Width, this.Height);
            vScrollBar.Maximum = TotalHeight;
            vScrollBar.LargeChange = Height;
        }

        #region IScrollEventBehavior Members

        public virtual void OnScroll(ScrollEventArgs e)
        {
            if (!e.Handled)
            {
                if (notifyScroll)
                {
                    ShowScrollbar = true;

                    e.Handled = true;
                    int diff, actual;
                    // The content follows the pointer: a start offset of 200 dragged down 50 gives
                    // 150. While the pointer is down the offset may leave the valid range.
                    diff = e.Position.Y - e.StartPosition.Y;
                    TopOffset = mouseTop - diff;
                    actual = TopOffset;

                    if (!e.IsMouseDown)
                    {
                        // Once the pointer is up, leaving the range cancels the scroll;
                        // EnsureValidOffset then restores it at the end of the gesture.
                        if (actual < 0 || actual + ClientHeight > TotalHeight)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }
        public virtual void OnBeginScrollData(BeginScrollEventArgs e)
        {
            if (!e.Handled)
            {
                // Only gestures with more vertical than horizontal movement are claimed; ties go
                // unclaimed, so horizontal gestures reach other handlers.
                if (e.Ay > e.Ax)
                {
                    notifyScroll = true;
                    ShowScrollbar = true;

                    // The start offset is recorded so OnScroll can apply the drag distance to it.
                    mouseTop = TopOffset;
                    e.Handled = true;
                    // When the control cannot scroll, the gesture is still claimed but cancelled.
                    if (!CanScroll)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else
                    notifyScroll = false;
            }
        }
        public virtual void OnEndScrollData(EndScrollEventArgs e)
        {
            // Every gesture end clears drag mode, hides the bar and animates the offset back into
            // range.
            notifyScroll = false;
            ShowScrollbar = false;

            e.Handled = true;
            EnsureValidOffset(true);
        }

        public bool AcceptScrollData
        {
            get { return true; }
        }

        #endregion

        #region IInputEventBehavior Members

        public virtual void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Any key shows the bar and restarts its idle timer; only Up and Down are consumed, to
            // move the selection.
            ShowScrollbar = true;
            if (!e.Handled)
            {
                switch (e.KeyCode)
                {
                    case Keys.Down:
                        {
                            e.Handled = true;
                            SelectNextItem();
                            break;
                        }
                    case Keys.Up:
                        {
                            e.Handled = true;
                            SelectPrevItem();
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        public virtual void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            // Releasing a key hides the bar, subject to AlwaysShowScrollbar.
            ShowScrollbar = false;
        }
        public virtual void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!e.Handled)
            {
                switch (e.KeyChar)
                {
                    // Enter clicks the selected item.
                    case '\r':
                        {
                            e.Handled = true;
                            ClickSelectedItem();
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        public override void OnGotFocus()
        {
            base.OnGotFocus();
        }

        public virtual bool CanFocus
        {
            get { return true; }
        }
        #endregion

        #region ITransitionBehavior Members
        void Interfaces.ITransitionBehavior.StopAnimations()
        {
            // Used when a transition starts: it hides the bar and halts any scroll animation.
            ShowScrollbar = false;
            StopScrolling();
        }
        #endregion


        #region Skin
        private ListViewBaseSkin skin;
        /// <summary>
        /// Gets the skin used by this type
        /// </summary>
        public ListViewBaseSkin Skin
        {
            get
            {
                // A default skin is created lazily without calling ApplySkin, so TextColor is only
                // copied from it when a skin is assigned.
                if (skin == null)
                    skin = new ListViewBaseSkin();
                return skin;
            }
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
        /// Only TextColor is copied from the skin here.
        /// </summary>
        protected virtual void ApplySkin()
        {
            this.TextColor = Skin.TextColor;
        }


        private string skinName;
        private UniversalSkinContainer SkinContainer;
        /// <summary>
        /// Sets the information used to obtain the skin from a skincontainer
        /// </summary>
        /// <param name="Container"></param>
        /// <param name="SkinName"></param>
        public void SetSkinInfo(UniversalSkinContainer Container, string SkinName)
        {
            // The container's skin is cast directly, so a skin of another type throws
            // InvalidCastException. A null result sets Skin to null, and the getter then falls
            // back to a new default.
            skinName = SkinName;
            SkinContainer = Container;
            Skin = (ListViewBaseSkin)SkinContainer.Skin(skinName);
        }
        #endregion
    }
}
