using System;
using System.Drawing;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.OGL1Engine;
using Renderer.Visuals;

namespace Renderer.Controls
    {
    /// <summary>
    /// A node of a <see cref="TreeView"/>: an item of its level and the page of its children.
    /// </summary>
    public class TreeViewItem : ItemBase, IPage
        {
        private StringVisual visualText;
        private TreeViewItemCollection items;
        private TreeListView itemListView;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItem"/> class.
        /// </summary>
        public TreeViewItem()
            {
            visualText = new StringVisual();
            visualText.LineAlignment = Alignment.Center;
            visualText.LineMode = LineMode.SingleLineEndElipsis;
            Visuals = new Visual[] { visualText };
            Height = ScaleY(48);

            items = new TreeViewItemCollection(this);
            items.ListChanged += OnItemsChanged;
            }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
            {
            get { return visualText.Text; }
            set
                {
                visualText.Text = value;
                Invalidate(InvalidationFlag.Text);
                }
            }

        /// <summary>
        /// Gets or sets the parent item; <c>null</c> for a root item.
        /// </summary>
        public TreeViewItem ParentItem { get; set; }

        /// <summary>
        /// Gets the child items added to this item; more children can come from <see cref="TreeView.AttachItem"/>.
        /// </summary>
        public TreeViewItemCollection Items
            {
            get { return items; }
            }

        /// <summary>
        /// Gets the list that shows the children of this item.
        /// </summary>
        public TreeListView ItemListView
            {
            get
                {
                if (itemListView == null)
                    {
                    // Created on first use. The owner comes from ListView, so the item must
                    // already be attached to a list, or the owner is null.
                    itemListView = new TreeListView(TreeView, this);
                    // Seeded with the number of locally added children. Populate may change this
                    // later.
                    itemListView.ItemCount = items.Count;
                    }
                return itemListView;
                }
            }

        /// <summary>
        /// Gets the tree view the item belongs to.
        /// </summary>
        public TreeView TreeView
            {
            get
                {
                TreeListView list = ListView as TreeListView;
                return list == null ? null : list.Owner;
                }
            }

        /// <summary>
        /// Gets or sets the button the tree view shows for this page.
        /// </summary>
        public ButtonBase Button { get; set; }

        string IPage.Title
            {
            get { return Text; }
            }

        IPage IPage.ParentPage
            {
            // Root items (no parent item) return to the tree view itself.
            get { return ParentItem != null ? (IPage)ParentItem : TreeView; }
            }

        Control IPage.Control
            {
            get { return ItemListView; }
            }

        private void OnItemsChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
            {
            // Before the child list exists there is nothing to update. The count is taken from
            // items when the list is created.
            if (itemListView != null)
                {
                itemListView.ItemCount = items.Count;
                }
            }

        protected override void OnLayout()
            {
            // Text leaves 16 on the left and 16 on the right. For example, Width 240 gives a text
            // box at 16 that is 208 wide, before ScaledRect.
            visualText.Bounds = ScaledRect(16, 0, Width - 32, Height);
            base.OnLayout();
            }

        public override void Dispose()
            {
            // Only a child list that was actually created is disposed.
            if (itemListView != null)
                {
                itemListView.Dispose();
                }
            base.Dispose();
            }
        }
    }
