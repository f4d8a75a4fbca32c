#region Using directives

using System;
using System.Drawing;

using Renderer.Animations;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.Controls.Utils;

#endregion

namespace Renderer.Controls
{
	/// <summary>
	/// Pop-up list of <see cref="MenuItem"/>s shown beside a control: after a long press on a
	/// control that has one, or from a drop down button.
	/// </summary>
	public partial class ContextMenu : Menu
	{
		private const int MinWidth = 240;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenu"/> class.
		/// </summary>
		public ContextMenu()
		{
			HideTransition = TransitionMode.FadeOut;
		}

		/// <summary>
		/// Gets or sets the transition <see cref="Hide()"/> uses.
		/// </summary>
		public TransitionMode HideTransition { get; set; }

		/// <summary>
		/// Gets or sets how the menu was closed: <see cref="DialogResult.OK"/> when an item was clicked.
		/// </summary>
		public DialogResult Result { get; set; }

		/// <summary>
		/// Shows the menu beside the specified control.
		/// </summary>
		/// <param name="anchor">Control the menu belongs to.</param>
		public new virtual void Show(Control anchor)
		{
			this.Anchor = anchor;
			this.Result = DialogResult.None;
			// Width is at least MinWidth. Height is the content height capped at the screen, so a
			// 1200-high list on an 800-high screen gets 800.
			this.Size = new Size(Math.Max(MinWidth, Width), Math.Min(TotalHeight, Screen.Height));
			// Bounds are computed after the size is set, since the menu is passed in with its new
			// size.
			this.Bounds = ContextMenuUtil.GetMenuBounds(this, anchor);
			((IMenu)this).Show();
		}

		/// <summary>
		/// Hides the menu with its <see cref="HideTransition"/>.
		/// </summary>
		public void Hide()
		{
			Hide(HideTransition);
		}

		public override void OnItemClick(ItemBase item)
		{
			// Result is already OK while the base click handling runs.
			this.Result = DialogResult.OK;
			base.OnItemClick(item);
		}

		/// <summary>
		/// Called when the menu starts to close.
		/// </summary>
		protected virtual void OnClose()
		{
			this.SelectedItem = null;
		}

		/// <summary>
		/// Called when the menu has been put on the screen: the keys move through its items.
		/// </summary>
		protected virtual void OnShowWindowComplete()
		{
			// An empty menu has no item to focus.
			if (ItemCount > 0)
				FocusItem();
		}

		/// <summary>
		/// Called when the menu has been taken off the screen.
		/// </summary>
		protected virtual void OnCloseWindowComplete()
		{
			this.Anchor = null;
		}
	}
}
