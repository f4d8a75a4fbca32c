using System;
using Renderer.Controls.Base;

namespace Renderer.Controls
    {
    /// <summary>
    /// The list of one level of a <see cref="TreeView"/>: the root items, or the children of a <see cref="TreeViewItem"/>.
    /// Clicking an item opens its level.
    /// </summary>
    public class TreeListView : ListView
        {
        private readonly TreeView owner;
        private readonly TreeViewItem parentItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeListView"/> class.
        /// </summary>
        /// <param name="owner">The tree view.</param>
        /// <param name="parentItem">The item whose children the list shows; <c>null</c> for the root.</param>
        public TreeListView(TreeView owner, TreeViewItem parentItem)
            {
            this.owner = owner;
            this.parentItem = parentItem;
            if (owner.ItemHeight > 0)
                {
                ItemHeight = owner.ItemHeight;
                }
            }

        /// <summary>
        /// Gets the tree view the list belongs to.
        /// </summary>
        public TreeView Owner
            {
            get { return owner; }
            }

        protected internal override ItemBase OnAttachItem(int index)
            {
            // Children already in the parent's Items are returned as they are. Other indexes, and
            // every root index, come from the owner and are sized to the owner's ItemHeight when
            // it is positive.
            if (parentItem != null && index < parentItem.Items.Count)
                {
                return parentItem.Items[index];
                }
            ItemBase item = owner.OnAttachItem(index, parentItem);
            if (item != null && owner.ItemHeight > 0)
                {
                item.Height = owner.ItemHeight;
                }
            return item;
            }

        protected internal override void OnDetachItem(int index, ItemBase item)
            {
            base.OnDetachItem(index, item);
            // Items that are not TreeViewItem reach the owner as null.
            owner.OnDetachItem(item as TreeViewItem, parentItem);
            }

        public override void OnItemClick(ItemBase item)
            {
            base.OnItemClick(item);
            // Only a TreeViewItem click opens a level, and the clicked node becomes the owner's
            // page.
            TreeViewItem node = item as TreeViewItem;
            if (node != null)
                {
                owner.Page = node;
                }
            }
        }
    }
