/*
 * Event data with a tree view item and a node count.
 */
using System;

namespace Renderer.Controls
{
    public class TreeViewEventArgs : EventArgs
    {
        public TreeViewItem Node { get; internal set; }

        public Int32 NodeCount { get; set; }
    } 
}
