/*
 * Drives the library's windows, dialogs, lists, wheels and menus the way a user would. Each test
 * calls Start, which disposes any current ViewArea, initializes a new one on Ui.Form and loads a
 * skin written from SkinXml; the test then builds controls on the UI thread through Ui.Do. Input
 * goes through Ui's simulated mouse and key events, with Tap, SlowDrag and Ui.Wait letting
 * transitions and scrolling run between steps. Results are collected by the handlers the dialogs
 * call. xUnit makes an instance for each test and calls Dispose after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Renderer.Animations;
using Renderer.BaseObjects.Controls.Forms;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Core;
using Renderer.OGL1Engine;
using Xunit;
using Control = Renderer.Controls.Control;
using ListView = Renderer.Controls.ListView;
using Menu = Renderer.Controls.Menu;
using MenuItem = Renderer.Controls.MenuItem;
using DialogResult = Renderer.Controls.Classes.DialogResult;
using Button = Renderer.Controls.Button;

namespace BReminder.Tests
{
    /// <summary>
    /// Windows, dialogs, lists and the controls the program's screens are built from,
    /// driven through a ViewArea on the test form with clicks, drags and keys.
    /// </summary>
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// Each element name is a key of the tag map in Start, which picks the skin type that reads
        /// it. The dialog element nests its header, label, button and toolbar skins, and colours
        /// are written as hex RGB.
        /// </summary>
        const string SkinXml = @"<test>
  <dialog backgroundcolor='#203040' foregroundcolor='#FFFFFF' fogcolor='#102030' height='500'>
    <header height='60' backgroundcolor='#405060'/>
    <label foregroundcolor='#FFFFFF'/>
    <button width='160' height='64' backgroundcolor='#607080'/>
    <toolbar height='64'><button backgroundcolor='#000000'/></toolbar>
  </dialog>
  <caption height='60' backgroundcolor='#405060'/>
  <inputbox height='120' inputbackgroundcolor='#FFFFFF'/>
  <listitem height='60' backgroundcolor='#000000'/>
  <combo height='60'/>
  <toolbar height='64'><button backgroundcolor='#000000'/></toolbar>
  <scroll width='100' height='210' fontsize='48' backgroundcolor='#FFFFFF' foregroundcolor='#000000'/>
  <menu backgroundcolor='#303030'/>
</test>";

        /// <summary>
        /// Shared by the static helpers and the tests. Each Start replaces it with a container for
        /// the current test's ViewArea.
        /// </summary>
        static UniversalSkinContainer skins;

        /// <summary>A fresh ViewArea on the test form and the test skin (written next to the library, where the program keeps its skins).</summary>
        static UniversalSkinContainer Start()
        {
            Ui.Do(() =>
            {
                // A ViewArea left from an earlier test, or from another test class on the same
                // form, is disposed before a new one is initialized.
                if (ViewArea.Current != null)
                    ViewArea.Current.Dispose();
                ViewArea.Initialize(Ui.Form);
                string folder = Path.Combine(Path.GetDirectoryName(typeof(ViewArea).Assembly.Location), "testskins");
                Directory.CreateDirectory(folder);
                // The file is rewritten on every start, so the container reads the XML above.
                // CreateDirectory does nothing when the folder already exists.
                File.WriteAllText(Path.Combine(folder, "test.xml"), SkinXml);
                skins = new UniversalSkinContainer("testskins", "test", "test", new Dictionary<string, Type>
                {
                    { "dialog", typeof(FormBaseSkin) },
                    { "caption", typeof(TouchLabelValueSkin) },
                    { "inputbox", typeof(TouchInputBoxSkin) },
                    { "listitem", typeof(TouchIconicLabelSkin) },
                    { "combo", typeof(TouchTabBarSkin) },
                    { "toolbar", typeof(ToolbarBaseSkin) },
                    { "scroll", typeof(ValueSelectorSkin) },
                    { "menu", typeof(ListViewBaseSkin) },
                }, "");
                // These statics are set so that code looking up the main container or the integer
                // wheel skin finds the test skins and not ones loaded earlier.
                UniversalSkinContainer.MainContainer = skins;
                ScrollInputDialog.ScrollIntegerSkin = (ValueSelectorSkin)skins["scroll"];
            });
            // Lets the UI thread run once with the new ViewArea in place before the test acts on
            // it.
            Ui.Wait(100);
            return skins;
        }

        /// <summary>Each test leaves no window or dialog on the screen behind it.</summary>
        public void Dispose()
        {
            // Assumes the test called Start, since ViewArea.Current is used without a null check.
            Ui.Do(() => ViewArea.Current.Dispose());
        }

        static FormBaseSkin DialogSkin
        {
            get { return (FormBaseSkin)skins["dialog"]; }
        }

        static Rectangle Bounds(Control c)
        {
            return Ui.Do(() => ViewArea.Current.ToScreenBounds(c));
        }

        static void Tap(Control c)
        {
            // Unlike Ui.Tap, this waits only 50 ms and doesn't wait for animations to end, so
            // tests add their own waits where a transition follows.
            Rectangle r = Bounds(c);
            Ui.Click(r.X + r.Width / 2, r.Y + r.Height / 2);
            Ui.Wait(50);
        }

        /// <summary>A slow vertical drag (no fling): press, move, rest, release.</summary>
        static void SlowDrag(int x, int y1, int y2)
        {
            // Makes ten equal moves 20 ms apart; from y 500 to 200, each moves 30 pixels. The wait
            // after the release lets the list or wheel settle before the test reads its position.
            Ui.Press(x, y1);
            for (int i = 1; i <= 10; i++)
            {
                Ui.Wait(20);
                Ui.Move(x, y1 + (y2 - y1) * i / 10);
            }
            Ui.Wait(500);
            Ui.Release(x, y2);
            Ui.Wait(600);
        }

        static T Find<T>(IEnumerable<Control> controls) where T : Control
        {
            // Searches depth first and in order: a control is tested before its children, and a
            // null from GetControls marks a leaf. Returns null when nothing of type T is found.
            foreach (Control c in controls)
            {
                if (c is T)
                    return (T)c;
                IList<Control> sub = c.GetControls();
                if (sub != null)
                {
                    T found = Find<T>(sub);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        [Fact]
        public void SkinContainerReadsTheSkinXmlIntoTheTypesOfItsTagMap()
        {
            Start();
            FormBaseSkin dialog = DialogSkin;
            // Colours are compared through ToArgb because Color.Equals also compares names, and a
            // named colour differs from an ARGB one of the same value.
            Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30).ToArgb(), dialog.FogColor.ToArgb());
            Assert.Equal(500, dialog.Height);
            Assert.Equal(60, dialog.HeaderSkin.Height);
            Assert.Equal(Color.FromArgb(0x40, 0x50, 0x60).ToArgb(), dialog.HeaderSkin.BackgroundColor.ToArgb());
            Assert.Equal(160, dialog.ButtonSkin.Width);
            Assert.Equal(64, dialog.MainMenuToolbarSkin.Height);
            Assert.IsType<ValueSelectorSkin>(skins["scroll"]);
            Assert.Equal(210, ((ValueSelectorSkin)skins["scroll"]).Height);
            // an empty element ends its skin: the skins after the input box are read too
            Assert.IsType<TouchIconicLabelSkin>(skins["listitem"]);
            Assert.IsType<ToolbarBaseSkin>(skins["toolbar"]);
            Assert.Null(skins["unknown"]);
        }

        [Fact]
        public void ConfirmDialogAnswersOkAndCancelToItsHandler()
        {
            Start();
            // Uses a new dialog for each answer, so each pass checks one tap against one fresh
            // handler.
            foreach (DialogResult answer in new[] { DialogResult.OK, DialogResult.Cancel })
            {
                List<DialogResult> results = new List<DialogResult>();
                ConfirmDialog dialog = Ui.Do(() => new ConfirmDialog(DialogSkin, null, "Delete", "Delete the event?"));
                Ui.Do(() => dialog.ShowModal(TransitionMode.ZoomIn, (s, e) => results.Add(e.Result)));
                Ui.Wait(600);
                // Single also checks that the dialog has exactly one button giving that result.
                DialogButton button = dialog.Controls.OfType<DialogButton>().Single(b => b.Result == answer);
                Tap(button);
                Ui.Wait(600);
                // Assert.Single checks that the handler ran exactly once for the tap.
                Assert.Equal(answer, Assert.Single(results));
                Assert.False(dialog.Visible);
            }
        }

        /// <summary>Height of one value on a wheel (its text and 5 pixels); a drag starts beyond 60 pixels.</summary>
        static int WheelStep(ValueSelector wheel)
        {
            // The step is measured in the wheel's own font. The assert guards the tests that drag
            // one step: a shorter step could stay under the drag threshold and count as a tap.
            int step = Ui.Do(() => wheel.Font.MeasureString("00").Height) + 5;
            Assert.True(step > 60, "one wheel step is longer than the drag threshold");
            return step;
        }

        [Fact]
        public void ScrollInputDialogReturnsTheNextDayAfterOneWheelStep()
        {
            Start();
            object value = null;
            ScrollInputDialog dialog = Ui.Do(() => ScrollInputDialog.CreateDialog(DialogSkin));
            Ui.Do(() => ScrollInputDialog.Show(dialog, "Date", new DateTime(2026, 3, 14), ScrollInputDialog.ValueTypeEnum.Date, (s, e) => value = e.Value));
            Ui.Wait(600);
            ValueSelector day = dialog.Controls.OfType<ValueSelector>().First();
            Rectangle r = Bounds(day);
            int step = WheelStep(day);
            // Starts half a step below the wheel's centre and ends half a step above it, which is
            // one step upward. For example, centre 300 and step 70 give a drag from 335 to 265,
            // moving the day on by one.
            SlowDrag(r.X + r.Width / 2, r.Y + r.Height / 2 + step / 2, r.Y + r.Height / 2 - step + step / 2);
            Tap(dialog.Controls.OfType<DialogButton>().Single(b => b.Result == DialogResult.OK));
            Ui.Wait(600);
            Assert.Equal(new DateTime(2026, 3, 15), value);
        }

        [Fact]
        public void DateWheelClampsTheDayToTheMonth()
        {
            Start();
            ScrollInputDialog dialog = Ui.Do(() => ScrollInputDialog.CreateDialog(DialogSkin));
            Ui.Do(() => ScrollInputDialog.Show(dialog, "Date", new DateTime(2026, 1, 31), ScrollInputDialog.ValueTypeEnum.Date, null));
            Ui.Wait(600);
            // The wheels come in day, month, year order; wheels[0]'s count follows the month's
            // length.
            ValueSelector[] wheels = dialog.Controls.OfType<ValueSelector>().ToArray();
            Rectangle month = Bounds(wheels[1]);
            int step = WheelStep(wheels[1]);
            SlowDrag(month.X + month.Width / 2, month.Y + month.Height / 2 + step / 2, month.Y + month.Height / 2 - step + step / 2);
            // Moving a 31st into February clamps the day to the month's last day, 28 in a common
            // year, and shrinks the day wheel to 28 values.
            Assert.Equal(new DateTime(2026, 2, 28), Ui.Do(() => dialog.Value));
            Assert.Equal(28, Ui.Do(() => wheels[0].ValuesCount));
            // two years on, a leap year gives February its 29th day back
            Rectangle year = Bounds(wheels[2]);
            // A drag from centre plus a step to centre minus a step covers two steps, so the year
            // moves on by two. The month wheel's step is reused here. The day stays 28, while the
            // day wheel now offers 29.
            SlowDrag(year.X + year.Width / 2, year.Y + year.Height / 2 + step, year.Y + year.Height / 2 - step);
            Assert.Equal(new DateTime(2028, 2, 28), Ui.Do(() => dialog.Value));
            Assert.Equal(29, Ui.Do(() => wheels[0].ValuesCount));
        }

        [Fact]
        public void EachShowIntOnOneDialogOpensWithItsOwnRange()
        {
            Start();
            ScrollInputDialog dialog = Ui.Do(() => ScrollInputDialog.CreateDialog(DialogSkin));
            Ui.Do(() => ScrollInputDialog.ShowInt(dialog, "Days ahead", 365, 1, 365, null));
            Ui.Wait(600);
            Ui.Do(() => dialog.Hide());
            Ui.Wait(600);
            Ui.Do(() => ScrollInputDialog.ShowInt(dialog, "Days before", 30, 0, 30, null));
            Ui.Wait(600);
            ValueSelector wheel = dialog.Controls.OfType<ValueSelector>().Single();
            // The range 0..30 holds 31 values, so the first show's 1..365 range must not carry
            // over to the reused dialog, and the value opens at 30.
            Assert.Equal(31, Ui.Do(() => wheel.ValuesCount));
            Assert.Equal(30, Ui.Do(() => dialog.Value));
        }

        [Fact]
        public void AThreeDigitValueCutToTwoDigitsKeepsBoth()
        {
            Start();
            OGLFont font = Ui.Do(() => ((ValueSelectorSkin)skins["scroll"]).Font);
            int two = Ui.Do(() => font.MeasureString("36").Width);
            // The clip is one pixel wider than "36", so "365" is cut to two digits. The measured
            // width is exactly that of the two kept digits.
            OGLText text = Ui.Do(() => new OGLText(font) { Text = "365", ClipSize = new Size(two + 1, 100) });
            Assert.Equal(two, Ui.Do(() => text.TextSize.Width));
        }

        static ListView ShowList(Window window, int count)
        {
            // Row 0 is a header and the items follow at indexes 1..count, each 40 pixels high.
            ListView list = new ListView { Color = Color.White, Bounds = new Rectangle(0, 0, 480, 640) };
            list.Items.Add(new ItemHeader());
            for (int i = 0; i < count; i++)
                list.Items.Add(new ListViewTextItem("Item " + i) { Height = 40 });
            window.Controls.Add(list);
            window.Show(TransitionMode.FadeIn);
            return list;
        }

        [Fact]
        public void ListViewScrollsByADragAndReportsTheClickedItem()
        {
            Start();
            ItemBase clicked = null;
            Window window = Ui.Do(() => new Window());
            ListView list = Ui.Do(() => ShowList(window, 50));
            Ui.Do(() => list.ItemClicked += (s, e) => clicked = e.Item);
            Ui.Wait(600);
            // A slow 300-pixel drag upwards scrolls the list by about that much. The range
            // 250..350 allows for the list not following the pointer exactly.
            SlowDrag(240, 500, 200);
            int top = Ui.Do(() => list.TopOffset);
            Assert.InRange(top, 250, 350);
            Ui.Click(240, 300);
            Ui.Wait(100);
            Assert.NotNull(clicked);
            // The click at y 300 lands on list content at TopOffset + 300; for example, with
            // TopOffset 300 it hits the item at content y 600. GetItemAt's index there must match
            // the clicked item's.
            Assert.Equal(Ui.Do(() => list.GetItemAt(top + 300)), Ui.Do(() => list.IndexOfItem(clicked)));
        }

        [Fact]
        public void ListSelectionFollowsTheKeysAndEnterClicksTheSelectedItem()
        {
            Start();
            List<ItemBase> clicked = new List<ItemBase>();
            Window window = Ui.Do(() => new Window());
            ListView list = Ui.Do(() => ShowList(window, 3));
            Ui.Do(() => list.ItemClicked += (s, e) => clicked.Add(e.Item));
            Ui.Wait(600);
            Ui.Do(() => list.Focus());
            // the header is not selectable: Down goes to the first item
            Ui.Key(Keys.Down);
            Assert.Equal(1, Ui.Do(() => list.SelectedItem.ItemIndex));
            // With three items at indexes 1..3, the extra Downs stop at the last item instead of
            // wrapping or going past it.
            Ui.Key(Keys.Down);
            Ui.Key(Keys.Down);
            Ui.Key(Keys.Down);
            Assert.Equal(3, Ui.Do(() => list.SelectedItem.ItemIndex));
            Ui.Key(Keys.Up);
            Assert.Equal(2, Ui.Do(() => list.SelectedItem.ItemIndex));
            // Selecting the header in code is refused too, and the selection stays on item 2.
            Ui.Do(() => list.SelectedItem = list.GetItem(0));
            Assert.Equal(2, Ui.Do(() => list.SelectedItem.ItemIndex));
            // Enter arrives as a key press of '\r' and clicks the selected item once; the arrow
            // keys before it clicked nothing.
            Ui.Type("\r");
            Assert.Equal(new[] { Ui.Do(() => list.GetItem(2)) }, clicked);
        }

        [Fact]
        public void InputTextWindowReturnsTheTypedText()
        {
            Start();
            string text = null;
            DialogResult result = DialogResult.None;
            InputTextWindow window = Ui.Do(() => new InputTextWindow(DialogSkin, "Edit", "OK", "Cancel", (TouchInputBoxSkin)skins["inputbox"]));
            Ui.Do(() => window.ShowEditor(null, TransitionMode.FadeIn, "Name", "old", w => { text = w.Text; result = w.Result; }));
            Ui.Wait(600);
            // The typed text replaces the initial "old" rather than following it. The backspace
            // then removes the last letter, so "Anna" becomes "Anne".
            Ui.Type("Anna");
            Ui.Type("\b");
            Ui.Type("e");
            // The left toolbar button answers OK and passes the window, with its text, to the
            // handler.
            Tap(Ui.Do(() => window.Toolbar.LeftButton));
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Anne", text);
        }

        [Fact]
        public void OpenDialogListsAFolderAndReturnsTheChosenPng()
        {
            Start();
            // The tick count makes the folder name differ between runs. The empty .png and the
            // .txt are its only entries.
            string folder = Path.Combine("/tmp", "brwin" + Environment.TickCount);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "photo.png"), new byte[0]);
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
            string chosen = null;
            OpenDialog dialog = Ui.Do(() => new OpenDialog(skins, "listitem", "caption", "combo", "toolbar", null) { Filter = "Images|*.png" });
            Ui.Do(() => dialog.SelectFile(null, "target", (s, t) => chosen = s.Result == DialogResult.OK ? s.SelectedItem : null, ""));
            Ui.Wait(600);
            ListView list = Find<ListView>(dialog.Controls);
            // Each row is scrolled into view before its tap, since a row off the screen can't be
            // hit. The first tap enters the parent folder by name, the second the test folder.
            foreach (string name in new[] { "tmp", Path.GetFileName(folder) })
            {
                ListViewIconicLabel row = Ui.Do(() => list.Items.Cast<ListViewIconicLabel>().Single(i => i.IconicLabel.Text == name));
                Ui.Do(() => list.EnsureVisible(row));
                Ui.Wait(100);
                Tap(row);
                Ui.Wait(300);
            }
            string[] names = Ui.Do(() => list.Items.Cast<ListViewIconicLabel>().Select(i => i.IconicLabel.Text).ToArray());
            // The filter hides notes.txt, and the row for the parent folder comes first.
            Assert.Equal(new[] { "..", "photo.png" }, names);
            // Tapping row 1 selects photo.png, and the OK button then hands its path to the
            // handler.
            Tap(list.Items[1]);
            Tap(Ui.Do(() => dialog.Toolbar.LeftButton));
            Ui.Wait(600);
            Assert.EndsWith("photo.png", chosen);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SoftKeyOpensItsMenuAndAMenuItemClickReachesItsHandler()
        {
            Start();
            int clicks = 0;
            Window window = Ui.Do(() => new Window { Color = Color.DarkBlue });
            MainMenuToolbar toolbar = Ui.Do(() => new MainMenuToolbar(null));
            Menu menu = Ui.Do(() => new Menu());
            MenuItem item = Ui.Do(() =>
            {
                window.Toolbar = toolbar;
                toolbar.SetSkinInfo(skins, "toolbar");
                toolbar.LeftButton.Text = "Menu";
                menu.SetSkinInfo(skins, "menu");
                menu.AddItem("First");
                MenuItem second = menu.AddItem("Second");
                toolbar.LeftMenu = menu;
                window.Show(TransitionMode.FadeIn);
                return second;
            });
            item.Click += (s, e) => clicks++;
            Ui.Wait(600);
            // The soft key opens its LeftMenu, whose bounds are then compared with the toolbar's
            // on the screen.
            Tap(toolbar.LeftButton);
            Ui.Wait(600);
            Assert.True(Ui.Do(() => menu.Visible));
            Rectangle r = Bounds(item);
            Assert.True(r.Bottom <= Bounds(toolbar).Top, "the menu opens above its soft key");
            Tap(item);
            Ui.Wait(600);
            Assert.Equal(1, clicks);
            Assert.False(Ui.Do(() => menu.Visible));
            // A click on an item must reach its handler once, close the menu and release the soft
            // key.
            Assert.False(Ui.Do(() => toolbar.LeftButton.IsDown));
        }

        [Fact]
        public void HidingADialogReportsItsResultOnlyWhenItIsGone()
        {
            Start();
            List<DialogResult> results = new List<DialogResult>();
            int windowClicks = 0;
            Window window = Ui.Do(() => new Window());
            Ui.Do(() =>
            {
                // The button covers the window's top 100 pixels, so a click at (240, 50) reaches
                // it unless something lies over it.
                Button button = new Button { Bounds = new Rectangle(0, 0, 480, 100) };
                button.Click += (s, e) => windowClicks++;
                window.Controls.Add(button);
                window.Show(TransitionMode.FadeIn);
            });
            Ui.Wait(600);
            MessageDialog dialog = Ui.Do(() => new MessageDialog(DialogSkin, null, "Info", "Saved"));
            Ui.Do(() => dialog.ShowModal(TransitionMode.ZoomIn, (s, e) => results.Add(e.Result)));
            Ui.Wait(600);
            // the modal background keeps the window below from the touch
            Ui.Click(240, 50);
            Ui.Wait(300);
            Assert.Equal(0, windowClicks);
            Ui.Do(() => dialog.Hide());
            // Right after Hide the dialog is still leaving, so no result has been reported yet.
            // After the transition, the handler gets DialogResult.None because nothing was chosen.
            Assert.Empty(results);
            Ui.Wait(600);
            Assert.Equal(DialogResult.None, Assert.Single(results));
            Ui.Click(240, 50);
            Ui.Wait(300);
            // Once the dialog is gone, its modal background no longer takes the touch, so the
            // click reaches the button.
            Assert.Equal(1, windowClicks);
        }
    }
}
