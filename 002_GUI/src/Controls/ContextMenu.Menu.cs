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
			MenuPosition pos = GetOptimalPosition(this, Anchor.ToScreenBounds());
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

		/// <summary>
		/// Applies the optimal positioning for a specified context menu and bounds.
		/// </summary>
		/// <param name="menu">Context menu.</param>
		/// <param name="bounds">Bounds of of drop down button.</param>
		/// <returns>Optimal position for menu.</returns>
		static MenuPosition GetOptimalPosition(ContextMenu menu, Rectangle bounds)
		{
			#region X axis positioning
			MenuPosition menuPosition = menu.MenuPosition;
			Size screenSize = ViewArea.Current.Size;
			int screenHalfSize;
			int halfSize;
			int tempPoint;
			switch (menuPosition)
			{
				case MenuPosition.Top:
					screenHalfSize = screenSize.Width / 2;
					halfSize = bounds.X + bounds.Width / 2;

					tempPoint = halfSize;
					if (tempPoint >= screenHalfSize)
						return MenuPosition.LeftTop;
					return MenuPosition.RightTop;

				case MenuPosition.Bottom:
					screenHalfSize = screenSize.Width / 2;
					halfSize = bounds.X + bounds.Width / 2;
					tempPoint = halfSize;
					if (tempPoint >= screenHalfSize)
						return MenuPosition.LeftBottom;
					return MenuPosition.RightBottom;

				case MenuPosition.Left:
					screenHalfSize = screenSize.Height / 2;
					halfSize = bounds.Y + bounds.Height / 2;
					tempPoint = halfSize;
					if (tempPoint >= screenHalfSize)
						return MenuPosition.TopLeft;
					return MenuPosition.BottomLeft;

				case MenuPosition.Right:
					screenHalfSize = screenSize.Height / 2;
					halfSize = bounds.Y + bounds.Height / 2;
					tempPoint = halfSize;
					if (tempPoint >= screenHalfSize)
						return MenuPosition.TopRight;
					return MenuPosition.BottomRight;

				default:
					return menuPosition;
			}
			#endregion
		}
	}
}
