/*
 * Drives the whole reminder program on the tests' form. Each test first calls Start, which writes
 * a fresh store and events file in a new temporary folder and points the environment variable and
 * a saved config at them. It then starts the program through Program.Start and keeps the returned
 * window. The other helpers need the window, store and events fields that Start sets. Rows and Row
 * read the list, and Tap, Act and Confirm send taps. Until polls for effects that come later, and
 * Top finds dialogs on ViewArea.Current.MessageServer. The asserts check row order, button
 * visibility, pixels from screenshots and the text of the files written back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Renderer.Controls.Base;
using Reminders;
using Renderer.Controls;
using Renderer.Core;
using Xunit;

namespace BReminder.Tests
{
    /// <summary>
    /// The program as Main starts it (Program.Start) on the tests' form, on a Pocket Outlook store and an events
    /// file each test makes: two contacts' birthdays, a task, a free-standing and a special event.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// Every date in the files and the asserts comes from this one value, read once when the
        /// class is initialised, so they agree with each other even if a run crosses midnight.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;
        private string store;
        private string events;
        private ReminderListWindow window;

        /// <summary>
        /// Day(5, 30) is the date five days from today, thirty years back: a birthday whose next
        /// anniversary is in five days. The invariant culture keeps the yyyy-MM-dd text the same on
        /// any machine culture.
        /// </summary>
        private static string Day(int days, int yearsBack)
        {
            return Today.AddDays(days).AddYears(-yearsBack).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private void Start()
        {
            // A GUID in "N" format (32 hex digits, no hyphens) gives each test its own folder, so
            // no test reads another's store or events.
            string dir = Path.Combine(Path.GetTempPath(), "breminder-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            this.store = Path.Combine(dir, "store.xml");
            this.events = Path.Combine(dir, "events.xml");
            // Next dates from today: Jan's birthday in 5 days, the task due in 10 and Anna's
            // birthday in 20.
            File.WriteAllText(this.store, "<pocketoutlook>"
                + "<contact firstname=\"Anna\" lastname=\"Nowak\" birthday=\"" + Day(20, 40) + "\" mobile=\"+48600100200\" />"
                + "<contact firstname=\"Jan\" lastname=\"Kowalski\" birthday=\"" + Day(5, 30) + "\" mobile=\"+48600300400\" />"
                + "<task subject=\"Buy a gift\" duedate=\"" + Day(10, 0) + "\" importance=\"High\" />"
                + "</pocketoutlook>");
            // The free-standing Dentist event falls in 2 days and Anna's linked Name day in 30, so
            // the list order is Dentist, Jan, task, Anna's birthday, Name day.
            File.WriteAllText(this.events, "<events>"
                + "<unlevent date=\"" + Day(2, 0) + "\" title=\"Dentist\" detail=\"Check-up\" />"
                + "<event contact=\"Anna Nowak\" date=\"" + Day(30, 10) + "\" title=\"Name day\" />"
                + "</events>");
            // The store's path reaches the program only through this variable, which is set before
            // Program.Start runs.
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", this.store);
            AppConfig config = AppConfig.Load(Path.Combine(dir, "config.xml"));
            // The events path is stored with backslash separators, and Save writes the config to
            // disk before Program.Start is given its FilePath.
            config.EventsFile = this.events.Replace('/', '\\');
            config.Save();
            this.window = Ui.Do(() =>
            {
                // A ViewArea left over from an earlier test on the same form is disposed, so the
                // program builds its screens on a fresh one.
                if (ViewArea.Current != null)
                {
                    ViewArea.Current.Dispose();
                }
                return Program.Start(Ui.Form, config.FilePath);
            });
            // Gives the started program time to lay out its list before the test reads rows.
            Ui.Wait(300);
        }

        private ReminderListItem[] Rows()
        {
            // The items are cast and copied inside Ui.Do, so the array is a snapshot; later
            // changes to the list do not show in it.
            return Ui.Do(() => this.window.List.Items.Cast<ReminderListItem>().ToArray());
        }

        private ReminderListItem Row(string name, string detail)
        {
            // LINQ First throws when no row has this name and detail, which fails the test at
            // once.
            return this.Rows().First(r => r.Data.GetName() == name && r.Data.GetDetail() == detail);
        }

        /// <summary>Lets the program run until the condition holds (a tap's click comes 200 ms after it, transitions take 375 ms).</summary>
        private static void Until(Func<bool> condition)
        {
            // Polls at most 50 times, 100 ms apart (about five seconds). When the condition never
            // holds, it returns quietly and the assert that follows reports the failure.
            for (int i = 0; i < 50 && !Ui.Do(condition); i++)
            {
                Ui.Wait(100);
            }
        }

        private static void Tap(int x, int y)
        {
            // The 300 ms wait covers the 200 ms delay before a tap becomes a click.
            Ui.Click(x, y);
            Ui.Wait(300);
        }

        /// <summary>A tap on the middle of a control, at its place on the form.</summary>
        private static void Tap(Control control)
        {
            // For bounds (0, 100, 480, 56) the tap lands at (240, 128).
            System.Drawing.Rectangle r = Ui.Do(() => control.ToScreenBounds());
            Tap(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>A tap on a row's upper part (its texts), then on one of the buttons that tap shows.</summary>
        private static void Act(ReminderListItem row, Func<ReminderListItem, Renderer.Controls.Button> button)
        {
            // The tap goes 200 pixels right and 20 down from the row's top left, onto its texts
            // rather than its buttons.
            System.Drawing.Rectangle r = Ui.Do(() => row.ToScreenBounds());
            Tap(r.X + 200, r.Y + 20);
            // The button is fetched through the delegate on every poll and again for the tap, so
            // the button the expanded row shows is the one used.
            Until(() => button(row).Visible);
            Ui.Wait(300);
            Tap(button(row));
        }

        /// <summary>The topmost window or dialog of the given type on the screen, once it is there.</summary>
        private static T Top<T>() where T : Control
        {
            // The last control of the type in MessageServer.Controls counts as the topmost.
            // LastOrDefault gives null if none appeared within Until's time, which the callers'
            // Assert.NotNull checks.
            Until(() => ViewArea.Current.MessageServer.Controls.OfType<T>().Any());
            return Ui.Do(() => ViewArea.Current.MessageServer.Controls.OfType<T>().LastOrDefault());
        }

        /// <summary>A tap on a dialog's first (OK / Yes / Set) button; the dialog closes.</summary>
        private static void Confirm(Dialog dialog)
        {
            // 400 ms is more than the 375 ms transition, so the dialog has finished opening before
            // its button is tapped.
            Ui.Wait(400);
            Tap(Ui.Do(() => dialog.Controls.OfType<DialogButton>().First()));
            // The wait ends once the dialog is gone from the message server's controls.
            Until(() => !ViewArea.Current.MessageServer.Controls.Contains(dialog));
        }

        /// <summary>The colour drawn at a point of a row (x, y from the row's top left), after the frame.</summary>
        private static System.Drawing.Color Pixel(ReminderListItem row, int x, int y)
        {
            // The row's offset is added to its screen position. A point outside the screenshot
            // makes GetPixel throw.
            System.Drawing.Rectangle r = Ui.Do(() => row.ToScreenBounds());
            using (System.Drawing.Bitmap shot = Ui.Screenshot())
            {
                // The screenshot is disposed once this one pixel has been read.
                return shot.GetPixel(r.X + x, r.Y + y);
            }
        }

        private static bool Near(System.Drawing.Color a, int r, int g, int b)
        {
            // Each channel must differ by less than 12: (110, 114, 100) is not near (112, 112,
            // 112), because the blue channel differs by exactly 12.
            return Math.Abs(a.R - r) < 12 && Math.Abs(a.G - g) < 12 && Math.Abs(a.B - b) < 12;
        }

        /// <summary>Writes a plain red 32x32 picture beside the store and returns its path.</summary>
        private string RedPicture(string name)
        {
            // The picture goes into the store's folder, where a contact's picture attribute names
            // it by file name alone.
            string path = Path.Combine(Path.GetDirectoryName(this.store), name);
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(32, 32))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.Clear(System.Drawing.Color.Red);
                }
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void TheListShowsEveryItemInNextDateOrder()
        {
            this.Start();
            // Ordered by days to the next date: 2, 5, 10, 20, 30.
            Assert.Equal(new[] { "Dentist/Check-up", "Jan Kowalski/Birthday", "Buy a gift/Task", "Anna Nowak/Birthday", "Anna Nowak/Name day" },
                this.Rows().Select(r => r.Data.GetName() + "/" + r.Data.GetDetail()).ToArray());
        }

        [Fact]
        public void TappingARowShowsItsKindsButtons()
        {
            this.Start();
            ReminderListItem row = this.Row("Buy a gift", "Task");
            // Before the tap the row is collapsed and its task buttons are hidden.
            Assert.False(Ui.Do(() => row.CompleteTaskButton.Visible));
            System.Drawing.Rectangle r = Ui.Do(() => row.ToScreenBounds());
            Tap(r.X + 200, r.Y + 20);
            // A tapped task row grows to 156 pixels to show its buttons.
            Assert.Equal(156, Ui.Do(() => row.Height));
            Assert.True(Ui.Do(() => row.EditTaskButton.Visible && row.CompleteTaskButton.Visible && row.RemoveTaskButton.Visible));
            // A task row has no Call button at all, not merely a hidden one.
            Assert.Null(row.CallButton);
        }

        [Fact]
        public void TheRowsBelowATappedRowFollowItsHeight()
        {
            this.Start();
            ReminderListItem row = this.Row("Jan Kowalski", "Birthday");
            ReminderListItem below = this.Rows()[this.Rows().ToList().IndexOf(row) + 1];
            int y = Ui.Do(() => below.ToScreenBounds().Y);
            System.Drawing.Rectangle r = Ui.Do(() => row.ToScreenBounds());
            Tap(r.X + 200, r.Y + 20);
            // Expanding Jan's row pushes the next row down by 56 pixels.
            Assert.Equal(y + 56, Ui.Do(() => below.ToScreenBounds().Y));
            Tap(r.X + 200, r.Y + 20); // the row is selected now: no selection change lays the list out
            Assert.Equal(y, Ui.Do(() => below.ToScreenBounds().Y));
        }

        [Fact]
        public void AfterTheTaskCardTheRowsHeightAndButtonsAgree()
        {
            this.Start();
            ReminderListItem row = this.Row("Buy a gift", "Task");
            Act(row, r => r.EditTaskButton);
            Ui.Wait(300);
            ReminderListItem below = this.Rows()[this.Rows().ToList().IndexOf(row) + 1];
            // After the card closes, the row's bottom edge meets the next row's top, so the list
            // has laid out the row's final height.
            Assert.Equal(Ui.Do(() => row.ToScreenBounds().Bottom), Ui.Do(() => below.ToScreenBounds().Y));
            // Height 156 and visible buttons must go together: both true or both false.
            Assert.Equal(Ui.Do(() => row.Height == 156), Ui.Do(() => row.EditTaskButton.Visible && row.CompleteTaskButton.Visible));
        }

        [Fact]
        public void EditingASpecialEventOpensTheEditorWithItsValues()
        {
            this.Start();
            ReminderListItem row = this.Row("Anna Nowak", "Name day");
            Act(row, r => r.EditSpecialButton);
            SpecialEventEditorWindow editor = Top<SpecialEventEditorWindow>();
            Assert.NotNull(editor);
            // The editor works on the row's own Special object, not a copy.
            Assert.Same(row.Data.Special, editor.Options);
            Assert.Equal("Anna Nowak", editor.Model.DisplayName);
        }

        [Fact]
        public void RemovingAFreeStandingEventAsksFirstAndRemovesItOnYes()
        {
            this.Start();
            Act(this.Row("Dentist", "Check-up"), r => r.RemoveUnlinkedButton);
            // Nothing is removed before the answer: all five rows are still there.
            Assert.Equal(5, this.Rows().Length);
            Confirm(Top<ConfirmDialog>());
            Assert.DoesNotContain(this.Rows(), r => r.Data.GetName() == "Dentist");
            // The events file is rewritten without Dentist but still holds the other event.
            Assert.DoesNotContain("Dentist", File.ReadAllText(this.events));
            Assert.Contains("Name day", File.ReadAllText(this.events));
        }

        [Fact]
        public void AContactChangedOnItsCardReachesItsRowsAndItsSpecialEvent()
        {
            this.Start();
            this.RedPicture("anna.png");
            // The store on disk is changed before the card opens: the last name becomes Lis and a
            // picture is added. The program has to pick this up from the store.
            File.WriteAllText(this.store, File.ReadAllText(this.store).Replace("lastname=\"Nowak\"", "lastname=\"Lis\" picture=\"anna.png\""));
            Act(this.Row("Anna Nowak", "Birthday"), r => r.EditUserButton);
            Until(() => this.Rows().Any(r => r.Data.GetName() == "Anna Lis"));
            Assert.DoesNotContain(this.Rows(), r => r.Data.GetName() == "Anna Nowak");
            // The linked special event is renamed in the events file as well.
            Assert.Contains("contact=\"Anna Lis\"", File.ReadAllText(this.events));
            Ui.Wait(300);
            foreach (ReminderListItem row in this.Rows().Where(r => r.Data.GetName() == "Anna Lis"))
            {
                // Ui.Get reads the row's NameVisual member by name. Both of Anna's rows must show
                // the new name.
                Assert.Equal("Anna Lis", Ui.Do(() => ((Renderer.Visuals.StringVisual)Ui.Get(row, "NameVisual")).Text));
                // Inside the picture area, red means the new picture is drawn.
                Assert.True(Near(Pixel(row, 42, 46), 255, 0, 0), "picture: " + Pixel(row, 42, 46));
            }
        }

        [Fact]
        public void AnEventsIconAndZodiacShowOnItsRowAfterOkAndGoWhenTakenAway()
        {
            this.Start();
            string icon = this.RedPicture("icon.png");
            ReminderListItem row = this.Row("Dentist", "Check-up");
            // The first pass sets an icon and the zodiac and checks they appear. The second clears
            // both and checks they are gone.
            foreach (bool on in new[] { true, false })
            {
                Act(row, r => r.EditUnlinkedButton);
                EventEditorWindow editor = Top<EventEditorWindow>();
                Ui.Wait(400);
                // The editor's private eventData and showZodiacCheckBox are set directly by member
                // name.
                Ui.Do(() =>
                {
                    ((EventData)Ui.Get(editor, "eventData")).Icon = on ? icon : string.Empty;
                    ((TouchCheckBox)Ui.Get(editor, "showZodiacCheckBox")).Checked = on;
                });
                // The left soft key accepts the editor.
                Tap(Ui.Do(() => editor.Toolbar.LeftButton));
                Until(() => !ViewArea.Current.MessageServer.Controls.Contains(editor));
                Ui.Wait(300);
                // The icon spot is red only on the pass that set the icon.
                Assert.True(on == Near(Pixel(row, 452, 26), 255, 0, 0), "icon: " + Pixel(row, 452, 26));
                // The zodiac spot differs from a plain spot of the same row only when the zodiac
                // is shown.
                Assert.True(on != (Pixel(row, 452, 70) == Pixel(row, 300, 70)), "zodiac: " + Pixel(row, 452, 70));
            }
        }

        [Fact]
        public void AContactWithoutAPictureAndATaskShowTheSkinsPlaceholder()
        {
            this.Start();
            // Rows without a picture show the skin's grey placeholder, about (112, 112, 112).
            Assert.True(Near(Pixel(this.Row("Jan Kowalski", "Birthday"), 42, 46), 112, 112, 112), "nopicture");
            Assert.True(Near(Pixel(this.Row("Buy a gift", "Task"), 42, 46), 112, 112, 112), "taskpicture");
        }

        [Fact]
        public void ACompletedTaskIsStoredCompleteAndLeavesTheList()
        {
            this.Start();
            Act(this.Row("Buy a gift", "Task"), r => r.CompleteTaskButton);
            // The list drops from five rows to four once the task is stored complete.
            Until(() => this.window.List.Items.Count == 4);
            Assert.Contains("complete=\"true\"", File.ReadAllText(this.store));
            Assert.DoesNotContain(this.Rows(), r => r.Data.GetName() == "Buy a gift");
        }

        [Fact]
        public void AContactsNewBirthdayIsStoredAndMovesItsRow()
        {
            this.Start();
            Act(this.Row("Jan Kowalski", "Birthday"), r => r.EditDateButton);
            ScrollInputDialog dialog = Top<ScrollInputDialog>();
            // The new birthday is 25 days ahead, thirty years back.
            Ui.Do(() => dialog.Value = Today.AddDays(25).AddYears(-30));
            Confirm(dialog);
            // At 25 days Jan's row moves between Anna's birthday (20) and the Name day (30).
            Assert.Equal(new[] { "Dentist", "Buy a gift", "Anna Nowak", "Jan Kowalski", "Anna Nowak" },
                this.Rows().Select(r => r.Data.GetName()).ToArray());
            Assert.Contains(Day(25, 30), File.ReadAllText(this.store));
        }

        [Fact]
        public void CallAndSendSmsGoToTheContactsMobileNumber()
        {
            this.Start();
            // Phone.Talk and MessagingApplication.DisplayComposeForm write their lines to the
            // console, so the console is captured here.
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                ReminderListItem row = this.Row("Jan Kowalski", "Birthday");
                Act(row, r => r.CallButton);
                // The Send SMS button is already visible on the row that Act expanded.
                Tap(row.SendSmsButton);
                Until(() => output.ToString().Contains("Messaging"));
            }
            finally
            {
                // The console is restored in finally, so later tests' output is not captured even
                // when this one fails.
                Console.SetOut(console);
            }
            Assert.Contains("Phone: dialling +48600300400", output.ToString());
            Assert.Contains("Messaging: SMS to +48600300400", output.ToString());
        }

        /// <summary>Opens the screen through the right soft key's menu entry, checks its type and closes it with the soft key that leaves it.</summary>
        private void OpenFromMenu<T>(string entry, bool leftKeyCloses) where T : Window
        {
            // The right soft key opens the menu, and its entry is picked by its text.
            Tap(Ui.Do(() => this.window.Toolbar.RightButton));
            Menu menu = Top<Menu>();
            Tap(Ui.Do(() => menu.Items.OfType<MenuItem>().First(i => i.Text == entry)));
            T screen = Top<T>();
            Assert.NotNull(screen);
            // Waits out the opening transition before tapping the closing key.
            Ui.Wait(400);
            Tap(Ui.Do(() => leftKeyCloses ? screen.Toolbar.LeftButton : screen.Toolbar.RightButton));
            Until(() => !ViewArea.Current.MessageServer.Controls.Contains(screen));
        }

        [Fact]
        public void TheSoftKeysAndTheMenuReachEveryScreen()
        {
            this.Start();
            // The left soft key opens an editor for a new event, whose default title is Event.
            Tap(Ui.Do(() => this.window.Toolbar.LeftButton));
            EventEditorWindow editor = Top<EventEditorWindow>();
            Assert.Equal("Event", editor.EditedEvent.Title);
            Ui.Wait(400);
            // The right soft key leaves the editor without adding an event, so the count stays at
            // five.
            Tap(Ui.Do(() => editor.Toolbar.RightButton));
            Until(() => !ViewArea.Current.MessageServer.Controls.Contains(editor));
            // Settings and About close with the right key, Snooze options with the left.
            this.OpenFromMenu<SettingsForm>("Settings", false);
            this.OpenFromMenu<SnoozeOptionsWindow>("Snooze options", true);
            this.OpenFromMenu<AboutWindow>("About", false);
            // None of the screens opened here added or removed a row.
            Assert.Equal(5, this.Rows().Length);
            Ui.Key(System.Windows.Forms.Keys.F2); // a closed screen gives the keys back to the list
            Until(() => ViewArea.Current.MessageServer.Controls.OfType<Menu>().Any(m => m.Visible));
            // Asserted after Until because Until fails nothing by itself.
            Assert.True(Ui.Do(() => ViewArea.Current.MessageServer.Controls.OfType<Menu>().Any(m => m.Visible)));
        }
    }
}
