/*
 * Builds the settings window's four pages from the program's configuration and writes the settings
 * back on Save. Plain numbers, the remind time and the serial are copied into fields and change
 * only through dialogs; check boxes and tab bars keep their own state. OnSaveClick reads both
 * kinds into AppState.Config, saves it and calls the scheduler's Schedule, while Cancel leaves the
 * configuration as it was. Every close goes through CloseWith, which hides the window and then
 * runs the optional callback.
 */
using Renderer.Animations;
using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.OGL1Engine;
using SharedState;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace Reminders
{
    partial class SettingsForm
    {
        private const string SkinsFolder = "Skins";
        private const string LanguagesFolder = "Languages";
        /// <summary>
        /// These are the choice lists, in the same order as the tabs of their tab bars, so a tab
        /// index is also a list index.
        /// </summary>
        private List<string> skins, languages;
        /// <summary>
        /// These pending values are shown in the value rows and reach the configuration only on
        /// Save; remindTime counts minutes after midnight.
        /// </summary>
        private int daysAhead, remindDaysBefore, remindTime, taskDaysAhead, taskRemindDaysBefore;
        private string serial;

        /// <summary>A settings window that tells <paramref name="callback"/> when Save or Cancel closes it.</summary>
        public SettingsForm(FormBaseSkin formSkin, SettingsCallback callback) : this(formSkin)
        {
            this.callback = callback;
        }

        // The pages and their controls, each showing one setting of the program's configuration.
        private void InitializePages()
        {
            // config is the AppState.Config object itself, so Save writes straight into the
            // program's configuration object.
            config = AppState.Config;
            pager.SetSkinInfo(AppState.Skins, "pager");
            pager.Vibrator = AppState.Vibrator;

            ListView page = pager.Page(pager.AddPage(Str("Settings.Main"), "pager", "pager"));
            daysAhead = config.DaysAhead;
            valueLabel1 = AddValue(page, "Settings.DaysAhead", daysAhead.ToString(), OnDaysAheadClick);
            skins = UniversalSkinContainer.GetAvailableSkins(SkinsFolder);
            tabBar1 = AddChoice(page, "Settings.Skin", skins, config.Skin);
            languages = new List<string>();
            // Each .xml file in the Languages folder beside the program's assembly counts as one
            // language, named by its file name without the extension.
            foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(typeof(AppConfig).Assembly.Location) + @"\" + LanguagesFolder, "*.xml"))
                languages.Add(System.IO.Path.GetFileNameWithoutExtension(file));
            // The stored language is a path such as Languages\en.xml: backslashes become slashes,
            // then the folder and the extension are stripped, which leaves en to match a tab.
            tabBar2 = AddChoice(page, "Settings.Language", languages, System.IO.Path.GetFileNameWithoutExtension(config.Language.Replace('\\', '/')));
            checkBox1 = AddCheck(page, "Settings.ShowBirthdays", config.ShowBirthdays);
            checkBox2 = AddCheck(page, "Settings.ShowAnniversaries", config.ShowAnniversaries);
            checkBox3 = AddCheck(page, "Settings.ShowEvents", config.ShowEvents);

            page = pager.Page(pager.AddPage(Str("Settings.Reminder"), "pager", "pager"));
            remindDaysBefore = config.RemindDaysBefore;
            valueLabel2 = AddValue(page, "Settings.RemindDaysBefore", remindDaysBefore.ToString(), OnRemindDaysBeforeClick);
            checkBox4 = AddCheck(page, "Settings.RemindContacts", config.RemindContacts);
            checkBox5 = AddCheck(page, "Settings.RemindEvents", config.RemindEvents);
            remindTime = config.RemindTime;
            valueLabel3 = AddValue(page, "Settings.RemindTime", TimeText(remindTime), OnRemindTimeClick);

            page = pager.Page(pager.AddPage(Str("Settings.Tasks"), "pager", "pager"));
            taskDaysAhead = config.TaskDaysAhead;
            valueLabel4 = AddValue(page, "Settings.TaskDaysAhead", taskDaysAhead.ToString(), OnTaskDaysAheadClick);
            checkBox6 = AddCheck(page, "Settings.ShowTasks", config.ShowTasks);
            checkBox7 = AddCheck(page, "Settings.ShowUndatedTasks", config.ShowUndatedTasks);
            taskRemindDaysBefore = config.TaskRemindDaysBefore;
            valueLabel5 = AddValue(page, "Settings.TaskRemindDaysBefore", taskRemindDaysBefore.ToString(), OnTaskRemindDaysBeforeClick);
            checkBox8 = AddCheck(page, "Settings.RemindTasks", config.RemindTasks);

            page = pager.Page(pager.AddPage(Str("Settings.Register"), "pager", "pager"));
            // A missing serial becomes an empty string, so the row, Trim and Encoding.GetBytes get
            // a string.
            serial = config.Serial ?? string.Empty;
            valueLabel6 = AddValue(page, "Settings.Serial", serial, OnSerialClick);
            // With no edit handler, this row is read-only and has no keyboard button.
            valueLabel7 = AddValue(page, "Settings.Registration", Str(AppState.IsRegistered ? "About.Registered" : "About.Unregistered"), null);
            button = new Renderer.Controls.Button();
            button.Vibrator = AppState.Vibrator;
            button.Skin = ((FormBaseSkin)AppState.Skins["dialog"]).ButtonSkin;
            button.Text = Str("Settings.RegisterButton");
            button.Click += new EventHandler(OnRegisterClick);
            // The register button sits in a list row of the usual value-row height.
            page.Items.Add(new ListViewContainerItem(button) { Height = RowHeight(), HighlightedColor = Color.Transparent });
        }

        private void UpdateLayout()
        {
            int height;
            // With the soft keyboard on, the pages end at the keyboard's top edge instead of at
            // the toolbar. Example: a 50-pixel caption and a keyboard top at 400 give a height of
            // 350; with the keyboard off, a 640-pixel screen and a 60-pixel toolbar give 530.
            if (Screen.InputPanel.Enabled)
                height = Screen.InputPanel.Bounds.Y - CaptionHeight;
            else
                height = Screen.Height - ToolbarHeight - CaptionHeight;

            Rectangle bounds = new Rectangle(0, CaptionHeight, Screen.Width, height);
            // When the pager is wrapped in a decorator, the decorator takes the bounds.
            if (pagerDecorator != null)
                pagerDecorator.Bounds = bounds;
            else
                pager.Bounds = bounds;
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            // With no skins found, the current skin is kept. The skin is changed only when the
            // name differs, ignoring case, so choosing the same skin again does not change it.
            string skin = skins.Count > 0 ? skins[tabBar1.SelectedTabIndex] : config.Skin;
            if (string.Compare(skin, config.Skin, StringComparison.OrdinalIgnoreCase) != 0)
                AppState.Skins.ChangeSkin(skin);

            config.DaysAhead = daysAhead;
            config.Skin = skin;
            // The language is written back as a path in the Languages folder, the same form it is
            // read in above; with no language files the setting is left as it was.
            if (languages.Count > 0)
                config.Language = LanguagesFolder + @"\" + languages[tabBar2.SelectedTabIndex] + ".xml";
            config.ShowBirthdays = checkBox1.Checked;
            config.ShowAnniversaries = checkBox2.Checked;
            config.ShowEvents = checkBox3.Checked;
            config.RemindDaysBefore = remindDaysBefore;
            config.RemindContacts = checkBox4.Checked;
            config.RemindEvents = checkBox5.Checked;
            config.RemindTime = remindTime;
            config.TaskDaysAhead = taskDaysAhead;
            config.ShowTasks = checkBox6.Checked;
            config.ShowUndatedTasks = checkBox7.Checked;
            config.TaskRemindDaysBefore = taskRemindDaysBefore;
            config.RemindTasks = checkBox8.Checked;
            config.Serial = serial;
            config.Save();
            // The configuration is saved before Schedule runs, so the scheduler runs on the values
            // just saved.
            if (AppState.Scheduler != null)
                AppState.Scheduler.Schedule();

            CloseWith(DialogResult.OK);
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            CloseWith(DialogResult.Cancel);
        }

        private void CloseWith(DialogResult result)
        {
            // Result is set before the hide and the callback, so both see whether Save or Cancel
            // closed the window; the keyboard button is switched off on the way out.
            Result = result;
            toolbar.KeyboardButtonState = false;
            Hide(TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal | TransitionMode.StretchVertical);
            if (callback != null)
                callback(this);
        }

        // The soft keyboard came or went: the pages fit the space left.
        private void OnKeyboardClick(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        // The first run's help question: asked once; Yes shows the help.
        private void OnHelpAnswer(object sender, DialogEventArgs e)
        {
            // FirstRun is cleared and saved whatever the answer, so the question is not asked
            // again.
            config.FirstRun = false;
            config.Save();
            if (e.Result == DialogResult.OK)
            {
                MessageDialog.Show((FormBaseSkin)AppState.Skins["dialog"], AppState.Vibrator, Str("Help.Help"), Str("Help.Settings"), Str("Common.Ok"), null);
            }
        }

        private void OnDaysAheadClick(object sender, string key)
        {
            // Days ahead and task days ahead take 1 to 365; the two days-before values take 0 to
            // 30.
            EditInt(valueLabel1, daysAhead, 1, 365, delegate(int v) { daysAhead = v; });
        }

        private void OnRemindDaysBeforeClick(object sender, string key)
        {
            EditInt(valueLabel2, remindDaysBefore, 0, 30, delegate(int v) { remindDaysBefore = v; });
        }

        private void OnTaskDaysAheadClick(object sender, string key)
        {
            EditInt(valueLabel4, taskDaysAhead, 1, 365, delegate(int v) { taskDaysAhead = v; });
        }

        private void OnTaskRemindDaysBeforeClick(object sender, string key)
        {
            EditInt(valueLabel5, taskRemindDaysBefore, 0, 30, delegate(int v) { taskRemindDaysBefore = v; });
        }

        private void OnRemindTimeClick(object sender, string key)
        {
            // The dialog starts at today plus remindTime minutes and returns a time of day, which
            // is stored back as minutes. Example: 7:30 gives 7 * 60 + 30 = 450, and TimeText(450)
            // shows that time in the short time format.
            ScrollInputDialog.Show(InputDialog(), valueLabel3.Text, DateTime.Today.AddMinutes(remindTime), ScrollInputDialog.ValueTypeEnum.Time, delegate(object s, DialogEventArgs e)
            {
                if (e.Result == DialogResult.OK)
                {
                    DateTime time = (DateTime)e.Value;
                    remindTime = time.Hour * 60 + time.Minute;
                    valueLabel3.Value = TimeText(remindTime);
                }
            });
        }

        private void OnSerialClick(object sender, string key)
        {
            AppState.EditText(this, valueLabel6.Text, serial, delegate(InputTextWindow w)
            {
                if (w.Result == DialogResult.OK)
                {
                    // The serial is stored without its surrounding spaces; Cancel keeps the old
                    // one.
                    serial = w.Text.Trim();
                    valueLabel6.Value = serial;
                }
            });
        }

        // Register: the serial is checked by the maker's engine; the page shows its answer.
        private void OnRegisterClick(object sender, EventArgs e)
        {
            // The serial on the page, whether saved or not, is checked as UTF-16 little-endian
            // bytes; a refusal shows its own text rather than Unregistered.
            bool registered = AppState.CheckSerial(AppState.SerialKey, Encoding.Unicode.GetBytes(serial));
            valueLabel7.Value = Str(registered ? "About.Registered" : "Settings.SerialRefused");
        }

        private void EditInt(TouchLabelValue row, int value, int min, int max, Action<int> store)
        {
            // min and max are passed to the dialog as its range. On OK the field is stored before
            // the row text is updated; Cancel changes neither.
            ScrollInputDialog.ShowInt(InputDialog(), row.Text, value, min, max, delegate(object s, DialogEventArgs e)
            {
                if (e.Result == DialogResult.OK)
                {
                    store((int)e.Value);
                    row.Value = e.Value.ToString();
                }
            });
        }

        private ScrollInputDialog InputDialog()
        {
            // One dialog is created on first use and reused for every later number or time edit.
            if (inputDialog == null)
                inputDialog = ScrollInputDialog.CreateDialog((FormBaseSkin)AppState.Skins["dialog"]);
            return inputDialog;
        }

        private static string TimeText(int minutes)
        {
            return DateTime.Today.AddMinutes(minutes).ToShortTimeString();
        }

        private static string Str(string key)
        {
            return SharedRenderState.Context.GetString(key);
        }

        private int RowHeight()
        {
            TouchLabelValueSkin valueItemSkin = (TouchLabelValueSkin)AppState.Skins.Skin("valueitem");
            // A skin without a positive height falls back to 100.
            return valueItemSkin.Height > 0 ? valueItemSkin.Height : 100;
        }

        private TouchLabelValue AddValue(ListView page, string key, string value, TouchLabelValue.ButtonClickHandler edit)
        {
            TouchLabelValue row = new TouchLabelValue();
            row.Text = Str(key);
            row.Value = value;
            row.HorizontalMargin = 15;
            row.TextWidth = LabelWidth;
            row.Skin = (TouchLabelValueSkin)AppState.Skins.Skin("valueitem");
            if (edit != null)
            {
                Renderer.Controls.Button editButton = new Renderer.Controls.Button();
                editButton.Vibrator = AppState.Vibrator;
                editButton.IconAligment = Alignment.Center;
                editButton.NotifyLongMouseDown = false;
                editButton.Skin = (ButtonBaseSkin)AppState.Skins.Skin("KeyboardBtn");
                row.AddButton("keyboard", editButton);
                row.ButtonClick += edit;
            }
            page.Items.Add(new ListViewContainerItem(row) { Height = RowHeight(), HighlightedColor = Color.Transparent });
            return row;
        }

        private TouchTabBar AddChoice(ListView page, string key, List<string> choices, string current)
        {
            TouchTabBar bar = new TouchTabBar();
            bar.Vibrator = AppState.Vibrator;
            bar.SetSkinInfo(AppState.Skins, "tabbar");
            bar.Text = Str(key);
            bar.CaptionWidth = LabelWidth;
            foreach (string choice in choices)
                bar.Add(choice, choice);
            // The tab matching the current value, ignoring case, is selected; FindIndex gives -1
            // when nothing matches, and Math.Max turns that into the first tab. Example: with
            // choices de and en, the current value EN selects tab 1 and fr selects tab 0.
            bar.SelectedTabIndex = Math.Max(0, choices.FindIndex(delegate(string c) { return string.Compare(c, current, StringComparison.OrdinalIgnoreCase) == 0; }));
            page.Items.Add(new ListViewContainerItem(bar) { Height = RowHeight(), HighlightedColor = Color.Transparent });
            return bar;
        }

        private TouchCheckBox AddCheck(ListView page, string key, bool value)
        {
            TouchCheckBox box = new TouchCheckBox();
            box.Vibrator = AppState.Vibrator;
            box.Text = Str(key);
            box.HorizontalMargin = 15;
            box.Spacing = 10;
            box.Skin = (TouchCheckBoxSkin)AppState.Skins["checkbox"];
            box.Checked = value;
            page.Items.Add(new ListViewContainerItem(box) { Height = RowHeight(), HighlightedColor = Color.Transparent });
            return box;
        }
    }
}
