#region Using directives

using System;
using System.Drawing;

using Renderer.Visuals;
using Renderer.OGL1Engine;
using Renderer.Utils;

#endregion

namespace Renderer.Controls
{
	/// <summary>
	/// Represents an item in a ListView control with string visual.
	/// </summary>
	public class ListViewTextItem : ListViewItem
	{
		protected StringVisual stringVisual;
		private BkgImageVisual background;
		public Boolean ResizeToText;

		/// <summary>
		/// Creates a new instance of <see cref="ListViewTextItem"/> class.
		/// </summary>
		/// <param name="Text"></param>
		public ListViewTextItem(String Text)
		{
			this.stringVisual = new StringVisual()
				{
					LineMode = LineMode.WordWrap,
				};

			this.background		= new BkgImageVisual();
			
			Visuals = new Visual[] { background, stringVisual };
			this.Text = Text;
		}

		/// <summary>
		/// Sets/Gets the string visual alignment.
		/// </summary>
		public Alignment Aligment
		{
			get { return this.stringVisual.Alignment; }
			set { this.stringVisual.Alignment = value; }
		}

		/// <summary>
		/// Sets/Gets the string visual alignment.
		/// </summary>
		public Alignment LineAligment
		{
			get { return this.stringVisual.LineAlignment; }
			set { this.stringVisual.LineAlignment = value; }
		}

		/// <summary>
		/// Sets/Gets the string visual text.
		/// </summary>
		public String Text
		{
			get { return this.stringVisual.Text; }
			set { this.stringVisual.Text = value; }
		}

		/// <summary>
		/// Sets/Gets the string visual font.
		/// </summary>
		public OGLFont Font
		{
			get { return this.stringVisual.Font; }
			set { this.stringVisual.Font = value; }
		}

		/// <summary>
		/// Sets/Gets the string visual color.
		/// </summary>
		public Color Color
		{
			get { return this.stringVisual.Color; }
			set { this.stringVisual.Color = value; }
		}

		/// <summary>Sets/Gets background color.</summary>
		public Color BackgroundColor
		{
			get
			{
				// Color.Empty stands for an image background, which has no single color.
				return background.UseImage
					? Color.Empty : background.Colors[0];
			}
			set
			{
				// Setting a color switches the background from image to that solid color.
				background.Colors = ColorUtil.SingleColor(value);
				background.UseImage = false;
			}
		}

		/// <summary>
		/// Called when the the control resizes, or visuals
		/// layout is changed by user.
		/// </summary>
		protected override void OnLayout()
		{
			// Unbounded height lets word wrap measure the full text at the current width; this
			// must precede reading TextSize below.
			this.stringVisual.Size = new Size(Width, int.MaxValue);
			if (ResizeToText)
			{
				// With ResizeToText, the item takes the ListView's height when that is taller than
				// the text, else the text height.
				if (ListView != null &&
					ListView.Height > this.stringVisual.TextSize.Height)
				{
						Height = ListView.Height;
				}
				else
				{
					Height = this.stringVisual.TextSize.Height;
				}
			}

			// Text is inset 4 pixels per side: a 100x30 item gives text bounds (4, 4, 92, 22).
			this.stringVisual.Bounds = new Rectangle(
				4, 4, Width - 8, Height - 8);

			this.background.Bounds = new Rectangle(0, 0, Width, Height);

			base.OnLayout();
		}
	}
}
