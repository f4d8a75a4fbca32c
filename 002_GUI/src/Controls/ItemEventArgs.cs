using System;

namespace Renderer.Controls
{
    /// <summary>
    /// Arguments of the item events of a list.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        /// <summary>
        /// Index is fixed at construction. Item stays null until someone assigns it.
        /// </summary>
        public ItemEventArgs(int index)
        {
            this.Index = index;
        }

        /// <summary>
        /// Gets the index of the item.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Gets/sets the item.
        /// </summary>
        public ItemBase Item { get; set; }
    }
}
