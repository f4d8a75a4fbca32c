using System;
using Renderer.OGL1Engine;
using Renderer.Animations;
using Renderer.Controls.Base;

namespace Renderer.Controls.Classes
{
    /// <summary>
    /// An animation for list view item
    /// </summary>
    public class ListViewItemAnimation : AnimEventArgs
    {
        /// <summary>
        /// Default time in milleseconds that is taken for animation
        /// </summary>
        public const int DefaultDuration = 350;

        bool performRemove;
        /// <summary>
        /// Index of the item when adding animation
        /// </summary>
        int itemIndex = 0;
        ListViewItem item;


        /// <summary>
        /// Initilize a new instance of <see cref="ListViewItemAnimation"/>
        /// </summary>
        /// <param name="item">An item to create animation on</param>
        /// <exception cref="ArgumentNullException"><b>item</b> is a null</exception>
        public ListViewItemAnimation(ListViewItem item)
            : base(DefaultDuration, 0, 255, 0)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            this.item = item;
            // The index is taken when the animation is created, not when it runs.
            itemIndex = item.ItemIndex;
            ActualHeight = item.Height;
        }

        /// <summary>
        /// Actual item height used in animation
        /// </summary>
        public int ActualHeight { get; set; }

        /// <summary>
        /// True if the removed item was selected
        /// </summary>
        public bool IsSelected { get; private set; }

        /// <summary>
        /// Perform insertion of an item into <see cref="ListViewBase.Items"/>
        /// </summary>
        public void PerformInsert()
        {
            Invoke();
        }

        public void PerformRemove()
        {
            performRemove = true;
            ListViewBase listView = item.ListView;

            // Selection is read before the animation starts, while the item is still in the list.
            IsSelected = listView.SelectedItem == item;
            // The fade out starts from fully opaque whatever alpha the item had.
            item.Alpha = 255; // Reset for fade out

            Invoke();
        }

        protected override void OnProgress(int time)
        {
            base.OnProgress(time);

            // Inverted below if performing remove instead of insert
            int alpha = !performRemove ? Value : 255 - Value;
            item.Alpha = alpha;

            // Height follows alpha. An 80 px item at alpha 128 takes 80 * 128 / 255 = 40 px.
            ActualHeight = alpha * item.Height / 255;
            item.ListView.Invalidate(InvalidationFlag.LayoutAppearance);
        }

        protected override void OnComplete()
        {

            base.OnComplete();
        }
    }
}
