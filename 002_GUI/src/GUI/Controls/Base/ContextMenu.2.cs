#region Using directives

using System;
using System.Drawing;
using System.Linq;

using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.Controls.Utils;
using Renderer.Utils;
using Renderer.Visuals;

#endregion

namespace Renderer.Controls
{
	/// <summary>
	/// Menu shown beside a control: after a long press on a control that has one, or from a drop down button.
	/// It closes when a control outside of it is touched.
	/// </summary>
	public partial class ContextMenu : DialogBase
	{
		private BackgroundVisual background;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenu"/> class.
		/// </summary>
		public ContextMenu()
		{
			this.background = new BackgroundVisual { Colors = ColorUtil.SingleColor(Color.White) };
			this.Visuals = new Visual[] { this.background };
		}

		/// <summary>
		/// Gets or sets the side of the anchor the menu opens on.
		/// </summary>
		public MenuPosition MenuPosition { get; set; }

		/// <summary>
		/// Shows the menu beside the specified control.
		/// </summary>
		/// <param name="anchor">Control the menu belongs to.</param>
		public virtual void Show(Control anchor)
		{
			this.Anchor = anchor;
			this.Bounds = ContextMenuUtil.GetMenuBounds(this, anchor);
			((IMenu)this).Show();
		}

		/// <summary>
		/// Called when the menu starts to close.
		/// </summary>
		protected virtual void OnClose()
		{
			Screen.MouseFocusChanged -= OnScreenFocusChanged;
		}

		/// <summary>
		/// Called when the menu has been put on the screen.
		/// </summary>
		protected virtual void OnShowWindowComplete()
		{
			Screen.MouseFocusChanged -= OnScreenFocusChanged;
			Screen.MouseFocusChanged += OnScreenFocusChanged;
		}

		/// <summary>
		/// Called when the menu has been taken off the screen.
		/// </summary>
		protected virtual void OnCloseWindowComplete()
		{
			this.Anchor = null;
		}

		private void OnScreenFocusChanged(object sender, EventArgs e)
		{
			Control focused = Screen.MessageServer.MouseFocusControl;
			if (Visible && focused != null && focused != this && !Screen.GetAncestors(focused).Contains(this))
			{
				((IMenu)this).Close();
			}
		}

		protected override void OnHidden()
		{
			Screen.MouseFocusChanged -= OnScreenFocusChanged;
			base.OnHidden();
		}

		protected override void OnLayout()
		{
			this.background.Size = this.Size;
			base.OnLayout();
		}

		public override void Dispose()
		{
			if (Screen != null)
				Screen.MouseFocusChanged -= OnScreenFocusChanged;
			base.Dispose();
		}
	}
}
