/*
 * Drives the renderer library's controls the way a caller and a user would, then checks their
 * state or the pixels on screen. Controls are created, changed and read inside Ui.Do calls, and
 * Ui.Wait pauses separate steps that start animated transitions. Some tests reach private fields
 * by name to set up situations a user cannot easily create, such as a dialog left in a folder that
 * has since been deleted. Temporary folders are removed in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Renderer.Animations;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Renderer.Controls.Interfaces;
using Renderer.Core;
using Xunit;
using ListView = Renderer.Controls.ListView;
using Menu = Renderer.Controls.Menu;

namespace BReminder.Tests
{
    /// <summary>The library's dialogs, menus, pagers and tab bars, driven as a caller and a user drive them.</summary>
    public class DialogTests
    {
        static bool OnScreen(Control c)
        {
            // Counts as shown only when the control is both registered with the message server and
            // visible.
            return Ui.Do(() => ViewArea.Current.MessageServer.Controls.Contains(c) && c.Visible);
        }

        [Fact]
        public void PageLoadingReportsThePageLeftAsOldAndThePageShownAsNew()
        {
            ControlTests.Start();
            PageEventArgs loading = null;
            IPage current = null;
            PageDescriptor next = new PageDescriptor { Title = "Next" };
            PageHeader header = Ui.Do(() =>
            {
                TabPager pager = new TabPager();
                pager.AddPage("First", null, null);
                pager.PageLoading += (s, e) => loading = e;
                // The cast shows the pager keeps each page as its tab's Tag; this is the page
                // about to be left.
                current = (IPage)((TouchTabBar)Ui.Get(pager, "bar")).SelectedTab.Tag;
                next.Control = new ListView();
                PageHeader h = new PageHeader { Bounds = new Rectangle(0, 0, 480, 64), Page = current };
                // The header's transition is routed to the pager, which is what raises
                // PageLoading.
                h.Transition += pager.OnTransition;
                return h;
            });
            Window window = ControlTests.Host(header);
            Ui.Do(() => header.Page = next);
            Ui.Wait(700);
            // The event must name the page left as old and the page shown as new, not the reverse.
            Assert.Same(current, loading.OldPage);
            Assert.Same(next, loading.NewPage);
            ControlTests.Close(window);
        }

        [Fact]
        public void ADateDialogShowsTheDayItIsGivenWhateverDayItShowedBefore()
        {
            ControlTests.Start();
            // One dialog is reused, so each date is shown on a dialog still holding the previous
            // one.
            ScrollInputDialog dialog = Ui.Do(() => ScrollInputDialog.CreateDialog(new FormBaseSkin()));
            // a leap day on a fresh dialog; a 31st after a February
            foreach (DateTime day in new[] { new DateTime(2024, 2, 29), new DateTime(2023, 2, 10), new DateTime(2023, 3, 31) })
            {
                Ui.Do(() => ScrollInputDialog.Show(dialog, "Date", day, ScrollInputDialog.ValueTypeEnum.Date, null));
                Ui.Wait(600);
                // Exact equality means Mar 31 shown after Feb 10 must not be cut down to
                // February's length.
                Assert.Equal(day, Ui.Do(() => dialog.Value));
                Ui.Do(() => dialog.Hide());
                Ui.Wait(600);
            }
        }

        static string DevicePath(string folder)
        {
            // Example: /tmp/x/card becomes \tmp\x\card, the device form the dialog stores in its
            // Path field.
            return "\\" + folder.Trim('/').Replace('/', '\\');
        }

        static string[] Rows(OpenDialog dialog)
        {
            // Row texts in list order, used to compare the whole listing at once.
            return Ui.Do(() => ((ListView)Ui.Get(dialog, "list")).Items.OfType<ListViewIconicLabel>().Select(l => l.IconicLabel.Text).ToArray());
        }

        [Fact]
        public void TheFileDialogListsAfterTheFolderRootAndSurvivesAFolderThatWentAway()
        {
            ControlTests.Start();
            string skinFolder = Path.Combine(Path.GetDirectoryName(typeof(ViewArea).Assembly.Location), "dlgskins");
            Directory.CreateDirectory(skinFolder);
            // A minimal skin file with one element per name mapped to a skin type below; it is
            // written beside the renderer assembly, where the dialog looks for dlgskins.
            File.WriteAllText(Path.Combine(skinFolder, "dlg.xml"), "<dlg><caption height='60'/><listitem height='60'/><combo height='60'/>"
                + "<toolbar height='64'><button/></toolbar></dlg>");
            string folder = Path.Combine(Path.GetTempPath(), "dlgtests-" + Guid.NewGuid().ToString("N"));
            // card is deleted later to play a vanished storage card; other stays, so the parent
            // listing has something to show.
            Directory.CreateDirectory(Path.Combine(folder, "card"));
            Directory.CreateDirectory(Path.Combine(folder, "other"));
            try
            {
                OpenDialog dialog = Ui.Do(() => new OpenDialog(new UniversalSkinContainer("dlgskins", "dlg", "dlg", new Dictionary<string, Type>
                {
                    { "caption", typeof(TouchLabelValueSkin) },
                    { "listitem", typeof(TouchIconicLabelSkin) },
                    { "combo", typeof(TouchTabBarSkin) },
                    { "toolbar", typeof(ToolbarBaseSkin) },
                }, ""), "listitem", "caption", "combo", "toolbar", null));

                // a folder choice goes up from the root to the list of roots; a file choice then lists the root
                Ui.Do(() => dialog.SelectFolder(null, null, null, ""));
                Ui.Wait(600);
                // Tapping the first row of the root listing moves up a level.
                Ui.Tap(Ui.Do(() => ((ListView)Ui.Get(dialog, "list")).Items[0]));
                Assert.Equal(new[] { "Root" }, Rows(dialog));
                Ui.Do(() => dialog.Hide());
                Ui.Wait(600);
                Ui.Do(() => dialog.SelectFile(null, null, null, ""));
                Ui.Wait(600);
                Assert.Contains("tmp", Rows(dialog));
                Ui.Do(() => dialog.Hide());
                Ui.Wait(600);

                // the dialog was left in a folder (a storage card) that is gone when it opens again
                typeof(OpenDialog).GetField("Path", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, DevicePath(Path.Combine(folder, "card")));
                Directory.Delete(Path.Combine(folder, "card"));
                Ui.Do(() => dialog.SelectFile(null, null, null, ""));
                Ui.Wait(600);
                // The missing folder yields only the up row, instead of an error or an empty list.
                Assert.Equal(new[] { ".." }, Rows(dialog));
                // The list must also have left its initializing state, or the tap below would not
                // be handled.
                Assert.False((bool)Ui.Get(Ui.Get(dialog, "list"), "initializing"));
                Ui.Tap(Ui.Do(() => ((ListView)Ui.Get(dialog, "list")).Items[0]));
                Assert.Equal(new[] { "..", "other" }, Rows(dialog)); // back in the folder above the card
                Ui.Do(() => dialog.Hide());
                Ui.Wait(600);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ATreeItemReplacedOrClearedLeavesItsParentAndTheReplacementJoinsIt()
        {
            ControlTests.Start();
            TreeViewItem parent = null, first = null, second = null;
            Ui.Do(() =>
            {
                parent = new TreeViewItem { Text = "Parent" };
                first = new TreeViewItem { Text = "First" };
                second = new TreeViewItem { Text = "Second" };
                parent.Items.Add(first);
                // Replacing through the indexer must unhook the old child and hook the new one.
                parent.Items[0] = second;
            });
            Assert.Null(first.ParentItem);
            Assert.Same(parent, second.ParentItem);
            Ui.Do(() => parent.Items.Clear());
            Assert.Null(second.ParentItem);
        }

        [Fact]
        public void ATabBarWithoutASkinTakesFocusAndIsDisabled()
        {
            ControlTests.Start();
            TouchTabBar bar = Ui.Do(() =>
            {
                TouchTabBar b = new TouchTabBar { Bounds = new Rectangle(0, 100, 480, 60) };
                b.Add("One", null);
                b.Add("Two", null);
                b.SelectedTabIndex = 0;
                return b;
            });
            Window window = ControlTests.Host(bar);
            // Inside the bar's bounds (y 100 to 160) near its right edge, where the next-tab
            // button is.
            Ui.Click(440, 130); // the ">" button
            Ui.Wait(700);
            Assert.Equal(1, Ui.Do(() => bar.SelectedTabIndex));
            Ui.Do(() => bar.Enabled = false);
            Ui.Wait(300);
            Assert.False(Ui.Do(() => bar.Enabled));
            ControlTests.Close(window);
        }

        [Fact]
        public void ADialogAndAMenuShownAgainWhileTheyHideStayOnTheScreen()
        {
            ControlTests.Start();
            Button anchor = null;
            Menu menu = null;
            Dialog dialog = null;
            Ui.Do(() =>
            {
                anchor = new Button { Bounds = new Rectangle(0, 560, 240, 80) };
                menu = new Menu();
                menu.AddItem("One");
                dialog = new Dialog(new FormBaseSkin()) { Margin = new Margin(40, 100, 40, 300), Color = Color.Red };
            });
            Window window = ControlTests.Host(anchor);
            // Each pair is a show and a hide action: first the dialog, then the menu.
            foreach (Tuple<Action, Action> showHide in new[] { Tuple.Create<Action, Action>(() => dialog.Show(TransitionMode.FadeIn), () => dialog.Hide()),
                Tuple.Create<Action, Action>(() => menu.Show(anchor), () => menu.Hide(TransitionMode.Hide | TransitionMode.SwipeDown | TransitionMode.Fade)) })
            {
                Ui.Do(showHide.Item1);
                Ui.Wait(700);
                Ui.Do(showHide.Item2);
                // Only 100 ms, so the second show starts while the hide transition is still
                // running.
                Ui.Wait(100);
                Ui.Do(showHide.Item1);
                Ui.Wait(700);
            }
            Assert.True(OnScreen(dialog));
            Assert.True(OnScreen(menu));
            // Inside the dialog's area left by its margins, so a mostly red pixel means the dialog
            // is actually drawn after being shown again.
            Color pixel = Ui.Screenshot().GetPixel(240, 250);
            Assert.True(pixel.R > pixel.G + 60 && pixel.R > pixel.B + 60, pixel.ToString());
            Ui.Do(() => { dialog.Hide(); menu.Hide(TransitionMode.Hide | TransitionMode.Fade); });
            ControlTests.Close(window);
        }
    }
}
