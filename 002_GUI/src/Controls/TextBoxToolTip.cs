/*
 * A cut/copy/paste popup for a text box. Show records the anchor as the target TextBox, and each
 * image button's Click calls the matching method on it. Pressing a button tints it blue, and
 * releasing returns it to white.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Renderer.Controls.Base;

namespace Renderer.Controls
{
	public class TextBoxToolTip : ToolTipBase
	{
		private const int buttonSpace = 12;
		private const int buttonSize = 60;
		private TextBox textBox;

		private List<Control> buttons = new List<Control>(3);

		public TextBoxToolTip()
		{
			// Replaces the list from the field initializer. The buttons are added in cut, copy,
			// paste order, which sets their left-to-right placement.
			buttons = new List<Control>();

			ImageButton cut		= new ImageButton { Image = Renderer.Images.SysImages.Cut, Color = Color.White };
			ImageButton copy	= new ImageButton { Image = Renderer.Images.SysImages.Copy, Color = Color.White  };
			ImageButton paste	= new ImageButton { Image = Renderer.Images.SysImages.Paste, Color = Color.White  };

			cut.Click	+= new EventHandler(OnCut);
			copy.Click	+= new EventHandler(OnCopy);
			paste.Click += new EventHandler(OnPaste);

			cut.PressedChanged += new EventHandler(OnPressedChanged);
			copy.PressedChanged	+= new EventHandler(OnPressedChanged);
			paste.PressedChanged += new EventHandler(OnPressedChanged);

			buttons.Add(cut);
			buttons.Add(copy);
			buttons.Add(paste);

			Size = new Size(236, 90); 
			Alpha = 220;
		}

		void OnPressedChanged(object sender, EventArgs e)
		{
			ImageButton button = sender as ImageButton;

			button.Color = button.IsPressed ? Color.FromArgb(20, 172, 255) : Color.White;
		}

		protected internal override IList<Control> SubControls
		{
			get
			{
				return buttons;
			}
		}

		protected override void OnLayout()
		{
			if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Appearance))
			{
				int x = 0;
				int w = buttonSize;
				int h = buttonSize;
				// Buttons are 60 px wide and 12 px apart after a 16 px margin, so x = 16, 88, 160,
				// and the last ends at 220 of the 236 px width; y is 8 when Position is Above,
				// else 24.
				int y = Position == ToolTipPosition.Above? 8 : 24;

				foreach (ImageButton b in buttons)
				{
					b.Bounds = new Rectangle(16 + x, y, w, h);
					x += w + buttonSpace;
				}
			}

			base.OnLayout();
		}

		public override void Show(Control anchor)
		{
			textBox = anchor as TextBox;

			base.Show(anchor);
		}

		void OnPaste(object sender, EventArgs e)
		{
			textBox.Paste();
		}

		void OnCopy(object sender, EventArgs e)
		{
			textBox.Copy();
		}

		void OnCut(object sender, EventArgs e)
		{
			textBox.Cut();
		}
	}
}
