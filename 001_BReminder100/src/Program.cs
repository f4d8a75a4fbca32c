/*
 * Builds the shared program state and the first window on one borderless form. Main sizes the form
 * and hands it to Start, then runs the message loop on it. Start fills AppState and
 * SharedRenderState, each step reading what the step before it set, and returns the shown window.
 * Start is internal, and the assembly attribute opens it to BReminder.Tests.
 */
using ControlHooks;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Core;
using SharedState;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WindowsMobile.Led;

[assembly: InternalsVisibleTo("BReminder.Tests")]

namespace Reminders
{
    internal static class Program
    {
        /// <summary>The skin element names the program's code asks for, and the skin type each one is read into.</summary>
        private static Dictionary<string, Type> SkinTags()
        {
            // The casts in Start read "scrollinteger" as ValueSelectorSkin and "form" as
            // FormBaseSkin, so those two entries must keep these types.
            Dictionary<string, Type> tags = new Dictionary<string, Type>();
            tags.Add("listitem", typeof(ContactItemSkin));
            tags.Add("windowcaption", typeof(TouchLabelValueSkin));
            tags.Add("valueitem", typeof(TouchLabelValueSkin));
            tags.Add("mainmenutoolbar", typeof(ToolbarBaseSkin));
            tags.Add("containeritem", typeof(UniversalSkin));
            tags.Add("keyboardbtn", typeof(ButtonBaseSkin));
            tags.Add("dateeditbtn", typeof(ButtonBaseSkin));
            tags.Add("imagebtn", typeof(ButtonBaseSkin));
            tags.Add("checkbox", typeof(TouchCheckBoxSkin));
            tags.Add("pager", typeof(TabPagerSkin));
            tags.Add("tabbar", typeof(TouchTabBarSkin));
            tags.Add("dialog", typeof(FormBaseSkin));
            tags.Add("form", typeof(FormBaseSkin));
            tags.Add("fileitem", typeof(TouchIconicLabelSkin));
            tags.Add("inputbox", typeof(TouchInputBoxSkin));
            tags.Add("scrollinteger", typeof(ValueSelectorSkin));
            return tags;
        }

        [STAThread]
        private static void Main()
        {
            Form form = new Form();
            form.Text = "BReminder";
            form.FormBorderStyle = FormBorderStyle.None;
            form.ClientSize = new Size(480, 640);
            // Start runs before Application.Run, so the whole state and the window exist before
            // the first message is handled.
            Program.Start(form, AppConfig.DefaultFileName);
            Application.Run(form);
        }

        /// <summary>
        /// Sets the program going on the form, in the order its parts need each other: the view area, the
        /// settings, the skins, the texts, the reminders, the shared dialogs and the main window, shown.
        /// </summary>
        internal static ReminderListWindow Start(Form form, string configPath)
        {
            ViewArea.Initialize(form);
            AppState.Vibrator = new Vibration();
            // Config must be loaded before the lines below, which read its Skin, Language and
            // EventsFile values.
            AppState.Config = AppConfig.Load(configPath);
            AppState.Skins = new UniversalSkinContainer("Skins", AppState.Config.Skin, "breminder", Program.SkinTags(), string.Empty);
            // The context is built from the configured language and stored before the GetString
            // calls that follow read it.
            SharedRenderState.Context = new RenderContext(AppState.Config.Language);

            RenderContext context = SharedRenderState.Context;
            // These are static values, so one assignment here serves every ScrollInputDialog in
            // the program.
            ScrollInputDialog.SetButtonString = context.GetString("Common.Ok");
            ScrollInputDialog.CancelButtonString = context.GetString("Common.Cancel");
            ScrollInputDialog.IntegerValueString = context.GetString("Input.Integer");
            ScrollInputDialog.MinuteValueString = context.GetString("Input.Minute");
            ScrollInputDialog.HourValueString = context.GetString("Input.Hour");
            ScrollInputDialog.DayValueString = context.GetString("Input.Day");
            ScrollInputDialog.MonthValueString = context.GetString("Input.Month");
            ScrollInputDialog.YearValueString = context.GetString("Input.Year");
            ScrollInputDialog.ScrollIntegerSkin = (ValueSelectorSkin)AppState.Skins["scrollinteger"];

            // The repository opens the events file that the loaded settings name.
            AppState.Repository = new EventRepository(AppState.Config.EventsFile);
            AppState.Scheduler = new ReminderScheduler();
            AppState.CreateDialogs();

            ReminderListWindow window = new ReminderListWindow((FormBaseSkin)AppState.Skins["form"]);
            window.Show();
            // The window is returned so that a caller holding only the form, such as a test, can
            // reach it.
            return window;
        }
    }
}
