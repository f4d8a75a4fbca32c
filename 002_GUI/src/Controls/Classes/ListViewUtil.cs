/*
 * Walks an item list backwards to find the nearest ListViewItem at or above a given position.
 */
using System.Collections.Generic;

namespace Renderer.Controls.Classes
{
    static class ListViewUtil
    {
        public static ListViewItem GetNextItemBelowIndex(int index, IList<ItemBase> items)
        {
            // The index itself is checked first; a negative index skips the loop and returns null.
            for (int i = index; i >= 0; --i)
            {
                ListViewItem item = items[i] as ListViewItem;

                if (item != null)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
