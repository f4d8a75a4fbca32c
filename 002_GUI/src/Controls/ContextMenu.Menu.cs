/*
 * Implements the menu show and close steps for a context menu. Anchor must be set before
 * IMenu.Show runs; ContextMenu.Show(anchor) sets it and OnCloseWindowComplete clears it. Show
 * works out the side from the anchor's screen bounds and adds the menu to the current viewport;
 * Close cancels the menu and removes it.
 */
using System.Collections.Generic;
using System.Drawing;

using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.Core;
using Renderer.Animations;
using Renderer.Controls.Utils;

namespace Renderer.Controls
{
	partial class ContextMenu : IMenu
	{
		public IContainer Owner { get; set; }

		public Control Anchor { get; set; }

		void IMenu.Show()
		{
			MenuPosition pos = ContextMenuUtil.GetOptimalPosition(this, Anchor.ToScreenBounds());
			// Only a changed position forces a layout pass.
			if (pos != MenuPosition)
			{
				MenuPosition = pos;
				Invalidate(InvalidationFlag.Layout);
			}
			TransitionMode mode = ContextMenuUtil.GetTransitionMode(this, Anchor);
			Tag = mode | TransitionMode.Fade;
			ViewArea.Current.CurrentViewport.Add(this, mode);
			OnShowWindowComplete();
		}

		void IMenu.Close()
		{
			OnClose();
			Result = DialogResult.Cancel;
			ViewArea.Current.CurrentViewport.Remove(this, TransitionMode.Hide | TransitionMode.Fade);			
			OnCloseWindowComplete();
		}
	}
}
