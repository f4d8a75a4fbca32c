using System;
using System.Collections.Generic;
using System.Drawing;
using Renderer.Utils;
using System.Windows.Forms;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.Visuals;

namespace Renderer.Controls
    {
    /// <summary>
    /// TreeView control similar to the one in Windows Forms
    /// </summary>
    public class TreeView : PageContainer, IPage, IInputEventBehavior, IScrollEventBehavior
        {
        /// <summary>
        /// Root-level list. Its owner is this tree view and it has no parent item. Items attached
        /// with a null parent go here.
        /// </summary>
        private TreeListView listView;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeView"/> class.
        /// </summary>
        public TreeView()
            {
            // Null parent item marks this as the root list. TreeViewItem.TreeView finds its owner
            // through this list.
            listView = new TreeListView(this, null);
            ItemHeight = ScaleY(48);
            // The tree view starts as its own page, so IsRootSelected is true until an item page
            // is loaded.
            Page = this;
            TextColor = Color.Black;
            }

        internal ListViewBase SelectedListView
            {
            get 
                {
                // Returns the list of the current page. At the root this is listView, through
                // IPage.Control.
                if (Page == null)
                    {
                    return null;
                    }
                return Page.Control as ListViewBase;
                }
            }

        /// <summary>
        /// Gets or sets the height of the items.
        /// </summary>
        /// <value>The height of the items.</value>
        public int ItemHeight { get; set; }

        private string title;
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
            {
            get { return title; }
            set
                {
                // Invalidates the text only on a real change, so setting the same title again
                // causes no redraw.
                if (Title != value)
                    {
                    title = value;
                    Invalidate(InvalidationFlag.Text);
                    }
                }
            }

        /// <summary>
        /// Gets the list of items.
        /// </summary>
        /// <value>The list of items.</value>
        public IList<ItemBase> Items
            {
            get { return listView.Items; }
            }

        /// <summary>
        /// Gets or sets the number of items.
        /// </summary>
        /// <value>The item count.</value>
        public int ItemCount
            {
            get { return listView.ItemCount; }
            set { listView.ItemCount = value; }
            }

        /// <summary>
        /// Gets or sets the button bound to the SF key of the <see cref="TreeView"/>.
        /// </summary>
        /// <value>The button.</value>
        public Renderer.Controls.Base.ButtonBase Button { get; set; }

        /// <summary>
        /// Checks whether the <see cref="TreeView"/> is the root of the tree view.
        /// </summary>
        /// <value><c>true</c> if this instance is root selected; otherwise, <c>false</c>.</value>
        public bool IsRootSelected
            {
            get { return Page == this; }
            }

        /// <summary>
        /// Raises the <see cref="Renderer.Controls.PageContainer.PageLoaded"/> event.
        /// </summary>
        /// <param name="oldPage">The old page.</param>
        /// <param name="newPage">The new page.</param>
        public override void OnPageLoaded(IPage oldPage, IPage newPage)
            {
            base.OnPageLoaded(oldPage, newPage);

            // Only item pages raise Populate. Going back to the root (newPage is the tree view
            // itself) does not.
            TreeViewItem page = newPage as TreeViewItem;
            if (page != null)
                {
                OnPopulate(page);
                }
            }

        /// <summary>
        /// Begins the initialization.
        /// </summary>
        public void BeginInit()
            {
            if (listView != null)
                {
                listView.BeginInit();
                }
            }

        /// <summary>
        /// Ends the initialization.
        /// </summary>
        public void EndInit()
            {
            if (listView != null)
                {
                listView.EndInit();
                }
            }

        /// <summary>
        /// One shared args instance is reused for every AttachItem call. Handlers should not keep
        /// it after they return.
        /// </summary>
        private TreeViewItemEventArgs treeViewItemEventArgs = new TreeViewItemEventArgs();
        private TreeViewEventArgs treeViewEventArgs = new TreeViewEventArgs();

        /// <summary>
        /// Attaches the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="parentItem">The parent item.</param>
        /// <returns></returns>
        public virtual ItemBase OnAttachItem(int index, TreeViewItem parentItem)
            {
            if (AttachItem != null)
                {
                TreeViewItemEventArgs args = treeViewItemEventArgs;
                args.ParentItem = parentItem;
                args.Index = index;

                // The handler is expected to fill args.Item for the given parent and index.
                AttachItem(this, args);

                TreeViewItem item = args.Item as TreeViewItem;
                if (item != null)
                    {
                    // Wired after the handler returns. Children of a null parent go into the root
                    // list; all others go into their parent's child list.
                    item.ListView = parentItem != null ? parentItem.ItemListView : listView;
                    item.ParentItem = parentItem;
                    }
                return args.Item;
                }
            // With no AttachItem handler, no item is ever produced.
            return null;
            }

        /// <summary>
        /// Detaches the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="parent">The parent.</param>
        public virtual void OnDetachItem(TreeViewItem item, TreeViewItem parent)
            {
            if (DetachItem != null)
                {
                // A fresh args object is used here, unlike attach, so a handler may keep it.
                TreeViewItemEventArgs args = new TreeViewItemEventArgs();
                args.ParentItem = parent;
                args.Item = item;

                DetachItem(this, args);
                }
            }

        /// <summary>
        /// Raises the <see cref="Renderer.Controls.Interfaces.IPage.Populate"/> event when needed.
        /// </summary>
        /// <param name="item">The item.</param>
        public virtual void OnPopulate(TreeViewItem item)
            {
            if (Populate != null)
                {
                TreeViewEventArgs args = treeViewEventArgs;
                args.Node = item;
                // NodeCount starts at the current child count. Reading ItemListView creates the
                // child list if it does not exist yet.
                args.NodeCount = item.ItemListView.ItemCount;
                Populate(this, args);
                // Always written back, so a handler that leaves NodeCount alone keeps the count
                // unchanged.
                item.ItemListView.ItemCount = args.NodeCount;
                }
            }
        /// <summary>
        /// Causes the current <see cref="Control"/> to receive the focus.
        /// </summary>
        public override void Focus()
            {
            // Focus always goes to the root list, whatever page is shown.
            listView.Focus();
            }

        IPage IPage.ParentPage
            {
            // The tree view is the top page, so it has no parent page.
            get { return null; }
            }

        Control IPage.Control
            {
            get { return listView; }
            }

        /// <summary>
        /// Occurs when <see cref="Renderer.Controls.ItemBase"/> is attached.
        /// </summary>
        public event EventHandler<TreeViewItemEventArgs> AttachItem;
        
        /// <summary>
        /// Occurs when <see cref="Renderer.Controls.ItemBase"/> is detached.
        /// </summary>
        public event EventHandler<TreeViewItemEventArgs> DetachItem;

        /// <summary>
        /// Occurs when a <see cref="Renderer.Controls.ListViewBase"/> must be populated.
        /// </summary>
        public event EventHandler<TreeViewEventArgs> Populate;

        /// <summary>
        /// Raises the <see cref="Renderer.Controls.Interfaces.IInputEventBehavior.KeyDown"/> event.
        /// </summary>
        /// <param name="e"><see cref="System.Windows.Forms.KeyEventArgs"/> associated with the event.</param>
        public virtual void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
            {
            // Keys already handled elsewhere are ignored.
            if (!e.Handled)
                {
                switch (e.KeyCode)
                    {
                    case Keys.Left:
                        // Left is consumed and moves one page up.
                        e.Handled = true;
                        GoBack();
                        break;
                    }
                }
            }

        /// <summary>
        /// Raises the <see cref="Renderer.Controls.Interfaces.IInputEventBehavior.KeyUp"/> event.
        /// </summary>
        /// <param name="e"><see cref="System.Windows.Forms.KeyEventArgs"/> associated with the event.</param>
        public virtual void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
            {
            }

        /// <summary>
        /// Raises the <see cref="Renderer.Controls.Interfaces.IInputEventBehavior.KeyPress"/> event.
        /// </summary>
        /// <param name="e"><see cref="System.Windows.Forms.KeyPressEventArgs"/> associated with the event.</param>
        public virtual void OnKeyPress(KeyPressEventArgs e)
            {
            }

        /// <summary>
        /// Gets a value indicating whether this instance can receive the focus.
        /// </summary>
        /// <value><c>true</c> if this instance can focus; otherwise, <c>false</c>.</value>
        public virtual bool CanFocus
            {
            get { return true; }
            }
        }
    }
