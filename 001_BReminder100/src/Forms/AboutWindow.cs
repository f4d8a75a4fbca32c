/*
 * Builds an about window with a localized caption, a toolbar whose right button shows the
 * localized OK text and calls OnOk, and a list view that fills the area between the caption and
 * the toolbar. FillList runs last, after the list view has been created and placed. The window
 * background takes the main menu toolbar skin colour.
 */
using System;
using System.Text;
using System.Drawing;

using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using SharedState;

namespace Reminders
{
	partial class AboutWindow : BigWindow
	{
        private Renderer.Controls.ListView listView1;

		public AboutWindow(FormBaseSkin skin) : base(skin, SharedRenderState.Context.GetString("About.Caption"))
		{
            toolbar.RightButton.Text = SharedRenderState.Context.GetString("Common.Ok");
            toolbar.ShowKeyboardButton = false;
            toolbar.RightButton.Click += new EventHandler(OnOk);
            ContactItemSkin listItemSkin = (ContactItemSkin)AppState.Skins.Skin("listitem");
            Color = skin.MainMenuToolbarSkin.BackgroundColor;

            listView1 = new Renderer.Controls.ListView();
            listView1.Color = listItemSkin.BackgroundColor;

            // When the list item skin has a border, the list view is hosted in a TextureDecorator
            // that carries the bounds, background colour and list margin. Without a border, the
            // list view takes the bounds itself.
            if (listItemSkin.GetBorder() != null)
            {
                TextureDecorator textureDecorator2 = new TextureDecorator(listItemSkin.GetBorder());
                // The height is what caption and toolbar leave. For example, a 320-pixel screen
                // with a 40-pixel caption and a 50-pixel toolbar gives an area starting at y=40
                // that is 230 pixels tall.
                textureDecorator2.Bounds = new Rectangle(0, Caption.Height, Screen.Width, Screen.Height - toolbar.Height - Caption.Height);
                textureDecorator2.Color = listItemSkin.BackgroundColor;
                listView1.Margin = new Renderer.Controls.Margin(listItemSkin.ListMargin);
                textureDecorator2.Control = listView1;
                Controls.Add(textureDecorator2);
            }
            else
            {
                listView1.Bounds = new Rectangle(0, Caption.Height, Screen.Width, Screen.Height - toolbar.Height - Caption.Height);
                Controls.Add(listView1);
            }

            FillList();
        }
    }
}
