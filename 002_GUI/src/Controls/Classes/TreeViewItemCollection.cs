using System.ComponentModel;

namespace Renderer.Controls.Classes
{
    /// <summary>
	/// Tree view control items collection
	/// </summary>
	public class TreeViewItemCollection : BindingList<ItemBase>
	{
		private readonly TreeViewItem owner;

		/// <summary>
		/// Initialize new instanse of TreeViewItemCollection
		/// </summary>
		/// <param name="owner">Parent item</param>
		public TreeViewItemCollection(TreeViewItem owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, ItemBase item)
		{
			TreeViewItem child = item as TreeViewItem;
			if (child != null)
			{
				child.ParentItem = owner;
			}
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			TreeViewItem child = this[index] as TreeViewItem;
			if (child != null)
			{
				child.ParentItem = null;
			}
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, ItemBase item)
		{
			TreeViewItem old = this[index] as TreeViewItem;
			if (old != null)
			{
				old.ParentItem = null;
			}
			TreeViewItem child = item as TreeViewItem;
			if (child != null)
			{
				child.ParentItem = owner;
			}
			base.SetItem(index, item);
		}

		protected override void ClearItems()
		{
			foreach (ItemBase item in this)
			{
				TreeViewItem child = item as TreeViewItem;
				if (child != null)
				{
					child.ParentItem = null;
				}
			}
			base.ClearItems();
		}
	}
}
