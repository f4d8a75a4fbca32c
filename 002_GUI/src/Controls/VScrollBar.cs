#region Using directives

using System.Drawing;

using Renderer.Images;
using Renderer.Visuals;
using Renderer.Utils;

#endregion

namespace Renderer.Controls
{
	/// <summary>
	/// Represents a vertical scrollbar.
	/// </summary>
	public class VScrollBar : ScrollBar
	{
		/// <summary>
		/// The only width this bar keeps; OnSizeChanged rewrites any other width.
		/// </summary>
		private const int VScrollBarWidth = 20;
		private const int gripWidth = 18;

		private BackgroundVisual gripper;
		private int gripHeight;
		private int gripTop;

		/// <summary>
		/// Initializes a new instance of the <see cref="VScrollBar"/> class.
		/// </summary>
		public VScrollBar()
		{
			this.gripper = new BackgroundVisual
			{
				Colors = ColorUtil.SingleColor(Color.White),
				Alpha = 150,
			};
			this.gripper.Texture = SysImages.Gripper;
			this.Visuals = new Visual[] { this.gripper };
		}

		#region Methods

		/// <summary>Called when size of this instance changed.</summary>
		protected override void OnSizeChanged()
		{
			// A size with a different width is replaced before anything else runs. Only a size
			// already at VScrollBarWidth invalidates and reaches the base handler.
			if (Width != VScrollBarWidth)
				Size = ScaledSize(VScrollBarWidth, Height);
			else
			{
				Invalidate(InvalidationFlag.Appearance);
				base.OnSizeChanged();
			}
		}

		/// <summary>
		/// Called when the the control resizes, or visuals
		/// layout is changed by user.
		/// </summary>
		protected override void OnLayout()
		{
			this.CalculateGripDim();
			base.OnLayout();
		}

		/// <summary>Calculates the grip dIm.</summary>
		private void CalculateGripDim()
		{
			int width = this.Width;
			int range = this.maximum - this.minimum;
			// don't want to divide by zero
			if (range < 1) range = 1;

			// Grip length is proportional to LargeChange over the range and never shorter than the
			// bar's width. With Height 200, LargeChange 10 and range 100 it is 200*10/100+1 = 21.
			this.gripHeight = this.Height * this.LargeChange / range + 1;
			if (this.gripHeight < width)
				this.gripHeight = width;

			this.gripTop = this.Height * this.position / range + 1;

			width = gripWidth;
			int h = this.gripper.Height;
			this.gripper.Bounds = ScaledRect(
				this.Width - width,
				this.gripTop,
				width,
				this.gripHeight);

			if (h != this.gripHeight)
				this.gripper.Invalidate();
		}

		#endregion

		#region Mouse handling

		/// <summary>
		/// Handles the mouse down event.
		/// </summary>
		/// <param name="e"></param>
		public override void OnMouseDown(MouseDownEventArgs e)
		{
			HandleMouseEvent(e, e.Position);
		}

		/// <summary>
		/// Handles the mouse move event.
		/// </summary>
		/// <param name="e"></param>
		public override void OnMouseMove(MouseMoveEventArgs e)
		{
			HandleMouseEvent(e, e.Position);
		}

		private void HandleMouseEvent(MouseEventArgs e, Point position)
		{
			e.Handled = true;
			Point p = e.ScreenToClient(position);
			int range = this.maximum - this.minimum;
			// don't want to divide by zero
			if (range < 1) range = 1;
			// Maps the pointer Y onto the range. With Y 101, range 100 and Height 200 this gives
			// 50. The result is then clamped to minimum..maximum-largeChange so the grip stays
			// inside the track.
			int value = (p.Y - 1) * range / this.Height;

			// clip the value
			if (value < this.minimum)
				value = this.minimum;
			int max = this.maximum - this.largeChange;
			if (value > max)
				value = max;

			this.Value = value;
		}

		#endregion
	}
}
