/*
 * Places a context menu beside its anchor control on screen. GetOptimalPosition turns a plain side
 * (Top, Bottom, Left, Right) into a corner-specific position that faces the larger part of the
 * screen, GetPoint turns that position into a top-left point, and GetMenuBounds keeps the result
 * on screen. The transition helpers pick a swipe direction from the same resolved position, so the
 * placement and the animation match.
 */
using System;
using System.Drawing;

using Renderer.Core;
using Renderer.Controls.Classes;
using Renderer.Animations;

namespace Renderer.Controls.Utils
{
	internal static class ContextMenuUtil
	{
		public static Rectangle GetMenuBounds(ContextMenu menu, Control anchor)
		{
			Size menuSize = menu.Size;
			Rectangle anchorBounds = anchor.ToScreenBounds();

			MenuPosition menuPosition = GetOptimalPosition(menu, anchorBounds);
			Point position = GetPoint(menuPosition, menuSize, anchorBounds);
			Size screenSize = ViewArea.Current.Size;

			// Negative coordinates are pulled back to zero first, so the menu starts on screen.
			if (position.Y < 0)
			{
				position.Y = 0;
			}

			if (position.X < 0)
			{
				position.X = 0;
			}

			Rectangle menuBounds = new Rectangle(position.X, position.Y, menuSize.Width, menuSize.Height);

			if (menuBounds.Top < 0)
			{
				menuBounds.Height += menuBounds.Top;
				menuBounds.Y = 0;
			}

			if (menuBounds.Left < 0)
			{
				menuBounds.Width += menuBounds.Left;
				menuBounds.X = 0;
			}

			// Worked example: screen height 480, menu at Y 400 with height 120. Bottom 520
			// overshoots by 40, so Y becomes 360 and Height becomes 480-360 = 120.
			if (menuBounds.Bottom > screenSize.Height)
			{
				menuBounds.Y -= menuBounds.Bottom - screenSize.Height;
				menuBounds.Height = screenSize.Height - menuBounds.Top;
			}

			// The same shift applies on the right: the menu slides left until its right edge meets
			// the screen width.
			if (menuBounds.Right > screenSize.Width)
			{
				menuBounds.X -= menuBounds.Right - screenSize.Width;
				menuBounds.Width = screenSize.Width - menuBounds.Left;
			}

			return menuBounds;
		}

		/// <summary>
		/// Each group of three related positions maps to one swipe direction combined with Show and
		/// Fade; Custom only fades in.
		/// </summary>
		public static TransitionMode GetTransitionMode(ContextMenu menu, Control anchor)
		{
			MenuPosition menuPosition = GetOptimalPosition(menu, anchor.ToScreenBounds());
			switch (menuPosition)
			{
				case MenuPosition.Top:
				case MenuPosition.TopLeft:
				case MenuPosition.TopRight:
					return TransitionMode.Show | TransitionMode.SwipeDown | TransitionMode.Fade;

				case MenuPosition.Bottom:
				case MenuPosition.BottomLeft:
				case MenuPosition.BottomRight:
					return TransitionMode.Show | TransitionMode.SwipeUp | TransitionMode.Fade;

				case MenuPosition.Left:
				case MenuPosition.LeftTop:
				case MenuPosition.LeftBottom:
					return TransitionMode.Show | TransitionMode.SwipeToRight | TransitionMode.Fade;

				case MenuPosition.Right:
				case MenuPosition.RightTop:
				case MenuPosition.RightBottom:
					return TransitionMode.Show | TransitionMode.SwipeToLeft | TransitionMode.Fade;

				case MenuPosition.Custom:
					return TransitionMode.FadeIn;

				default:
					throw new NotImplementedException(menu.MenuPosition.ToString());
			}
		}

		/// <summary>
		/// Uses the same swipe directions as showing, with Hide instead of Show; Custom only fades
		/// out.
		/// </summary>
		public static TransitionMode GetReverseTransitionMode(ContextMenu menu, DropDownButton anchor)
		{
			MenuPosition menuPosition = GetOptimalPosition(menu, anchor.ToScreenBounds());
			switch (menuPosition)
			{
				case MenuPosition.Top:
				case MenuPosition.TopLeft:
				case MenuPosition.TopRight:
					return TransitionMode.Hide | TransitionMode.SwipeDown | TransitionMode.Fade;

				case MenuPosition.Bottom:
				case MenuPosition.BottomLeft:
				case MenuPosition.BottomRight:
					return TransitionMode.Hide | TransitionMode.SwipeUp | TransitionMode.Fade;

				case MenuPosition.Left:
				case MenuPosition.LeftTop:
				case MenuPosition.LeftBottom:
					return TransitionMode.Hide | TransitionMode.SwipeToRight | TransitionMode.Fade;

				case MenuPosition.Right:
				case MenuPosition.RightTop:
				case MenuPosition.RightBottom:
					return TransitionMode.Hide | TransitionMode.SwipeToLeft | TransitionMode.Fade;

				case MenuPosition.Custom:
					return TransitionMode.FadeOut;

				default:
					throw new NotImplementedException(menu.MenuPosition.ToString());
			}
		}

		/// <summary>
		/// Applies the optimal positioning for a specified context menu and bounds.
		/// </summary>
		/// <param name="menu">Context menu.</param>
		/// <param name="bounds">Bounds of of drop down button.</param>
		/// <returns>Optimal position for menu.</returns>
		internal static MenuPosition GetOptimalPosition(ContextMenu menu, Rectangle bounds)
		{
			#region X axis positioning
			// Worked example: a Top menu on a 480-wide screen with the anchor at X 300 and width
			// 60 has its anchor centre at 330, which is at least 240, so it becomes LeftTop. The
			// menu then sits left of the anchor with the tops aligned.
			MenuPosition menuPosition = menu.MenuPosition;
			Size screenSize = ViewArea.Current.Size;
			int screenHalfSize;
			int halfSize;
			switch (menuPosition)
			{
				case MenuPosition.Top:
					screenHalfSize = screenSize.Width / 2;
					halfSize = bounds.X + bounds.Width / 2;

					// The >= test sends an anchor centred exactly on the screen midline to the
					// left side.
					if (halfSize >= screenHalfSize)
						return MenuPosition.LeftTop;
					return MenuPosition.RightTop;

				case MenuPosition.Bottom:
					screenHalfSize = screenSize.Width / 2;
					halfSize = bounds.X + bounds.Width / 2;
					if (halfSize >= screenHalfSize)
						return MenuPosition.LeftBottom;
					return MenuPosition.RightBottom;

				// Left and Right use the vertical midline instead: an anchor in the lower half
				// gets the menu above it, and one in the upper half gets it below.
				case MenuPosition.Left:
					screenHalfSize = screenSize.Height / 2;
					halfSize = bounds.Y + bounds.Height / 2;
					if (halfSize >= screenHalfSize)
						return MenuPosition.TopLeft;
					return MenuPosition.BottomLeft;

				case MenuPosition.Right:
					screenHalfSize = screenSize.Height / 2;
					halfSize = bounds.Y + bounds.Height / 2;
					if (halfSize >= screenHalfSize)
						return MenuPosition.TopRight;
					return MenuPosition.BottomRight;

				// Corner positions and Custom pass through unchanged.
				default:
					return menuPosition;
			}
			#endregion
		}

		/// <summary>
		/// Returns the menu's top-left corner for a resolved position. Top* puts the menu above the
		/// anchor and Bottom* below it, aligned on the named edge. RightTop and LeftTop align the
		/// menu's top with the anchor's top; RightBottom and LeftBottom put the menu's bottom at
		/// the anchor's top. The four plain sides throw, so callers resolve the position through
		/// GetOptimalPosition first.
		/// </summary>
		static Point GetPoint(MenuPosition pos, Size size, Rectangle bounds)
		{
			Point location;
			switch (pos)
			{
				case MenuPosition.TopLeft:
					location = new Point(bounds.Left, bounds.Top - size.Height);
					break;
				case MenuPosition.TopRight:
					location = new Point(bounds.Right - size.Width, bounds.Top - size.Height);
					break;
				case MenuPosition.BottomLeft:
					location = new Point(bounds.Left, bounds.Bottom);
					break;
				case MenuPosition.BottomRight:
					location = new Point(bounds.Right - size.Width, bounds.Bottom);
					break;
				case MenuPosition.RightTop:
					location = new Point(bounds.Right, bounds.Top);
					break;
				case MenuPosition.RightBottom:
					location = new Point(bounds.Right, bounds.Top - size.Height);
					break;
				case MenuPosition.LeftTop:
					location = new Point(bounds.Left - size.Width, bounds.Top);
					break;
				case MenuPosition.LeftBottom:
					location = new Point(bounds.Left - size.Width, bounds.Top - size.Height);
					break;
				case MenuPosition.Custom:
					// Custom yields the origin, and the clamping in GetMenuBounds then works from
					// 0,0.
					location = Point.Empty;
					break;
				default:
					throw new NotImplementedException(pos.ToString());
			}

			return location;
		}
	}
}
