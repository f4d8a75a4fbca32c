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
			// Only tree view items get a parent. Other items are stored unchanged.
			SetParent(item, owner);
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			// The parent is cleared while the item can still be read at its index.
			SetParent(this[index], null);
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, ItemBase item)
		{
			// The replaced item loses its parent before the new one gets it.
			SetParent(this[index], null);
			SetParent(item, owner);
			base.SetItem(index, item);
		}

		protected override void ClearItems()
		{
			// Parents are reset before the list empties, because afterwards the items can no
			// longer be reached.
			foreach (ItemBase item in this)
			{
				SetParent(item, null);
			}
			base.ClearItems();
		}

		/// <summary>
		/// Sets the parent of an item that is a tree view item.
		/// </summary>
		private static void SetParent(ItemBase item, TreeViewItem parent)
		{
			TreeViewItem child = item as TreeViewItem;
			if (child != null)
			{
				child.ParentItem = parent;
			}
		}
	}
}
