using System;
using System.Drawing;
using System.Collections.Generic;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.Visuals;
using Renderer.Utils;

namespace Renderer.Controls
{
    /// <summary>
    /// Implement the animations and visual for the listview item. Its possible to use it as a base for another type of listview item
    /// </summary>
    public class ListViewItem : ItemBase, ICompositeControl, IMouseEventBehavior, ISelectable
    {
        protected ListViewItemAnimation animation;
        /// <summary>
        /// The same list is handed to Visuals, and OnLayout changes its contents in place.
        /// </summary>
        private List<Visual> visuals = new List<Visual>(2);
        private BackgroundVisual background;
        private RectangleVisual borderLine;
        /// <summary>
        /// Initialized a new instance of a list view item.
        /// </summary>
        public ListViewItem()
        {
            Controls = new List<Control>();
            ShowBorderLine = true;
            Visuals = visuals;
        }
        /// <summary>
        /// Called whenever this control is disposed to allow it releasing
        /// resources allocated. always call base class implementation
        /// </summary>
        public override void Dispose()
        {
            // The visuals are disposed and detached, and the animation is aborted, before base
            // disposal.
            if (background != null)
                background.Dispose();
            if (borderLine != null)
                borderLine.Dispose();
            background = null;
            borderLine = null;
            Visuals = null;
            if (animation != null)
            {
                animation.Abort();
                animation = null;
            }
            base.Dispose();
        }
        /// <summary>
        /// Gets/sets a value indicating the visibility of the border line under the item.
        /// </summary>
        public bool ShowBorderLine { get; set; }
        /// <summary>
        /// Returns the actual hieght of the item, in floating state
        /// </summary>
        public override int ActualHeight
        {
            get
            {
                // The animated height is used only while the animation runs; afterwards Height
                // applies.
                if (animation != null && animation.IsRunning)
                    return animation.ActualHeight;
                return Height;
            }
        }

        public override Rectangle ActualBounds
        {
            get
            {
                // Once an animation has been created, bounds always come from ActualHeight, which
                // equals Height after the animation finishes.
                if (animation == null)
                    return base.ActualBounds;
                return new Rectangle(X, Y, Width, ActualHeight);
            }
            set
            {
                base.ActualBounds = value;
            }
        }

        private void InitBorderLine()
        {
            // A one-pixel line along the bottom edge in scaled units. For a scaled height of 60 it
            // covers row 59.
            if (borderLine != null)
                borderLine.Bounds = new Rectangle(0, ScaleY(Height) - 1, ScaleX(Width), 1);
        }
        private void InitBackground()
        {
            if (background != null)
                background.Bounds = Scale(ClientBounds);
        }
        protected override void OnLayout()
        {
            // Visuals are rebuilt only when one of these flags is pending.
            if (CheckFlag(
                InvalidationFlag.Size
                | InvalidationFlag.Color
                | InvalidationFlag.TextColor
                | InvalidationFlag.Appearance
                | InvalidationFlag.Layout))
            {
                if (IsSelected)
                {
                    // A highlight is shown only if the skin has a texture or the highlight color
                    // is not transparent. Colors and texture are taken when the visual is created
                    // and the instance is then reused.
                    if (Skin.Background != null || !Color.Transparent.Equals(HighlightedColor))
                    {
                        if (background == null)
                        {
                            background = new BackgroundVisual { Colors = ColorUtil.CreateFlatChromeColors(HighlightedColor), Style = RenderStyle.Chrome };
                            background.Texture = Skin.Background;
                            InitBackground();
                        }
                        if (!visuals.Contains(background))
                            visuals.Add(background);
                    }
                }
                else if (background != null)
                    visuals.Remove(background);
                if (ShowBorderLine)
                {
                    if (borderLine == null)
                    {
                        borderLine = new RectangleVisual { Color = Skin.ItemBorderLineColor };
                        InitBorderLine();
                    }
                    if (!visuals.Contains(borderLine))
                        visuals.Add(borderLine);
                }
                else
                {
                    // A hidden border line is disposed, and a new one is created if it is shown
                    // again.
                    if (borderLine != null)
                    {
                        visuals.Remove(borderLine);
                        borderLine.Dispose();
                    }
                    borderLine = null;
                }
                // Bounds are refreshed on every pass because the size may have changed since the
                // visuals were created.
                InitBackground();
                InitBorderLine();
            }

            base.OnLayout();
        }
        public override void OnSelectedChanged()
        {
            base.OnSelectedChanged();
            // Runs after base, which has already made this the list's SelectedItem.
            TextColor = IsSelected ? Skin.HighlightedTextColor : Skin.TextColor;
            Invalidate(InvalidationFlag.LayoutAppearance);
        }
        /// <summary>
        /// returns wether this item can animate or not
        /// </summary>
        public bool CanAnimate
        {
            get
            {
                // ListView is not checked for null, so this is only valid on an attached item.
                ListViewBase view = ListView;
                return !view.IsInitializing && view.Created && view.Visible;
            }
        }
        /// <summary>
        /// Called whenever this item is reqested to be Removed from the list
        /// This will only callend if item had its location on the screen.
        /// If you want to animate it, create the animation in this function and
        /// start him.
        /// </summary>
        public override void Removing()
        {
            // When the list is initializing, not created or hidden, the removal happens without
            // animation.
            if (CanAnimate)
            {
                animation = new ListViewItemAnimation(this);
                animation.PerformRemove();
            }
        }
        /// <summary>
        /// Called whenever this item is reqested to be inserted into the list
        /// This will only callend if item had its location on the screen.
        /// If you want to animate it, create the animation in this function and
        /// start him.
        /// </summary>
        public override void Inserting()
        {
            // Same rule as Removing: no animation unless the list is created, visible and not
            // initializing.
            if (CanAnimate)
            {
                animation = new ListViewItemAnimation(this);
                animation.PerformInsert();
            }
        }

        /// <summary>
        /// When given this item, should return all sub controls
        /// whether its nested or composite
        /// </summary>
        /// <returns></returns>
        public IList<Control> Controls
        {
            get;
            private set;
        }
        protected internal override IList<Control> SubControls
        {
            // Exposes the same list as Controls, so children added there are treated as sub
            // controls.
            get { return Controls; }
        }
        protected override void ApplySkin()
        {
            base.ApplySkin();
        }
    }
}
