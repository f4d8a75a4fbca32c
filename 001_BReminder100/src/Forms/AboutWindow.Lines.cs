/*
 * Fills the About window's list with three label and value lines (the program's name, the version
 * of the running assembly and the registration state) and closes the window with the program's
 * usual transition.
 */
using System;
using System.Drawing;
using System.Reflection;

using Renderer.Animations;
using Renderer.Controls;
using Renderer.Controls.Classes;
using SharedState;

namespace Reminders
{
	partial class AboutWindow
	{
        // Fills the list: the program's name, its version and its registration state.
        private void FillList()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            TouchLabelValueSkin valueItemSkin = (TouchLabelValueSkin)AppState.Skins.Skin("valueitem");

            // Clearing first keeps the list at three lines if FillList runs again.
            listView1.Items.Clear();
            AddLine(valueItemSkin, SharedRenderState.Context.GetString("About.Program"), name.Name);
            AddLine(valueItemSkin, SharedRenderState.Context.GetString("About.Version"), name.Version.ToString());
            // The value is itself a table text, so the registration state is shown in the
            // program's language.
            AddLine(valueItemSkin, SharedRenderState.Context.GetString("About.Registration"),
                SharedRenderState.Context.GetString(AppState.IsRegistered ? "About.Registered" : "About.Unregistered"));
        }

        private void AddLine(TouchLabelValueSkin skin, string text, string value)
        {
            TouchLabelValue line = new TouchLabelValue();
            line.Text = text;
            line.Value = value;
            line.HorizontalMargin = 15;
            line.TextWidth = 140;
            line.Skin = skin;
            // A skin height of zero or less falls back to 100, and the transparent highlight
            // colour means a tapped line shows no highlight.
            listView1.Items.Add(new ListViewContainerItem(line) { Height = skin.Height > 0 ? skin.Height : 100, HighlightedColor = Color.Transparent });
        }

        // OK: closes the window.
        private void OnOk(object sender, EventArgs e)
        {
            Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
        }
    }
}
