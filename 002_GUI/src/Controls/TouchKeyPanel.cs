/*
 * A panel that lays out keyed buttons in a grid below an optional caption and raises ButtonClick
 * with the key of the pressed button. AddButton stores each Button under its key and hooks its
 * Click, and btn_Click maps the sender back to that key. A TouchKeyPanelSkin, set directly or
 * found by SetSkinInfo, supplies the background, the caption font and color, and per-key button
 * textures. The texture sizes become the shared cell size bSize, which OnLayout uses to place the
 * buttons row by row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Renderer.Controls;
using Renderer.Visuals;
using Renderer.OGL1Engine;

using RendererCore = Renderer.Core;

namespace Renderer.Controls
{
	public class TouchKeyPanel : NotifyEventControl
	{
		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so each key holds one button.
		/// </summary>
		private Dictionary<String, Button> Buttons = new Dictionary<String, Button>();

		private BkgImageVisual background;
		private StringVisual caption;
		/// <summary>
		/// Cell size used for every button in the grid. It stays empty until a skinned texture sets
		/// it, and then OnLayout spaces the buttons as if they had no size.
		/// </summary>
		protected Size bSize;
		private Int32 fColumnCount = 3;
		private Rectangle LabelRec = new Rectangle(8, 8, 1, 1);

		public UniversalSkinContainer SkinContainer;
		private TouchKeyPanelSkin skin;
		private string skinName;

		private TouchPanelButtonClickEventHandler buttonClick;

		public TouchKeyPanel()
		{
			background = new BkgImageVisual();
			caption = new StringVisual();

			this.Visuals = new Visual[] { background, caption };
		}

		/// <summary>
		/// Sets/Gets the string visual alignment.
		/// </summary>
		public Alignment Aligment
		{
			get { return this.caption.Alignment; }
			set { this.caption.Alignment = value; }
		}

		protected int spacing = 5;

		/// <summary>Sets/Gets distance between text and border.</summary>
		public int Spacing
		{
			get { return spacing; }
			set
			{
				if (spacing != value)
				{
					spacing = value;
					Invalidate(InvalidationFlag.Layout);
				}
			}
		}

		/// <summary>
		/// Called when the the control resizes, or visuals
		/// layout is changed by user.
		/// </summary>
		protected override void OnLayout()
		{
			int disableH = 0;
			// The caption spans the top of the panel, inset by spacing on the left and top.
			caption.Bounds = new Rectangle(spacing, spacing, Width - spacing, caption.TextSize.Height);


			// Room for the caption is reserved only when it has text, so the grid starts below it.
			if (!String.IsNullOrEmpty(caption.Text))
				disableH += spacing + caption.TextSize.Height;

			if (Buttons.Count > 0)
			{
				// Worked example: Width 300, bSize 80x40, 3 columns gives newWidth 240 and a gap
				// of (300-240)/4 = 15, so the columns start at x 15, 110 and 205. With 7 buttons,
				// lineCount is ceil(7/3) = 3 rows.
				int newWidth = bSize.Width * fColumnCount;

				int devideBetweenW = (Width - newWidth) / (fColumnCount + 1);

				int lineCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Buttons.Count) / Convert.ToDouble(fColumnCount)));
				int newHeight = bSize.Height * lineCount;

				// Leftover height is split into lineCount+1 equal gaps. Integer division drops the
				// remainder, and the gap goes negative when the rows do not fit.
				int devideBetweenH = (Height - disableH - newHeight) / (lineCount + 1);
				int colCount = 1;
				int startW = devideBetweenW;
				disableH += devideBetweenH;

				foreach (Button Btn in Buttons.Values)
				{
					// After fColumnCount buttons, move down one row and back to the first column
					// gap.
					if (colCount > fColumnCount)
					{
						disableH += devideBetweenH + bSize.Height;
						startW = devideBetweenW;
						colCount = 1;
					}

					Btn.Location = new Point(startW, disableH);
					startW += devideBetweenW + bSize.Width;
					colCount++;
				}
			}
			base.OnLayout();
		}

		/// <summary>
		/// A new button is skinned at once if a skin is already set; otherwise ApplySkin themes it
		/// when Skin is assigned.
		/// </summary>
		public void AddButton(String Key, String Text)
		{
			Button newBtn = new Button();
			newBtn.Text = Text;
			Buttons.Add(Key, newBtn);
			newBtn.Click += new EventHandler(btn_Click);
			if (this.Skin != null)
				this.ApplySkinForButton(Key, newBtn);
		}

		void btn_Click(object sender, EventArgs e)
		{
			// A linear search maps the clicked button back to its key, and only the first match
			// raises the event.
			foreach (String BtnKey in Buttons.Keys)
			{
				if (Buttons[BtnKey].Equals(sender))
				{
					FireButtonClicked(BtnKey);
					break;
				}
			}
		}

		/// <summary>
		/// Builds a new list on each call, so changes to it leave Buttons untouched.
		/// </summary>
		protected internal override IList<Control> SubControls
		{
			get { return new List<Control>(Buttons.Values); }
		}

		public TouchKeyPanelSkin Skin
		{
			get { return skin; }
			set
			{
				// Assigning the same skin again does nothing.
				if (skin != value)
				{
					skin = value;
					this.ApplySkin();
				}
			}
		}

		protected void ApplySkin()
		{
			if (this.Skin == null)
				return;
			// The skin may adjust the panel bounds before the parts are themed.
			this.Bounds = Skin.RefreshBounds(Bounds, true);

			this.Skin.ApplyBackground(this.background);
			this.caption.Font = this.skin.Font;
			if (this.Enabled)
				this.caption.Color = this.Skin.TextColor;
			else
				this.caption.Color = Converter.GetDisabledFontColor(this.Skin.TextColor);

			foreach (string key in this.Buttons.Keys)
			{
				Button ib = this.Buttons[key];
				if (ib != null)
				{
					this.ApplySkinForButton(key, ib);
				}
			}
		}

		protected void ApplySkinForButton(string key, Button ib)
		{
			ImageSchema img = null;
			// Skin images are keyed by lowercase names, because TouchKeyPanelSkin lowercases
			// element names, so the panel key is lowered for lookup. Keys with no image keep the
			// default button look.
			this.Skin.Buttons.TryGetValue(key.ToLower(), out img);
			if (img == null)
				return;

			ib.Texture = img.NormalBitmap;
			if (ib.Texture != null)
			{
				ib.Size = new Size(
					ib.Texture.SourceImageInfo.Width,
					ib.Texture.SourceImageInfo.Height);
				// Each skinned button overwrites bSize, so the grid uses the size of the last
				// skinned button for every cell.
				this.bSize = ib.Size;
			}
		}
		/// <summary>
		/// Sets the skin for a button.
		/// </summary>
		/// <param name="Container">Skin container.</param>
		/// <param name="SkinName">Skin for specified button.</param>
		public void SetSkinInfo(
			UniversalSkinContainer Container,
			String SkinName)
		{
			this.skinName = SkinName;
			this.SkinContainer = Container;
			// The explicit cast throws if the container returns a skin of another type.
			this.Skin = (TouchKeyPanelSkin)this.SkinContainer.Skin(skinName);
		}

		public event TouchPanelButtonClickEventHandler ButtonClick
		{
			// Synchronized accessors lock the instance while a handler is added or removed.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				buttonClick += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				buttonClick -= value;
			}
		}

		public void Clear()
		{
			Buttons.Clear();
		}

		public String Text
		{
			get { return this.caption.Text; }
			// Assigns only when the text differs, so the caption is not updated for identical
			// text.
			set { if (caption.Text.CompareTo(value) != 0) caption.Text = value; }
		}

		private void FireButtonClicked(String BtnKey)
		{
			// The panel is the sender and the button key is the argument.
			if (buttonClick != null)
				buttonClick(this, BtnKey);
		}
	}
}
