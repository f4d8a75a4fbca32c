/*
 * Carries an item, its parent item and an index for tree view item events.
 */
using System;
using Renderer.Controls.Classes;

namespace Renderer.Controls
{
    public class TreeViewItemEventArgs : EventArgs
    {
        public ItemBase ParentItem { get; internal set; }

        public ItemBase Item { get; set;  }

        public int Index { get; internal set; }
    }
}
