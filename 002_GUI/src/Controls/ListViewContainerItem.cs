/*
 * List item that hosts a single child control and keeps it sized to fill the item's whole area.
 */
using Renderer.Visuals;
using Renderer.OGL1Engine;

namespace Renderer.Controls
{
    public class ListViewContainerItem : ListViewItem
    {
        private Control child;

        public Control Child
        {
            get { return child; }
        }

        /// <summary>
        /// A null child is allowed and leaves the item empty.
        /// </summary>
        public ListViewContainerItem(Control Child)
        {
            child = Child;
            if (child != null)
            {
                child.Bounds = new System.Drawing.Rectangle(0, 0, Width, Height);
                Controls.Add(child);
            }
            ShowBorderLine = false;
        }

        protected override void OnLayout()
        {
            // The child is resized only when a size change is pending.
            if (CheckFlag(InvalidationFlag.Size))
                if (child != null)
                    child.Bounds = new System.Drawing.Rectangle(0, 0, Width, Height);
            base.OnLayout();
        }
    }
}
