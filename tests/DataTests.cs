/*
 * Tests the reminder data layer from start to finish. Each test writes a temporary Pocket Outlook
 * store of three contacts and two tasks, plus an optional events file, into a fresh temp folder.
 * It then points the store setting at that folder, constructs an EventRepository and reads the
 * sorted items from AppState.Items. All dates are offsets from one captured Today, so expected
 * orders, next dates and occurrence counts are fixed numbers. Opening a second repository on the
 * same folder is how the tests check that changes were saved. The last two tests cover the shared
 * render context's string table and the zodiac image chosen at sign boundaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ControlHooks;
using Reminders;
using Renderer.Controls;
using Renderer.Core;
using SharedState;
using Xunit;
using Kind = Reminders.CalendarItem.CalendarItemKind;

namespace BReminder.Tests
{
    public class DataTests
    {
        /// <summary>
        /// Captured once, so every date written by Day and every expected date in the assertions
        /// use the same day.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        static DataTests()
        {
            // Set before any test runs, because GetString and the skins read the shared context.
            SharedRenderState.Context = new RenderContext(@"Languages\English.xml");
        }

        private static string Day(int days, int years)
        {
            // Example: Day(5, -30) is five days from today, thirty years back. It is written in
            // invariant yyyy-MM-dd form, so the store text does not depend on the test machine's
            // culture.
            return Today.AddDays(days).AddYears(years).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>A folder with a Pocket Outlook store of 3 contacts and 2 tasks and the given events file (null: none).</summary>
        private static string Store(string events)
        {
            // A new GUID-named folder per call, so tests never read each other's store or events
            // file.
            string dir = Path.Combine(Path.GetTempPath(), "breminder-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Anna's birthday comes in 5 days (age 30) and Bob's passed 5 days ago (age 40). Cid's
            // anniversary comes in 20 days (10 years). The tasks are due in 2 and 40 days.
            File.WriteAllText(Path.Combine(dir, "outlook.xml"), "<pocketoutlook>"
                + "<contact firstname='Anna' lastname='Later' birthday='" + Day(5, -30) + "' />"
                + "<contact firstname='Bob' lastname='Earlier' birthday='" + Day(-5, -40) + "' />"
                + "<contact firstname='Cid' lastname='Wed' anniversary='" + Day(20, -10) + "' />"
                + "<task subject='Soon' duedate='" + Day(2, 0) + "' />"
                + "<task subject='Then' duedate='" + Day(40, 0) + "' importance='High' />"
                + "</pocketoutlook>");
            // Null writes no events file at all, while an empty string writes an empty one; the
            // theory test covers both.
            if (events != null)
            {
                File.WriteAllText(Path.Combine(dir, "events.xml"), events);
            }
            return dir;
        }

        /// <summary>The repository as the program makes it: store from the setting, events file by a device path.</summary>
        private static EventRepository Open(string dir)
        {
            // The store is found through this environment variable, so it must be set before the
            // repository is constructed.
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", Path.Combine(dir, "outlook.xml"));
            // Example: folder /tmp/breminder-ab becomes \tmp\breminder-ab\events.xml. The tests
            // read AppState.Items right after this, relying on construction to fill it.
            return new EventRepository(@"\" + dir.TrimStart('/').Replace('/', '\\') + @"\events.xml");
        }

        /// <summary>
        /// {0} is the date of Anna's linked name day and {1} the founding date of the unlinked Club
        /// event.
        /// </summary>
        private const string TwoEvents = "<events><event contact='Anna Later' date='{0}' title='Name day' /><unlevent date='{1}' title='Club' detail='founded' /></events>";

        private static string Names(IEnumerable<CalendarItem> items)
        {
            // Name:Kind pairs joined by commas, so a whole ordering is checked in one string
            // comparison.
            return string.Join(",", items.Select(i => i.GetName() + ":" + i.Kind));
        }

        [Fact]
        public void ItemsComeInNextDateOrderWithTheirNextDatesAndAges()
        {
            Open(Store(string.Format(TwoEvents, Day(10, -5), Day(1, -1))));
            List<CalendarItem> items = AppState.Items;
            // The order follows each item's next date: Club +1, Soon +2, Anna +5, name day +10,
            // Cid +20, Then +40. Bob's birthday has passed, so it comes again a year later and
            // sorts last.
            Assert.Equal("Club:Unlinked,Soon:Task,Anna Later:Birthday,Anna Later:SpecialLinked,Cid Wed:Anniversary,Then:Task,Bob Earlier:Birthday", Names(items));
            int[] days = { 1, 2, 5, 10, 20, 40 };
            // Occurrence counts whole years since the original date; tasks have 0.
            int[] ages = { 1, 0, 30, 5, 10, 0 };
            for (int i = 0; i < days.Length; i++)
            {
                Assert.Equal(Today.AddDays(days[i]), items[i].SortDate);
                Assert.Equal(ages[i], items[i].Occurrence);
            }
            Assert.Equal(Today.AddDays(-5).AddYears(1), items[6].SortDate);
            // Born 40 years before this year's passed birthday, so Bob turns 41 at the next one.
            Assert.Equal(41, items[6].Occurrence);
            // The linked item is the very object held in Anna's contact's event list, not a copy.
            Assert.Same(items[3], items[3].Owner.Events.Single());
        }

        [Fact]
        public void AddedAndRemovedEventsSurviveASaveAndAFreshRepository()
        {
            string dir = Store(string.Format(TwoEvents, Day(10, -5), Day(1, -1)));
            EventRepository repository = Open(dir);
            // No save call follows, so reopening below only passes if AddUnlinked and Remove store
            // the events file themselves.
            repository.AddUnlinked(new UnlinkedEvent { Date = Today.AddDays(3), Title = "Party", ShowCounter = true });
            repository.Remove(AppState.Items.Single(i => i.Kind == Kind.SpecialLinked));
            Open(dir);
            // Party at +3 falls between Soon (+2) and Anna (+5), and the name day is gone.
            Assert.Equal("Club:Unlinked,Soon:Task,Party:Unlinked,Anna Later:Birthday,Cid Wed:Anniversary,Then:Task,Bob Earlier:Birthday", Names(AppState.Items));
            Assert.True(AppState.Items[2].Unlinked.ShowCounter);
            // Item 3 is Anna's birthday; the removal also emptied her contact's event list.
            Assert.Empty(AppState.Items[3].Owner.Events);
        }

        [Fact]
        public void AContactsAnniversaryAndSpecialEventOnOneDayComeInOneOrderWhicheverIsComparedFirst()
        {
            // Same month and day as Cid's anniversary, only the year differs, so both items share
            // a sort date.
            Open(Store("<events><event contact='Cid Wed' date='" + Day(20, -3) + "' title='Name day' /></events>"));
            List<CalendarItem> cid = AppState.Items.Where(i => i.GetName() == "Cid Wed").ToList();
            Assert.Equal("Cid Wed:Anniversary,Cid Wed:SpecialLinked", Names(cid));
            // CompareTo must be antisymmetric for equal dates, or the sort could order these two
            // differently from run to run.
            Assert.Equal(-Math.Sign(cid[0].CompareTo(cid[1])), Math.Sign(cid[1].CompareTo(cid[0])));
        }

        [Fact]
        public void ASpecialEventOfAContactRenamedInTheStoreSurvivesASaveAndComesBackWithTheName()
        {
            string dir = Store(string.Format(TwoEvents, Day(10, -5), Day(1, -1)));
            string store = Path.Combine(dir, "outlook.xml");
            // With the last name changed, the event's contact attribute matches no contact, so no
            // linked item appears.
            File.WriteAllText(store, File.ReadAllText(store).Replace("lastname='Later'", "lastname='Married'"));
            EventRepository repository = Open(dir);
            Assert.DoesNotContain(AppState.Items, i => i.Kind == Kind.SpecialLinked);
            // This triggers a save while the name day has no contact; the check below expects the
            // save to keep that event.
            repository.AddUnlinked(new UnlinkedEvent { Date = Today.AddDays(3), Title = "Party" });
            File.WriteAllText(store, File.ReadAllText(store).Replace("lastname='Married'", "lastname='Later'"));
            Open(dir);
            Assert.Equal("Name day", AppState.Items.Single(i => i.Kind == Kind.SpecialLinked).Special.Title);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void AnEmptyOrMissingEventsFileGivesTheContactItems(string events)
        {
            Open(Store(events));
            // Only the five store items, in the same date order as with events.
            Assert.Equal("Soon:Task,Anna Later:Birthday,Cid Wed:Anniversary,Then:Task,Bob Earlier:Birthday", Names(AppState.Items));
        }

        [Fact]
        public void AContactBirthdayChangedInTheStoreGivesItsItemTheNewNextDate()
        {
            Open(Store(null));
            CalendarItem bob = AppState.Items.Single(i => i.GetName() == "Bob Earlier");
            int told = 0;
            // Counts change notifications so the test can check exactly one arrives per update.
            bob.AddChangedHandler(delegate { told++; });
            bob.Owner.sourceContact.Birthday = Today.AddDays(7).AddYears(-20);
            // Update is what publishes the new birthday; the item's date and age are expected to
            // follow without reopening.
            bob.Owner.sourceContact.Update();
            Assert.Equal(1, told);
            Assert.Equal(Today.AddDays(7), bob.SortDate);
            // 20 years since the new birth year, with the date 7 days ahead.
            Assert.Equal(20, bob.Occurrence);
        }

        [Fact]
        public void ManyTasksWithoutADueDateComeFirstWithoutUpsettingTheSort()
        {
            string dir = Store(null);
            // Thirty identical undated tasks stress the comparer with many equal keys.
            string tasks = string.Concat(Enumerable.Range(0, 30).Select(i => "<task subject='Undated' />"));
            File.WriteAllText(Path.Combine(dir, "outlook.xml"), File.ReadAllText(Path.Combine(dir, "outlook.xml")).Replace("</pocketoutlook>", tasks + "</pocketoutlook>"));
            Open(dir);
            // 5 store items + 30 undated tasks.
            Assert.Equal(35, AppState.Items.Count);
            Assert.All(AppState.Items.Take(30), i => Assert.Equal("Undated", i.GetName()));
            Assert.Equal("No date", AppState.Items[0].GetDateText());
        }

        [Fact]
        public void GetStringReturnsTheShippedTableTextWithItsArgumentsFormattedIn()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes the day and month names in the formatted date; the finally
            // block restores the thread's culture for later tests.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                RenderContext context = SharedRenderState.Context;
                Assert.Equal("Special event", context.GetString("Common.SpecialEvent"));
                // The DateCounter entry formats the date and the count into one string.
                Assert.Equal("Sun, 20 Dec 2026 (30)", context.GetString("Item.DateCounter", new DateTime(2026, 12, 20), 30));
                // An unknown key comes back as the key itself, not null and not an exception.
                Assert.Equal("No.Such.Key", context.GetString("No.Such.Key"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheZodiacSignHoldsAtBothEdgesOfItsDates()
        {
            Ui.Do(() =>
            {
                // Any view area left by an earlier test is disposed before a new one is
                // initialized.
                if (ViewArea.Current != null)
                {
                    ViewArea.Current.Dispose();
                }
                ViewArea.Initialize(Ui.Form);
                UniversalSkinContainer skins = new UniversalSkinContainer("Skins", "Default", "breminder",
                    new Dictionary<string, Type> { { "listitem", typeof(ContactItemSkin) } }, string.Empty);
                ZodiacSkin zodiac = ((ContactItemSkin)skins.Skin("listitem")).Zodiac;
                Assert.NotNull(skins.GetTexture(zodiac.Ram));
                // Assert.Same means GetImage hands back the container's own texture object. Each
                // pair checks the last day of one sign against the first day of the next.
                Assert.Same(skins.GetTexture(zodiac.Fish), zodiac.GetImage(new DateTime(1990, 3, 20)));
                Assert.Same(skins.GetTexture(zodiac.Ram), zodiac.GetImage(new DateTime(1990, 3, 21)));
                Assert.Same(skins.GetTexture(zodiac.Ram), zodiac.GetImage(new DateTime(1990, 4, 19)));
                Assert.Same(skins.GetTexture(zodiac.Bull), zodiac.GetImage(new DateTime(1990, 4, 20)));
                Assert.Same(skins.GetTexture(zodiac.Seagoat), zodiac.GetImage(new DateTime(1990, 12, 22)));
                // Dec 22 and Jan 19 in different years check that the sign wraps over the year
                // end.
                Assert.Same(skins.GetTexture(zodiac.Seagoat), zodiac.GetImage(new DateTime(1991, 1, 19)));
                Assert.Same(skins.GetTexture(zodiac.Watercarrier), zodiac.GetImage(new DateTime(1991, 1, 20)));
            });
        }
    }
}
