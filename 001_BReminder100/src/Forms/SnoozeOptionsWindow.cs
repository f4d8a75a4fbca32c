/*
 * Sets up a BigWindow titled from "Editor.SnoozeOptions". Its toolbar has a Save button wired to
 * OnSave and a Menu button, with a list view placed between caption and toolbar. The base
 * constructor runs first, so Caption and toolbar already exist when their heights size the list.
 * FillList runs last, once the list is in Controls.
 */
using Resources;
using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using SharedState;
using System;
using System.Drawing;

namespace Reminders
{
	internal partial class SnoozeOptionsWindow : BigWindow
	{
		private ListView listView;
		private Menu menu;
		private ScrollInputDialog inputDialog;
		/// <summary>
		/// Starts false.
		/// </summary>
		private bool changed = false;
		private AppState.StreamReadHandler streamReadHandler;

		public SnoozeOptionsWindow(FormBaseSkin skin)
			: base(skin, SharedRenderState.Context.GetString("Editor.SnoozeOptions"))
		{
			this.toolbar.LeftButton.Text = SharedRenderState.Context.GetString("Menu.Save");
			this.toolbar.RightButton.Text = SharedRenderState.Context.GetString("Menu.Menu");
			this.toolbar.LeftButton.Click += new EventHandler(this.OnSave);
			this.toolbar.Vibrator = AppState.Vibrator;
			ContactItemSkin listItemSkin = (ContactItemSkin)AppState.Skins.Skin("listitem");
			this.listView = new ListView
			{
				Color = listItemSkin.BackgroundColor
			};
			// If the list skin has a border, the list is wrapped in a TextureDecorator with the
			// skin's ListMargin. Otherwise it is placed directly with the same bounds.
			if (listItemSkin.GetBorder() != null)
			{
				TextureDecorator textureDecorator = new TextureDecorator(listItemSkin.GetBorder());
				textureDecorator.Bounds = new Rectangle(0, this.Caption.Height, base.Screen.Width, base.Screen.Height - this.toolbar.Height - this.Caption.Height);
				textureDecorator.Color = listItemSkin.BackgroundColor;
				this.listView.Margin = new Margin(listItemSkin.ListMargin);
				textureDecorator.Control = this.listView;
				base.Controls.Add(textureDecorator);
			}
			else
			{
				this.listView.Bounds = new Rectangle(0, this.Caption.Height, base.Screen.Width, base.Screen.Height - this.toolbar.Height - this.Caption.Height);
				base.Controls.Add(this.listView);
			}
			// Called after listView exists and has been added, so FillList can add rows to it.
			this.FillList();
		}
	}
}
