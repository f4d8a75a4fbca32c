#region Using directives

using System.Drawing;

using Renderer.Visuals;
using Renderer.Utils;
using Renderer.Controls.Base;

#endregion

namespace Renderer.Controls
{
	/// <summary>
	/// Represents a list of item in view.
	/// </summary>
	public class ListView : ListViewBase
	{
		private Color color;
		private BackgroundVisual background;
		/// <summary>
		/// One slot, reused as the Visuals array on every layout pass, so nothing is allocated when
		/// layout repeats.
		/// </summary>
		private Visual[] visuals = new Visual[1];

		/// <summary>
		/// Initializes a new instance of the <see cref="ListView"/> class.
		/// </summary>
		public ListView()
		{
			TextColor = Color.Black;
		}

		/// <summary>Sets/Gets background color.</summary>
		public Color Color
		{
			get { return this.color; }
			set
			{
				if (this.color != value)
				{
					this.color = value;
					Invalidate(InvalidationFlag.Color);
				}
			}
		}

		/// <summary>
		/// Called when the the control resizes, or visuals
		/// layout is changed by user.
		/// </summary>
		protected override void OnLayout()
		{
			// An empty color removes every visual. The background instance is kept for reuse if a
			// color is set again.
			if (Color.IsEmpty)
				Visuals = null;
			else
			{
				if (this.background == null)
				{
					this.background = new BackgroundVisual();
					this.visuals[0] = this.background;
				}
				this.background.Colors = ColorUtil.SingleColor(Color);
				Visuals = this.visuals;
				// The size is set on every pass so the background follows resizes.
				this.background.Size = Size;
			}
			base.OnLayout();
		}
	}
}
