/*
 * Drives the program's screens end to end. Start writes a contact store, a picture and an events
 * file into a new temporary folder, optionally writes a settings file, and starts the program into
 * a fresh main window. The helpers act like a user through Ui: they tap soft keys, menu items, row
 * buttons and check boxes, and they fill the dialogs those taps open. Private controls are reached
 * by name with Get, and each test checks both the objects in AppState and the files written.
 * Dispose clears the store variable and deletes the folder.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Reminders;
using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Core;
using Xunit;
using Control = Renderer.Controls.Control;

using static BReminder.Tests.Ui;

namespace BReminder.Tests
{
    /// <summary>
    /// The program's screens, each opened by taps from the main window of the started program (a store with one
    /// contact, an events file with one free-standing event) and closed by its own soft keys.
    /// </summary>
    public class ScreenTests : IDisposable
    {
        /// <summary>
        /// The folder of the program's own assembly, where the default skin's picture is copied
        /// from.
        /// </summary>
        private static readonly string ProgramFolder = Path.GetDirectoryName(typeof(AppConfig).Assembly.Location);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "screens" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The main window returned by Program.Start; set anew by each Start call.
        /// </summary>
        private ReminderListWindow main;

        private string ConfigPath
        {
            get { return Path.Combine(folder, "config.xml"); }
        }

        private string EventsPath
        {
            get { return Path.Combine(folder, "events.xml"); }
        }

        /// <summary>Starts the program as Main does; a first run has no settings file yet.</summary>
        private void Start(bool firstRun)
        {
            Directory.CreateDirectory(folder);
            string store = Path.Combine(folder, "store.xml");
            // One contact with a birthday, so the list has a birthday row to open.
            File.WriteAllText(store, "<pocketoutlook><contact firstname=\"Anna\" lastname=\"Nowak\" birthday=\"1985-03-21\" /></pocketoutlook>");
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", store);
            // Copies a picture into the test folder under the name icon.png, which the tests
            // choose in the open dialog.
            File.Copy(Path.Combine(ProgramFolder, "Skins", "Default", "birthday.png"), Path.Combine(folder, "icon.png"));
            File.WriteAllText(EventsPath, "<events><unlevent date=\"2027-01-05\" title=\"Trip\" detail=\"Rome\" /></events>");
            // On a first run no settings file exists, so the program makes its own; otherwise the
            // file points the program at this test's events file.
            if (!firstRun)
                File.WriteAllText(ConfigPath, "<config><EventsFile>" + EventsPath.Replace('/', '\\') + "</EventsFile></config>");
            Ui.Do(() =>
            {
                // Any view left from an earlier test is disposed before the program is started
                // again.
                if (ViewArea.Current != null)
                    ViewArea.Current.Dispose();
                main = Program.Start(Ui.Form, ConfigPath);
            });
            // Lets the new main window lay out before taps are aimed at it.
            Settle();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", null);
            Directory.Delete(folder, true);
        }

        /// <summary>A check box toggles when its box is tapped.</summary>
        private static void TapCheck(TouchCheckBox box)
        {
            // The box's bounds on the screen, with the check image's bounds relative to the box;
            // the click goes to the image's centre.
            Rectangle r = Ui.Do(() => box.ToScreenBounds());
            Rectangle image = Ui.Do(() => ((Renderer.Visuals.Visual)Get(box, "checkBoxImage")).Bounds);
            Ui.Click(r.X + image.X + image.Width / 2, r.Y + image.Y + image.Height / 2);
            Settle();
        }

        /// <summary>The row's own button (keyboard, date, picture).</summary>
        private static void TapButton(Control row)
        {
            // Taps the first button found among the row's controls.
            Tap(Ui.Do(() => row.GetControls().OfType<Renderer.Controls.Button>().First()));
        }

        private static void TapSoftKey(Window window, bool left)
        {
            MainMenuToolbar toolbar = Ui.Do(() => window.Toolbar);
            Tap(left ? toolbar.LeftButton : toolbar.RightButton);
        }

        private static void TapMenu(string text)
        {
            // Opens the menu with the right soft key, then picks the newest Menu in the view's
            // controls, since it is the one just opened.
            TapSoftKey(Top<Window>(), false);
            Tap(Ui.Do(() => ((IEnumerable)Get(ViewArea.Current, "internalControls")).OfType<Menu>().Last().Items.OfType<MenuItem>().First(i => i.Text == text)));
        }

        private static void TypeText(TouchLabelValue row, string text)
        {
            TapButton(row);
            InputTextWindow input = Top<InputTextWindow>();
            Ui.Do(() => input.Text = text);
            // The left soft key confirms the text input.
            TapSoftKey(input, true);
        }

        private static void PickDate(TouchLabelValue row, DateTime date)
        {
            TapButton(row);
            ScrollInputDialog dialog = Top<ScrollInputDialog>();
            Ui.Do(() => dialog.Value = date);
            // The value is set directly on the dialog, and its OK button applies it.
            Tap((Control)Get(dialog, "btnOk"));
        }

        private void PickPicture(ImageValue row, string file)
        {
            TapButton(row);
            OpenDialog dialog = Top<OpenDialog>();
            Ui.Do(() =>
            {
                // Points the open dialog at the test folder by setting its private Path field and
                // refilling its list, so icon.png can be chosen without browsing.
                dialog.GetType().GetField("Path", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, folder.Replace('/', '\\'));
                dialog.GetType().GetMethod("FillList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { folder.Replace('/', '\\') });
            });
            // Waits for the refilled list to lay out before an item is tapped.
            Settle();
            Tap(Ui.Do(() => ((ListView)Get(dialog, "list")).Items.OfType<ListViewIconicLabel>().First(i => i.IconicLabel.Text == file)));
            TapSoftKey(dialog, true);
        }

        [Fact]
        public void SpecialEventEditorWritesItsRowsIntoTheEventAndFileOnOkAndNothingOnCancel()
        {
            Start(false);
            // Tapping a row opens its buttons, and the birthday row offers one that adds a special
            // event linked to the contact.
            ReminderListItem row = Ui.Do(() => main.List.Items.OfType<ReminderListItem>().First(r => r.Data.Kind == CalendarItem.CalendarItemKind.Birthday));
            Tap(row);
            Tap(row.AddSpecialButton);
            SpecialEventEditorWindow editor = Top<SpecialEventEditorWindow>();
            // The editor's header shows the name of the contact the event is linked to.
            Assert.Equal("Anna Nowak", Ui.Do(() => ((TouchIconicLabel)Get(editor, "tilIcon")).Text));

            TypeText((TouchLabelValue)Get(editor, "tlvName"), "Name day");
            PickDate((TouchLabelValue)Get(editor, "tlvDate"), new DateTime(2027, 7, 26));
            PickPicture((ImageValue)Get(editor, "ivPicture"), "icon.png");
            TapCheck((TouchCheckBox)Get(editor, "tcbShowCounter"));
            TapSoftKey(editor, true);

            // The saved event is found through the item of the SpecialLinked kind that it creates.
            SpecialEvent saved = Ui.Do(() => AppState.Items.First(i => i.Kind == CalendarItem.CalendarItemKind.SpecialLinked).Special);
            Assert.Equal("Name day", saved.Title);
            Assert.Equal(new DateTime(2027, 7, 26), saved.Date);
            Assert.EndsWith("icon.png", saved.IconPath);
            Assert.True(saved.ShowCounter);
            // Only the counter box was tapped, so the saved event is not a birthday.
            Assert.False(saved.IsBirthday);
            // The file is kept so that after a cancelled edit it can be compared whole.
            string file = File.ReadAllText(EventsPath);
            Assert.Contains("title=\"Name day\"", file);
            Assert.Contains("date=\"2027-07-26\"", file);
            Assert.Contains("counter=\"true\"", file);

            // the same event edited again and cancelled stays as it was
            ReminderListItem special = Ui.Do(() => main.List.Items.OfType<ReminderListItem>().First(r => r.Data.Special == saved));
            Tap(special);
            Tap(special.EditSpecialButton);
            editor = Top<SpecialEventEditorWindow>();
            TypeText((TouchLabelValue)Get(editor, "tlvName"), "Changed");
            // The zodiac box is tapped before cancelling, so a cancel must undo box changes as
            // well as text.
            TapCheck((TouchCheckBox)Get(editor, "tcbShowZodiac"));
            TapSoftKey(editor, false);
            Assert.Equal("Name day", saved.Title);
            Assert.False(saved.IsBirthday);
            // A cancelled edit must leave the events file byte for byte the same.
            Assert.Equal(file, File.ReadAllText(EventsPath));
        }

        [Fact]
        public void EventEditorWritesItsRowsIntoTheNewEventAndFileOnOkAndNothingOnCancel()
        {
            Start(false);
            // On the main window the left soft key opens an editor for a new event.
            TapSoftKey(main, true);
            EventEditorWindow editor = Top<EventEditorWindow>();
            TypeText((TouchLabelValue)Get(editor, "nameValue"), "Concert");
            TypeText((TouchLabelValue)Get(editor, "descriptionValue"), "Opera");
            PickDate((TouchLabelValue)Get(editor, "dateValue"), new DateTime(2027, 3, 4));
            PickPicture((ImageValue)Get(editor, "imageValue"), "icon.png");
            PickPicture((ImageValue)Get(editor, "iconValue"), "icon.png");
            TapCheck((TouchCheckBox)Get(editor, "showZodiacCheckBox"));
            TapSoftKey(editor, true);

            UnlinkedEvent saved = Ui.Do(() => AppState.Items.First(i => i.Kind == CalendarItem.CalendarItemKind.Unlinked && i.Unlinked.Title == "Concert").Unlinked);
            Assert.Equal("Opera", saved.Detail);
            Assert.Equal(new DateTime(2027, 3, 4), saved.Date);
            Assert.EndsWith("icon.png", saved.Source);
            Assert.EndsWith("icon.png", saved.IconPath);
            // The assertions link the zodiac box tapped above to IsBirthday, and show that a new
            // event starts enabled and without a counter.
            Assert.True(saved.IsBirthday);
            Assert.False(saved.ShowCounter);
            Assert.True(saved.IsEnabled);
            string file = File.ReadAllText(EventsPath);
            Assert.Contains("title=\"Concert\" detail=\"Opera\"", file);
            Assert.Contains("birthday=\"true\"", file);

            ReminderListItem trip = Ui.Do(() => main.List.Items.OfType<ReminderListItem>().First(r => r.Data.GetName() == "Trip"));
            Tap(trip);
            Tap(trip.EditUnlinkedButton);
            editor = Top<EventEditorWindow>();
            Assert.Equal("Rome", Ui.Do(() => ((TouchLabelValue)Get(editor, "descriptionValue")).Value));
            TypeText((TouchLabelValue)Get(editor, "nameValue"), "Changed");
            TapCheck((TouchCheckBox)Get(editor, "showCounterCheckBox"));
            // Cancelling must leave the title and the counter setting of the existing event
            // unchanged.
            TapSoftKey(editor, false);
            Assert.Equal("Trip", trip.Data.Unlinked.Title);
            Assert.False(trip.Data.Unlinked.ShowCounter);
            Assert.Equal(file, File.ReadAllText(EventsPath));
        }

        [Fact]
        public void SettingsAreSavedOnSaveReadBackAndShownByTheListButNotOnCancel()
        {
            Start(false);
            TapMenu("Settings");
            SettingsForm settings = Top<SettingsForm>();
            // Going by the checks below, checkBox1 turns off ShowBirthdays.
            TapCheck((TouchCheckBox)Get(settings, "checkBox1"));
            TouchLabelValue daysBefore = (TouchLabelValue)Get(settings, "valueLabel2");
            // The days-before row sits on page 1, so that page is shown and given time to lay out
            // before its button is tapped.
            Ui.Do(() => ((TabPager)Get(settings, "pager")).SelectedPageIndex = 1);
            Ui.Wait(500);
            TapButton(daysBefore);
            ScrollInputDialog dialog = Top<ScrollInputDialog>();
            Ui.Do(() => dialog.Value = 3);
            Tap((Control)Get(dialog, "btnOk"));
            // The left soft key saves the settings.
            TapSoftKey(settings, true);

            AppConfig read = AppConfig.Load(ConfigPath);
            Assert.False(read.ShowBirthdays);
            Assert.Equal(3, read.RemindDaysBefore);
            Assert.True(read.ShowAnniversaries);
            // Once birthdays are hidden, the main list must hold no birthday row.
            Assert.DoesNotContain(Ui.Do(() => main.List.Items.OfType<ReminderListItem>().ToList()), r => r.Data.Kind == CalendarItem.CalendarItemKind.Birthday);

            string saved = File.ReadAllText(ConfigPath);
            TapMenu("Settings");
            settings = Top<SettingsForm>();
            Assert.False(Ui.Do(() => ((TouchCheckBox)Get(settings, "checkBox1")).Checked));
            TapCheck((TouchCheckBox)Get(settings, "checkBox2"));
            TapSoftKey(settings, false);
            // Cancelling after changing checkBox2 must leave the settings file and the live config
            // unchanged.
            Assert.Equal(saved, File.ReadAllText(ConfigPath));
            Assert.True(AppState.Config.ShowAnniversaries);
        }

        [Fact]
        public void TheFirstRunAsksTheHelpQuestionOnce()
        {
            // Starting without a settings file is what makes the help question appear.
            Start(true);
            TapMenu("Settings");
            ConfirmDialog question = Top<ConfirmDialog>();
            Assert.NotNull(question);
            Tap((Control)Get(question, "btnCancel"));
            TapSoftKey(Top<SettingsForm>(), false);
            // The first run is recorded as done even though the settings were cancelled.
            Assert.False(AppConfig.Load(ConfigPath).FirstRun);

            TapMenu("Settings");
            // On the second visit there must be no question.
            Assert.Null(Top<ConfirmDialog>());
        }

        [Fact]
        public void SnoozeOptionsAreSavedAndReadBack()
        {
            Start(false);
            TapMenu("Snooze options");
            SnoozeOptionsWindow snooze = Top<SnoozeOptionsWindow>();
            TapButton((Control)Get(snooze, "snoozeValue"));
            ScrollInputDialog dialog = Top<ScrollInputDialog>();
            Ui.Do(() => dialog.Value = 25);
            Tap((Control)Get(dialog, "btnOk"));
            TapSoftKey(snooze, true);
            // The value must reach both the file and the live AppState config.
            Assert.Equal(25, AppConfig.Load(ConfigPath).SnoozeMinutes);
            Assert.Equal(25, AppState.Config.SnoozeMinutes);
        }

        [Fact]
        public void AboutListsTheProgramItsVersionAndItsRegistration()
        {
            Start(false);
            TapMenu("About");
            AboutWindow about = Top<AboutWindow>();
            string[] lines = Ui.Do(() => ((ListView)Get(about, "listView1")).Items.OfType<ListViewContainerItem>()
                .Select(i => ((TouchLabelValue)i.Child).Text + ": " + ((TouchLabelValue)i.Child).Value).ToArray());
            // The version row must match the assembly version, and the registration row is
            // expected to read "Not registered".
            Assert.Equal(new[] { "Program: BReminder", "Version: " + typeof(AppConfig).Assembly.GetName().Version, "Registration: Not registered" }, lines);
            TapSoftKey(about, false);
            Assert.Null(Top<AboutWindow>());
        }
    }
}
