/*
 * Tests reminder scheduling against an XML contact and task store and an events file written fresh
 * for each test, with every date placed relative to today. The code under test sets and clears
 * notifications by writing lines to stdout, and Capture collects those lines by pointing file
 * descriptor 1 at a temporary file. Notifications then keeps only the "time | title | text" part
 * of each "notification N:" line. The constructor fills the shared AppState (config and
 * repository) before any scheduler is built, and Dispose clears the scheduler and deletes the
 * folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ControlHooks;
using Reminders;
using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Core;
using SharedState;
using Xunit;
using Control = Renderer.Controls.Control;

using static BReminder.Tests.Ui;

namespace BReminder.Tests
{
    /// <summary>Reminders through the device's notifications: what the notification stand-in prints (fd 1).</summary>
    public class SchedulerTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder named by a new GUID, so test instances don't
        /// share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sched" + Guid.NewGuid().ToString("N"));
        private readonly DateTime today = DateTime.Today;

        public SchedulerTests()
        {
            Directory.CreateDirectory(this.folder);
            string store = Path.Combine(this.folder, "store.xml");
            // Seeds a contact with a birthday 10 days ahead, a task due in 5 days with its
            // reminder on, and a task in 6 days with its reminder off.
            File.WriteAllText(store,
                "<pocketoutlook>" +
                "<contact firstname='Anna' lastname='Nowak' birthday='" + Day(10).AddYears(-40).ToString("yyyy-MM-dd") + "' />" +
                "<task subject='Pay rent' duedate='" + Day(5).ToString("yyyy-MM-dd") + "' reminder='true' />" +
                "<task subject='Read book' duedate='" + Day(6).ToString("yyyy-MM-dd") + "' reminder='false' />" +
                "</pocketoutlook>");
            // Seeds one enabled event 3 days ahead and one disabled event 4 days ahead, so the
            // tests can check that only enabled items are scheduled.
            File.WriteAllText(Path.Combine(this.folder, "events.xml"),
                "<events>" +
                "<unlevent date='" + Day(3).ToString("yyyy-MM-dd") + "' title='Concert' detail='Opera' enabled='true' />" +
                "<unlevent date='" + Day(4).ToString("yyyy-MM-dd") + "' title='Dentist' detail='Off' enabled='false' />" +
                "</events>");
            // The environment variable tells the store code which file to read.
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", store);
            SharedRenderState.Context = new RenderContext(@"Languages\English.xml");
            AppConfig config = AppConfig.Load(Path.Combine(this.folder, "config.xml"));
            // RemindTime counts minutes after midnight: 9 * 60 = 540 gives 09:00, which is the
            // time At builds into its strings.
            config.RemindTime = 9 * 60;
            AppState.Config = config;
            // The repository takes a backslash-separated path, so forward slashes are replaced.
            AppState.Repository = new EventRepository(Path.Combine(this.folder, "events.xml").Replace('/', '\\'));
        }

        public void Dispose()
        {
            // Clears the shared scheduler so the next test builds its own from fresh state.
            AppState.Scheduler = null;
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", null);
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void SchedulingSetsOneNotificationPerItemDueAtItsNextDate()
        {
            // Building the scheduler sets the notifications, so its construction runs inside
            // Capture.
            string output = Capture(() => AppState.Scheduler = new ReminderScheduler());
            List<string> set = Notifications(output);
            // The contact, the task with its reminder on and the enabled event give 3
            // notifications; the disabled event and the task with its reminder off give none.
            Assert.Equal(3, set.Count);
            // The notifications are expected in date order: the event at day 3, then the task at
            // day 5, then the birthday at day 10.
            Assert.Equal(At(3) + " | Concert | Opera", set[0]);
            Assert.StartsWith(At(5) + " | Pay rent | ", set[1]);
            Assert.StartsWith(At(10) + " | Anna Nowak | ", set[2]);
            Assert.DoesNotContain("Dentist", output);
            Assert.DoesNotContain("Read book", output);
        }

        [Fact]
        public void TheSettingsSayWhichItemsHowManyDaysBeforeAndAReminderThatHasComeComesAgain()
        {
            // One minute before now, so today's reminder time has already passed when the
            // scheduler is built.
            int minutes = (int)DateTime.Now.TimeOfDay.TotalMinutes - 1;
            AppState.Config.RemindTime = minutes;
            // With 3 days before, the event due at day 3 falls due today. Its time has already
            // passed, so it is expected again after the snooze.
            AppState.Config.RemindDaysBefore = 3;
            AppState.Config.RemindContacts = false;
            AppState.Config.SnoozeMinutes = 10;
            AppState.Config.SnoozeRepeat = 2;
            // With contacts turned off, only the event and the task are expected.
            List<string> set = Notifications(Capture(() => AppState.Scheduler = new ReminderScheduler()));
            Assert.Equal(2, set.Count);
            // The event comes again 10 minutes (SnoozeMinutes) after the reminder time that has
            // already passed.
            Assert.Equal(this.today.AddMinutes(minutes + 10).ToString("yyyy-MM-dd HH:mm:ss") + " | Concert | Opera", set[0]);
            // The test expects the task at its own due day, at the configured minute, with no
            // days-before shift.
            Assert.StartsWith(Day(5).AddMinutes(minutes).ToString("yyyy-MM-dd HH:mm:ss") + " | Pay rent | ", set[1]);
        }

        [Fact]
        public void AChangedEventDateMovesItsNotification()
        {
            string first = Capture(() => AppState.Scheduler = new ReminderScheduler());
            CalendarItem concert = AppState.Items.Find(i => i.GetName() == "Concert");
            // Changing the date on the item alone sets nothing; the notifications move only when
            // Update runs inside the capture below.
            concert.Unlinked.Date = Day(8);
            string output = Capture(() => AppState.Repository.Update(concert));
            // Every notification id set by the first run must be reported cleared when the event
            // is updated.
            foreach (Match set in Regex.Matches(first, @"notification (\d+):"))
            {
                Assert.Contains("notification " + set.Groups[1].Value + " cleared", output);
            }
            List<string> moved = Notifications(output);
            Assert.Contains(At(8) + " | Concert | Opera", moved);
            // No notification may remain at the event's old date.
            Assert.DoesNotContain(moved, line => line.StartsWith(At(3)));
        }

        [Fact]
        public void AnAddedEnabledEventIsScheduled()
        {
            Capture(() => AppState.Scheduler = new ReminderScheduler());
            UnlinkedEvent party = new UnlinkedEvent { Title = "Party", Detail = "Garden", Date = Day(1), IsEnabled = true };
            // Adding an enabled event to the repository is expected to schedule it right away,
            // without a new scheduler.
            string output = Capture(() => AppState.Repository.AddUnlinked(party));
            Assert.Contains(At(1) + " | Party | Garden", Notifications(output));
        }

        [Fact]
        public void TheRegisterPageRefusesASerial()
        {
            // A config file with no settings makes the program start from defaults.
            File.WriteAllText(Path.Combine(this.folder, "config.xml"), "<config />");
            Ui.Do(() =>
            {
                // Disposes any screen left open by an earlier test before the program is started
                // again.
                if (ViewArea.Current != null)
                {
                    ViewArea.Current.Dispose();
                }
                Program.Start(Ui.Form, Path.Combine(this.folder, "config.xml").Replace('/', '\\'));
            });
            Ui.Wait(300);
            // The right soft key opens the main menu.
            Tap(Ui.Do(() => Top<Window>().Toolbar.RightButton));
            Tap(Ui.Do(() => Top<Menu>().Items.OfType<MenuItem>().First(i => i.Text == "Settings")));
            SettingsForm settings = Top<SettingsForm>();
            // Switches the settings to page index 3, then waits for it to lay out so its rows can
            // be tapped.
            Ui.Do(() => ((TabPager)Get(settings, "pager")).SelectedPageIndex = 3);
            Ui.Wait(500);
            // The button inside the valueLabel6 row opens the text input for the serial.
            Tap(Ui.Do(() => ((Control)Get(settings, "valueLabel6")).GetControls().OfType<Renderer.Controls.Button>().First()));
            InputTextWindow input = Top<InputTextWindow>();
            Ui.Do(() => input.Text = "1234-5678-ABCD");
            Tap(Ui.Do(() => input.Toolbar.LeftButton));
            // Taps the settings' "button" control, which is expected to check the entered serial
            // and report the result in valueLabel7.
            Tap((Control)Get(settings, "button"));
            Assert.Equal("Serial refused", Ui.Do(() => ((TouchLabelValue)Get(settings, "valueLabel7")).Value));
            Assert.False(AppState.IsRegistered);
            Ui.Do(() => ViewArea.Current.Dispose());
        }

        /// <summary>
        /// A date that many days after today, at midnight.
        /// </summary>
        private DateTime Day(int days)
        {
            return this.today.AddDays(days);
        }

        private string At(int days)
        {
            // The same date at 09:00:00, the time the constructor configures, in the format the
            // notification lines use.
            return Day(days).ToString("yyyy-MM-dd") + " 09:00:00";
        }

        /// <summary>The notifications set in the output, in order: "time | title | text".</summary>
        private static List<string> Notifications(string output)
        {
            List<string> list = new List<string>();
            // Multiline makes ^ and $ match at each line, so each notification line is matched on
            // its own.
            foreach (Match match in Regex.Matches(output, @"^notification \d+: (.*)$", RegexOptions.Multiline))
            {
                list.Add(match.Groups[1].Value);
            }
            return list;
        }

        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        [DllImport("libc")]
        private static extern int close(int fd);

        /// <summary>What the native stand-ins print to the process's stdout while the action runs.</summary>
        private static string Capture(Action action)
        {
            // The temporary file receives everything written to fd 1 while the action runs.
            string file = Path.GetTempFileName();
            using (FileStream stream = new FileStream(file, FileMode.Create))
            {
                // Saves a duplicate of the current stdout so it can be put back afterwards.
                int saved = dup(1);
                // Points fd 1 at the temporary file through the file stream's handle, read as a
                // descriptor number.
                dup2((int)stream.SafeFileHandle.DangerousGetHandle(), 1);
                try
                {
                    action();
                }
                finally
                {
                    // Restores stdout in finally, so a failing action doesn't leave the process
                    // writing into the file; the saved duplicate is then closed.
                    dup2(saved, 1);
                    close(saved);
                }
            }
            // The file is read only after the using block has closed the stream.
            string output = File.ReadAllText(file);
            File.Delete(file);
            return output;
        }
    }
}
