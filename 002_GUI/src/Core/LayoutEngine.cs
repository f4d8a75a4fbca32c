/*
 * Places controls inside their container from their margins, one axis at a time. LayoutChildren
 * walks a composite control's children and passes each child with a non-empty margin to Layout,
 * along with the parent's size. On each axis, Layout stretches the control when both opposite
 * margins are set. Otherwise it pins the control to the side that has a margin and keeps its size.
 */
using System.Drawing;

using Renderer.Controls;

namespace Renderer.Core {
  internal static class LayoutEngine {

    public static void Layout(Control control, Size containerSize) {
      var margin = control.Margin;
      var bounds = control.Bounds;

      // Both horizontal margins set: the control starts at the left margin and fills the container
      // width minus margin.Width.
      if (margin.Left != null && margin.Right != null) {
        bounds.X = margin.LeftZero;
        bounds.Width = containerSize.Width - margin.Width;
      }
      else {
        if (margin.Left != null) {
          bounds.X = margin.LeftZero;
        }
        // Only Right set: X = container width - control width - right margin; a 100-wide control
        // in 300 with margin 10 lands at 190.
        if (margin.Right != null) {
          bounds.X = containerSize.Width - bounds.Width - margin.RightZero;
        }
      }

      if (margin.Top != null && margin.Bottom != null) {
        bounds.Y = margin.TopZero;
        bounds.Height = containerSize.Height - margin.Height;
      }
      else {
        if (margin.Top != null) {
          bounds.Y = margin.TopZero;
        }
        if (margin.Bottom != null) {
          bounds.Y = containerSize.Height - bounds.Height - margin.BottomZero;
        }
      }
      // Rectangle is a struct, so the edited copy must be written back or the layout has no
      // effect.
      control.Bounds = bounds;

    }

    public static void LayoutChildren(Control control) {
      // The cast throws if the control does not implement ICompositeControl.
      var subControls = ((ICompositeControl)control).Controls;

      if (subControls != null) {
        var size = control.Size;
        foreach (var c in subControls) {
          // Children with an empty margin keep whatever bounds they already have.
          if (!c.Margin.IsEmpty) {
            Layout(c, size);
          }
        }
      }
    }
  }
}
