using System;
using System.Globalization;
using System.IO;
using System.Linq;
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
        private static readonly DateTime Today = DateTime.Today;
        private string store;
        private string events;
        private ReminderListWindow window;

        private static string Day(int days, int yearsBack)
        {
            return Today.AddDays(days).AddYears(-yearsBack).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private void Start()
        {
            string dir = Path.Combine(Path.GetTempPath(), "breminder-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            this.store = Path.Combine(dir, "store.xml");
            this.events = Path.Combine(dir, "events.xml");
            File.WriteAllText(this.store, "<pocketoutlook>"
                + "<contact firstname=\"Anna\" lastname=\"Nowak\" birthday=\"" + Day(20, 40) + "\" mobile=\"+48600100200\" />"
                + "<contact firstname=\"Jan\" lastname=\"Kowalski\" birthday=\"" + Day(5, 30) + "\" mobile=\"+48600300400\" />"
                + "<task subject=\"Buy a gift\" duedate=\"" + Day(10, 0) + "\" importance=\"High\" />"
                + "</pocketoutlook>");
            File.WriteAllText(this.events, "<events>"
                + "<unlevent date=\"" + Day(2, 0) + "\" title=\"Dentist\" detail=\"Check-up\" />"
                + "<event contact=\"Anna Nowak\" date=\"" + Day(30, 10) + "\" title=\"Name day\" />"
                + "</events>");
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", this.store);
            AppConfig config = AppConfig.Load(Path.Combine(dir, "config.xml"));
            config.EventsFile = this.events.Replace('/', '\\');
            config.Save();
            this.window = Ui.Do(() =>
            {
                if (ViewArea.Current != null)
                {
                    ViewArea.Current.Dispose();
                }
                return Program.Start(Ui.Form, config.FilePath);
            });
            Ui.Wait(300);
        }

        private ReminderListItem[] Rows()
        {
            return Ui.Do(() => this.window.List.Items.Cast<ReminderListItem>().ToArray());
        }

        private ReminderListItem Row(string name, string detail)
        {
            return this.Rows().First(r => r.Data.GetName() == name && r.Data.GetDetail() == detail);
        }

        /// <summary>A tap on the middle of a control, at its place on the form.</summary>
        private static void Tap(Control control)
        {
            System.Drawing.Rectangle r = Ui.Do(() => control.ToScreenBounds());
            Ui.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            Ui.Wait(300);
        }

        /// <summary>A tap on a row's upper part (its texts), then on one of the buttons that tap shows.</summary>
        private static void Act(ReminderListItem row, Func<ReminderListItem, Renderer.Controls.Button> button)
        {
            System.Drawing.Rectangle r = Ui.Do(() => row.ToScreenBounds());
            Ui.Click(r.X + 200, r.Y + 20);
            Ui.Wait(300);
            Tap(button(row));
        }

        [Fact]
        public void TheListShowsEveryItemInNextDateOrder()
        {
            this.Start();
            Assert.Equal(new[] { "Dentist/Check-up", "Jan Kowalski/Birthday", "Buy a gift/Task", "Anna Nowak/Birthday", "Anna Nowak/Name day" },
                this.Rows().Select(r => r.Data.GetName() + "/" + r.Data.GetDetail()).ToArray());
        }

        [Fact]
        public void TappingARowShowsItsKindsButtons()
        {
            this.Start();
            ReminderListItem row = this.Row("Buy a gift", "Task");
            Assert.False(Ui.Do(() => row.CompleteTaskButton.Visible));
            System.Drawing.Rectangle r = Ui.Do(() => row.ToScreenBounds());
            Ui.Click(r.X + 200, r.Y + 20);
            Ui.Wait(300);
            Assert.Equal(156, Ui.Do(() => row.Height));
            Assert.True(Ui.Do(() => row.EditTaskButton.Visible && row.CompleteTaskButton.Visible && row.RemoveTaskButton.Visible));
            Assert.Null(row.CallButton);
        }
    }
}
