using System;
using System.Collections.Generic;
using System.Drawing;
using Renderer.Animations;
using Renderer.Controls.Interfaces;

namespace Renderer.Controls
    {
    /// <summary>
    /// Shows the control of one <see cref="IPage"/> at a time and slides to the next page:
    /// from the right when it opens a child page, from the left when it goes back to the parent.
    /// A swipe to the right goes back.
    /// </summary>
    public class PageContainer : EventControl, IScrollEventBehavior
        {
        private IPage page;
        /// <summary>
        /// Holds the page being shown plus any old page control still sliding out. This list is
        /// what SubControls returns.
        /// </summary>
        private List<Control> controls = new List<Control>(2);

        /// <summary>
        /// Gets or sets the page shown.
        /// </summary>
        /// <value>The page.</value>
        public IPage Page
            {
            get { return page; }
            set
                {
                if (page != value)
                    {
                    IPage oldPage = page;
                    page = value;
                    // PageLoaded subscribers run before any transition starts.
                    OnPageLoaded(oldPage, value);
                    ShowPage(oldPage, value);
                    }
                }
            }

        /// <summary>
        /// Occurs when a page has been loaded.
        /// </summary>
        public event EventHandler<PageEventArgs> PageLoaded;

        /// <summary>
        /// Raises the <see cref="PageLoaded"/> event.
        /// </summary>
        /// <param name="oldPage">The old page.</param>
        /// <param name="newPage">The new page.</param>
        public virtual void OnPageLoaded(IPage oldPage, IPage newPage)
            {
            if (PageLoaded != null)
                {
                PageLoaded(this, new PageEventArgs { OldPage = oldPage, NewPage = newPage });
                }
            }

        /// <summary>
        /// Goes back to the parent of the current page.
        /// </summary>
        public void GoBack()
            {
            if (page != null && page.ParentPage != null)
                {
                Page = page.ParentPage;
                }
            }

        private void ShowPage(IPage oldPage, IPage newPage)
            {
            Control oldControl = oldPage == null ? null : oldPage.Control;
            Control newControl = newPage == null ? null : newPage.Control;

            // Removed first so that a control still sliding out is not listed twice when it
            // becomes the new page.
            controls.Remove(newControl);
            // Without an old control, when the control is unchanged, or without a Screen, there is
            // no animation, so leftover controls are dropped.
            if (oldControl == null || oldControl == newControl || Screen == null)
                {
                controls.Clear();
                }
            if (newControl != null)
                {
                newControl.Bounds = new Rectangle(0, 0, Width, Height);
                newControl.Visible = true;
                controls.Add(newControl);
                }
            if (oldControl != null && oldControl != newControl && Screen != null)
                {
                // It counts as "back" only when the new page is the old page's parent. Any other
                // change slides as forward navigation.
                bool back = oldPage.ParentPage == newPage;
                Transition.InvokeAsync(oldControl, TransitionMode.Hide | (back ? TransitionMode.SwipeToRight : TransitionMode.SwipeToLeft),
                    Animation.DefaultDuration, 0, delegate
                    {
                        // The old control is removed only if it has not become the shown page
                        // again before its hide transition ended.
                        if (page == null || page.Control != oldControl)
                            {
                            controls.Remove(oldControl);
                            }
                        Invalidate(InvalidationFlag.Layout);
                    });
                if (newControl != null)
                    {
                    Transition.InvokeAsync(newControl, TransitionMode.Show | (back ? TransitionMode.SwipeToLeft : TransitionMode.SwipeToRight),
                        Animation.DefaultDuration, 0, null);
                    }
                }
            Invalidate(InvalidationFlag.Layout);
            }

        protected internal override IList<Control> SubControls
            {
            get { return controls; }
            }

        protected override void OnLayout()
            {
            // Children are resized to fill the container only when the size changed.
            if (CheckFlag(InvalidationFlag.Size))
                {
                foreach (Control c in controls)
                    {
                    c.Bounds = new Rectangle(0, 0, Width, Height);
                    }
                }
            base.OnLayout();
            }

        /// <summary>
        /// Goes back when the page is swiped to the right.
        /// </summary>
        /// <param name="e">The <see cref="Renderer.Controls.BeginScrollEventArgs"/> instance containing the event data.</param>
        public virtual void OnBeginScrollData(BeginScrollEventArgs e)
            {
            // A swipe right goes back only when the page has a parent. Otherwise the args stay
            // unhandled for other receivers.
            if (!e.Handled && e.ScrollDirection == ScrollDirection.Right && page != null && page.ParentPage != null)
                {
                e.Handled = true;
                GoBack();
                }
            }

        public virtual void OnScroll(ScrollEventArgs e)
            {
            }

        public virtual void OnEndScrollData(EndScrollEventArgs e)
            {
            }
        }
    }
