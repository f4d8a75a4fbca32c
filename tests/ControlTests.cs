/*
 * Tests the library's controls on their own, without the reminder program. Start disposes any
 * ViewArea and builds a new one on the shared form. It then installs a skin container created from
 * files it writes on first use. Host puts the controls in a full-screen 480x640 window, shows it
 * and waits for it to settle; Close hides it. Each test builds its controls inside Ui.Do and
 * drives them with presses, clicks, drags and keys at screen coordinates. It then reads the
 * results back through Ui.Do, so Start must come before Host in every test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Renderer.Controls.Base;
using Renderer.Controls.Classes;
using Keys = System.Windows.Forms.Keys;
using Renderer.Controls;
using Renderer.Core;
using Xunit;
using Control = Renderer.Controls.Control;

namespace BReminder.Tests
{
    /// <summary>The library's controls driven by input sent to the form, as the touch screen sends it.</summary>
    public class ControlTests
    {
        /// <summary>
        /// The container is built by the first Start and reused by every later test, so the skin
        /// files are written once per run.
        /// </summary>
        static UniversalSkinContainer skins;

        /// <summary>A fresh ViewArea on the test form and the test skin: default looks, and a number input and a key panel whose buttons have a 48x48 image.</summary>
        internal static void Start()
        {
            Ui.Do(() =>
            {
                if (ViewArea.Current != null)
                    ViewArea.Current.Dispose();
                ViewArea.Initialize(Ui.Form);
                if (skins == null)
                {
                    // The skin files go into a ctlskins folder beside the ViewArea assembly; the
                    // container is then created under that folder name.
                    string folder = Path.Combine(Path.GetDirectoryName(typeof(ViewArea).Assembly.Location), "ctlskins");
                    Directory.CreateDirectory(Path.Combine(folder, "ctl"));
                    // The blank 48x48 image sets the size of every skinned button, which
                    // TouchNumberInputButtonsStepTheValue asserts.
                    using (Bitmap image = new Bitmap(48, 48))
                        image.Save(Path.Combine(Path.Combine(folder, "ctl"), "button.png"), System.Drawing.Imaging.ImageFormat.Png);
                    // The number section gives images to the +1 and -1 buttons; the keys section
                    // gives them to keys 1 and 2.
                    File.WriteAllText(Path.Combine(folder, "ctl.xml"), "<ctl><number><button_add1 image='button.png'/><button_min1 image='button.png'/></number>"
                        + "<keys><button_1 image='button.png'/><button_2 image='button.png'/></keys></ctl>");
                    // The dictionary binds each section name of ctl.xml to the skin type that
                    // reads it.
                    skins = new UniversalSkinContainer("ctlskins", "ctl", "ctl", new Dictionary<string, Type> { { "number", typeof(TouchNumberInputSkin) }, { "keys", typeof(TouchKeyPanelSkin) } }, "");
                }
                UniversalSkinContainer.MainContainer = skins;
            });
        }

        /// <summary>Puts the controls on the screen in a full-screen window and lets it settle.</summary>
        internal static Window Host(params Control[] controls)
        {
            Window window = Ui.Do(() =>
            {
                // The window covers the whole 480x640 screen, so control bounds are also screen
                // coordinates.
                Window w = new Window { Bounds = new Rectangle(0, 0, 480, 640) };
                foreach (Control c in controls)
                    w.Controls.Add(c);
                w.Show();
                return w;
            });
            // 700 ms lets the window's show transition finish before input is sent.
            Ui.Wait(700);
            return window;
        }

        internal static void Close(Window window)
        {
            // Hiding the window and waiting lets it leave the screen before the next test's Start
            // disposes the ViewArea.
            Ui.Do(() => window.Hide());
            Ui.Wait(500);
        }

        [Fact]
        public void LongPressOpensTheContextMenuAndTheChosenItemReachesItsHandler()
        {
            Start();
            ContextMenu menu = null;
            Button button = null;
            bool called = false;
            Ui.Do(() =>
            {
                MenuItem call = new MenuItem { Text = "Call" };
                call.Click += (s, e) => called = true;
                menu = new ContextMenu();
                menu.Items.Add(call);
                button = new Button { Bounds = new Rectangle(40, 40, 200, 60), ContextMenu = menu };
            });
            Window window = Host(button);

            // Holding the press for 1200 ms makes it a long press rather than a tap.
            Ui.Press(100, 70);
            Ui.Wait(1200);
            Ui.Release(100, 70);
            Ui.Wait(700);
            Assert.True(Ui.Do(() => menu.Visible));
            Rectangle bounds = Ui.Do(() => menu.Bounds);
            // The button spans x 40 to 240, leaving 240 pixels on its right and 40 on its left, so
            // the menu opens at the button's right edge, level with its top.
            Assert.Equal(new Point(240, 40), bounds.Location); // beside the button, on the roomier side

            // 40 right and 20 down from the menu's corner is inside its only item.
            Ui.Click(bounds.X + 40, bounds.Y + 20);
            Ui.Wait(700);
            Assert.True(called);
            Assert.Equal(Renderer.Controls.Classes.DialogResult.OK, Ui.Do(() => menu.Result));
            Assert.False(Ui.Do(() => menu.Visible));
            Close(window);
        }

        /// <summary>A context menu of one entry that records its menu's name when chosen.</summary>
        static ContextMenu OneEntryMenu(string name, List<string> chosen)
        {
            ContextMenu menu = new ContextMenu();
            MenuItem item = new MenuItem { Text = name };
            item.Click += (s, e) => chosen.Add(name);
            menu.Items.Add(item);
            return menu;
        }

        [Fact]
        public void LongPressMenusOfAFullWidthRowAndOfAButtonAtTheRightEdgeOpenOnTheScreenAtFullWidth()
        {
            Start();
            List<string> chosen = new List<string>();
            ContextMenu rowMenu = null, buttonMenu = null;
            ListView list = null;
            Button button = null;
            Ui.Do(() =>
            {
                rowMenu = OneEntryMenu("row", chosen);
                buttonMenu = OneEntryMenu("button", chosen);
                // Seven 64-pixel rows fill 448 of the list's 480 pixels. The press at y 352 falls
                // in row 5 (320 to 384).
                list = new ListView { Color = Color.White, Bounds = new Rectangle(0, 0, 480, 480) };
                for (int i = 0; i < 7; i++)
                    list.Items.Add(new ListViewTextItem("Row " + i) { Height = 64, ContextMenu = rowMenu });
                // This button reaches the screen's right edge (120 + 360 = 480), leaving no room
                // on that side.
                button = new Button { Bounds = new Rectangle(120, 500, 360, 60), ContextMenu = buttonMenu };
            });
            Window window = Host(list, button);

            foreach (Tuple<ContextMenu, Point> press in new[] { Tuple.Create(rowMenu, new Point(240, 352)), Tuple.Create(buttonMenu, new Point(400, 530)) })
            {
                Ui.Press(press.Item2.X, press.Item2.Y);
                Ui.Wait(1200);
                Ui.Release(press.Item2.X, press.Item2.Y);
                Ui.Wait(700);
                Rectangle bounds = Ui.Do(() => press.Item1.Bounds);
                // Both menus are 240 wide and lie wholly on the 480x640 screen.
                Assert.Equal(240, bounds.Width);
                Assert.True(new Rectangle(0, 0, 480, 640).Contains(bounds), bounds.ToString());
                // 40 pixels in from the menu's right edge, inside its one entry.
                Ui.Click(bounds.Right - 40, bounds.Y + 20);
                Ui.Wait(700);
                Assert.Equal(Renderer.Controls.Classes.DialogResult.OK, Ui.Do(() => press.Item1.Result));
            }
            // Each menu's entry ran its own handler, in press order.
            Assert.Equal(new[] { "row", "button" }, chosen);
            Close(window);
        }

        [Fact]
        public void ASoftKeyMenuItemOpensItsSubMenuWhoseItemClickComesBackAndClosesBothMenus()
        {
            Start();
            int clicks = 0;
            MainMenuToolbar toolbar = null;
            Menu menu = null;
            MenuItem more = null, sub = null;
            Window window = Ui.Do(() =>
            {
                // The toolbar's left button opens the menu assigned to LeftMenu.
                toolbar = new MainMenuToolbar(null);
                toolbar.LeftButton.Text = "Menu";
                menu = new Menu();
                more = menu.AddItem("More");
                // An item given items of its own opens a second menu when tapped.
                sub = more.AddItem("Sub");
                sub.Click += (s, e) => clicks++;
                toolbar.LeftMenu = menu;
                Window w = new Window { Toolbar = toolbar };
                w.Show();
                return w;
            });
            Ui.Wait(700);
            Ui.Tap(toolbar.LeftButton);
            Ui.Tap(more);
            Menu subMenu = Ui.Top<Menu>();
            Assert.NotSame(menu, subMenu);
            // 240x64 is one 64-pixel item at the menu width, and that item fills the whole sub
            // menu.
            Assert.Equal(new Size(240, 64), Ui.Do(() => subMenu.Bounds.Size));
            Assert.Equal(Ui.Do(() => subMenu.Bounds), Ui.Do(() => sub.ToScreenBounds()));

            Ui.Tap(sub);
            Assert.Equal(1, clicks);
            // One click on the sub item closes the sub menu and the menu that opened it.
            Assert.False(Ui.Do(() => menu.Visible || subMenu.Visible));
            Close(window);
        }

        /// <summary>Whether the band of rows on the screen shows any dark (text) pixel.</summary>
        static bool DrawsText(Bitmap screen, int top, int height)
        {
            // Scans the left 200 columns of the band and stops at the first pixel darker than 0.5
            // brightness. On the white list background such a pixel is text.
            for (int y = top; y < top + height; y++)
                for (int x = 0; x < 200; x++)
                    if (screen.GetPixel(x, y).GetBrightness() < 0.5f)
                        return true;
            return false;
        }

        [Fact]
        public void ItemsAddedAndInsertedIntoAShownListAreDrawn()
        {
            Start();
            ListView list = Ui.Do(() => new ListView { Color = Color.White, Bounds = new Rectangle(0, 0, 480, 640) });
            // One row exists before the list is shown; the other two arrive after.
            Ui.Do(() => list.Items.Add(new ListViewTextItem("Row") { Height = 64 }));
            Window window = Host(list);

            Ui.Do(() =>
            {
                list.Items.Add(new ListViewTextItem("Added") { Height = 64 });
                list.Items.Insert(0, new ListViewTextItem("Inserted") { Height = 64 });
            });
            Ui.Wait(1000);
            using (Bitmap screen = Ui.Screenshot())
                Assert.Equal(new[] { true, true, true }, new[] { DrawsText(screen, 0, 64), DrawsText(screen, 64, 64), DrawsText(screen, 128, 64) });
            Close(window);
        }

        [Fact]
        public void InsertsAndARemoveAboveAHeaderKeepItInPlaceAtTheTopAfterAFling()
        {
            Start();
            ListView list = null;
            ItemHeader second = null;
            Ui.Do(() =>
            {
                list = new ListView { Color = Color.White, Bounds = new Rectangle(0, 0, 480, 640) };
                list.Items.Add(new ItemHeader { Text = "First" });
                for (int i = 0; i < 3; i++)
                    list.Items.Add(new ListViewTextItem("Row " + i) { Height = 64 });
                list.Items.Add(second = new ItemHeader { Text = "Second" });
                for (int i = 0; i < 30; i++)
                    list.Items.Add(new ListViewTextItem("Row " + i) { Height = 64 });
            });
            Window window = Host(list);

            Ui.Do(() =>
            {
                // After two inserts and one remove at index 1, the order is: header First (0), New
                // (1), Row 0 to Row 2 (2 to 4), header Second (5).
                list.Items.Insert(1, new ListViewTextItem("New") { Height = 64 });
                list.Items.Insert(1, new ListViewTextItem("New") { Height = 64 });
                list.Items.RemoveAt(1);
            });
            // the header the list keeps on top once scrolled past it (a wrong one ends the program on the next frame)
            Assert.Equal(5, Ui.Do(() => list.Items.GetHeaderIndexAboveIndex(list.Items.IndexOf(second))));
            Ui.Wait(600);
            // A 400-pixel upward drag in 4 steps flings the list past the second header.
            Ui.Drag(240, 600, 240, 200, 4);
            Ui.Wait(1500);
            // 5 * 64 = 320 pixels is past the first header and the rows before Second.
            Assert.True(Ui.Do(() => list.TopOffset) > 5 * 64);
            // Once scrolled past, the Second header is pinned at the top, 480 by 32.
            Assert.Equal(new Rectangle(0, 0, 480, 32), Ui.Do(() => ViewArea.Current.ToScreenBounds(second)));
            Close(window);
        }

        [Fact]
        public void AHeaderInsertedIntoAShownListIsLaidOutInItsPlaceWithoutATouch()
        {
            Start();
            ListView list = Ui.Do(() => new ListView { Color = Color.White, Bounds = new Rectangle(0, 0, 480, 640) });
            ListViewTextItem row = Ui.Do(() => new ListViewTextItem("Row") { Height = 64 });
            Ui.Do(() => list.Items.Add(row));
            Window window = Host(list);

            ItemHeader header = Ui.Do(() => new ItemHeader { Text = "Header" });
            // The header is inserted while the list is shown and no touch follows.
            Ui.Do(() => list.Items.Insert(0, header));
            Ui.Wait(500);
            Assert.Equal(new Rectangle(0, 0, 480, 32), Ui.Do(() => ViewArea.Current.ToScreenBounds(header)));
            // The 32-pixel header pushes the row down to y 32.
            Assert.Equal(32, Ui.Do(() => ViewArea.Current.ToScreenBounds(row).Y));
            Close(window);
        }

        [Fact]
        public void ARowInsertedIntoAShownListOpensAndClosesWithTheRowsBelowFollowingItsHeight()
        {
            Start();
            ListView list = Ui.Do(() => new ListView { Color = Color.White, Bounds = new Rectangle(0, 0, 480, 640) });
            ListViewTextItem below = Ui.Do(() => new ListViewTextItem("Below") { Height = 56 });
            Ui.Do(() => list.Items.Add(below));
            Window window = Host(list);

            ListViewTextItem row = Ui.Do(() => new ListViewTextItem("Inserted") { Height = 56 });
            // The row is inserted above Below while the list is shown.
            Ui.Do(() => list.Items.Insert(0, row));
            Ui.Wait(800);
            // Growing the inserted row to 140 moves Below to y 140. Shrinking it back to 56
            // returns Below to y 56.
            Ui.Do(() => row.Height = 140);
            Ui.Wait(500);
            Assert.Equal(140, Ui.Do(() => ViewArea.Current.ToScreenBounds(below).Y));
            Ui.Do(() => row.Height = 56);
            Ui.Wait(500);
            Assert.Equal(56, Ui.Do(() => ViewArea.Current.ToScreenBounds(below).Y));
            Close(window);
        }

        [Fact]
        public void DropDownButtonReportsTheClickedItem()
        {
            Start();
            DropDownButton dropDown = null;
            ItemEventArgs clicked = null;
            Ui.Do(() =>
            {
                dropDown = new DropDownButton { Bounds = new Rectangle(40, 100, 300, 60) };
                dropDown.AddItems("One", "Two");
                dropDown.ItemClicked += (s, e) => clicked = e;
            });
            Window window = Host(dropDown);

            // The first click opens the list under the button.
            Ui.Click(100, 130);
            Ui.Wait(700);
            // The button ends at y 160 and items are 64 high: y 256 is the middle of the second
            // item.
            Ui.Click(100, 160 + 64 + 32); // the list opens below the button: the second item
            Ui.Wait(700);

            Assert.NotNull(clicked);
            Assert.Equal("Two", ((MenuItem)clicked.Item).Text);
            // The chosen item's text becomes the button's text, and the list closes.
            Assert.Equal("Two", Ui.Do(() => dropDown.Text));
            Assert.False(Ui.Do(() => dropDown.IsDown));
            Close(window);
        }

        [Fact]
        public void TreeViewOpensAChildLevelAndGoesBack()
        {
            Start();
            TreeView tree = null;
            TreeViewItem parent = null;
            Ui.Do(() =>
            {
                tree = new TreeView { Bounds = new Rectangle(0, 0, 480, 480) };
                parent = new TreeViewItem { Text = "Parent" };
                tree.Items.Add(parent);
                // Opening a node asks Populate for the child count (2 here), then AttachItem for
                // each child by index.
                tree.Populate += (s, e) => e.NodeCount = 2;
                tree.AttachItem += (s, e) => e.Item = new TreeViewItem { Text = "Child" + e.Index };
            });
            Window window = Host(tree);

            // Clicks the Parent row, the first in the tree, which opens its child level.
            Ui.Click(100, 20);
            Ui.Wait(800);
            Assert.Same(parent, Ui.Do(() => tree.Page));
            TreeViewItem child = Ui.Do(() => (TreeViewItem)parent.ItemListView.Items[1]);
            // The second entry of the parent's list is Child1 and points back to its parent.
            Assert.Equal("Child1", child.Text);
            Assert.Same(parent, child.ParentItem);

            // The Left key goes back to the root level; a right swipe does the same.
            Ui.Key(Keys.Left);
            Ui.Wait(800);
            Assert.True(Ui.Do(() => tree.IsRootSelected));

            Ui.Click(100, 20);
            Ui.Wait(800);
            Assert.Same(parent, Ui.Do(() => tree.Page));
            Ui.Drag(100, 200, 400, 200, 6); // a swipe to the right goes back too
            Ui.Wait(800);
            Assert.True(Ui.Do(() => tree.IsRootSelected));
            Close(window);
        }

        [Fact]
        public void ProgressBarFollowsADragAndShowsItsText()
        {
            Start();
            ProgressBar bar = null;
            string shown = null;
            Ui.Do(() =>
            {
                // ReadOnly false lets a drag set the value, and DisplayValue makes the bar ask
                // GetDisplayText for its text.
                bar = new ProgressBar { Bounds = new Rectangle(40, 300, 400, 40), Minimum = 0, Maximum = 100, ReadOnly = false, DisplayValue = true };
                bar.GetDisplayText += (s, e) => shown = e.Text;
            });
            Window window = Host(bar);

            // The drag ends at x 340, three quarters of the way across the 400-wide bar that
            // starts at 40: (340 - 40) / 400 * 100 = 75.
            Ui.Drag(60, 320, 340, 320, 10);
            Ui.Wait(300);
            Assert.Equal(75, Ui.Do(() => bar.Value));
            Assert.Equal("75", shown);
            Close(window);
        }

        [Fact]
        public void TouchSliderTakesItsValueFromATouch()
        {
            Start();
            TouchSlider slider = null;
            Ui.Do(() =>
            {
                // The slider is given a default skin before its range is set to 0 to 100.
                slider = new TouchSlider { Skin = new TouchSliderSkin() };
                slider.Bounds = new Rectangle(0, 200, 480, 80);
                slider.MinValue = 0;
                slider.MaxValue = 100;
            });
            Window window = Host(slider);

            Ui.Click(100, 232); // on the slide line, left and then right
            Ui.Wait(300);
            double left = Ui.Do(() => slider.Value);
            Ui.Click(400, 232);
            Ui.Wait(300);
            double right = Ui.Do(() => slider.Value);
            // x 100 and 400 are about 21% and 83% of the 480 width. The ranges leave room for the
            // skin's margins at both ends.
            Assert.InRange(left, 5, 30);
            Assert.InRange(right, 70, 95);
            Close(window);
        }

        [Fact]
        public void SliderPagesOnASwipe()
        {
            Start();
            Slider slider = null;
            Ui.Do(() =>
            {
                slider = new Slider { Bounds = new Rectangle(0, 0, 480, 400) };
                // Three chunks; the slider starts on chunk 0.
                slider.Chunks.Add(new Panel());
                slider.Chunks.Add(new Panel());
                slider.Chunks.Add(new Panel());
            });
            Window window = Host(slider);

            // A 300-pixel swipe from right to left moves one chunk forward.
            Ui.Drag(400, 200, 100, 200, 6);
            Ui.Wait(800);
            Assert.Equal(1, Ui.Do(() => slider.SelectedChunk));
            Close(window);
        }

        [Fact]
        public void KeyboardPanelKeysTypeIntoTheFocusedTextBox()
        {
            Start();
            TextBox box = null;
            KeyboardPanel keyboard = null;
            Ui.Do(() =>
            {
                box = new TextBox { Bounds = new Rectangle(40, 100, 400, 48) };
                // The keyboard's top edge is at y 416; it goes on the screen on its own, not in
                // the window.
                keyboard = new KeyboardPanel { Location = new Point(0, 416), Visible = true };
            });
            Window window = Host(box);
            // the keyboard is a layer of its own on the screen, as the ViewArea's other panels
            Ui.Do(() => typeof(ViewArea).GetMethod("Attach", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ViewArea.Current, new object[] { keyboard }));
            // A click in the box (x 40 to 440, y 100 to 148) focuses it, so the keys type into it.
            Ui.Click(100, 124);
            Ui.Wait(300);

            // Keys are 48 pixels wide, so q is centred at x 24 and w at 72. Row centres are 48
            // pixels apart, starting at 416 + 32.
            Ui.Click(24, 416 + 32);      // q
            Ui.Click(72, 416 + 32);      // w
            Ui.Click(24, 416 + 128);     // shift
            Ui.Wait(100);                // the keys show their shifted letters
            Ui.Click(24 + 24, 416 + 80); // A (second row starts half a key in)
            Ui.Wait(300);
            Assert.Equal("qwA", Ui.Do(() => box.Text));
            // The keyboard is detached before the window closes.
            Ui.Do(() => typeof(ViewArea).GetMethod("Detach", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ViewArea.Current, new object[] { keyboard }));
            Close(window);
        }

        [Fact]
        public void TextBoxShowsItsToolTipAndPasteInsertsTheClipboardText()
        {
            Start();
            TextBox box = null;
            Ui.Do(() =>
            {
                box = new TextBox { Bounds = new Rectangle(40, 300, 200, 48) };
                // The clipboard holds "pasted" before the box is shown.
                System.Windows.Forms.Clipboard.SetDataObject("pasted");
            });
            Window window = Host(box);

            Ui.Click(100, 324);
            // After 1300 ms the tool tip is showing.
            Ui.Wait(1300);
            Assert.True(Ui.Do(() => box.ToolTip.Visible));
            Rectangle tip = Ui.Do(() => box.ToolTip.Bounds);
            // 90 high, starting 3 pixels above the box's top at 300: y = 207, 236 wide, left edge
            // matching the box.
            Assert.Equal(new Rectangle(40, 300 - 90 - 3, 236, 90), tip); // above the box

            // With a 16-pixel margin and 60-pixel buttons 12 apart, paste is the third button,
            // centred at tip.X + 190 and tip.Y + 38.
            Ui.Click(tip.X + 16 + 2 * (60 + 12) + 30, tip.Y + 8 + 30); // cut, copy, paste
            Ui.Wait(300);
            Assert.Equal("pasted", Ui.Do(() => box.Text));
            Close(window);
        }

        [Fact]
        public void TouchNumberInputButtonsStepTheValue()
        {
            Start();
            TouchNumberInput input = null;
            Ui.Do(() =>
            {
                input = new TouchNumberInput { Bounds = new Rectangle(0, 200, 480, 100) };
                input.SetSkinInfo(skins, "number");
                // Add1 and Min1 turn on the +1 and -1 buttons, which the skin gives their 48x48
                // image.
                input.Add1 = true;
                input.Min1 = true;
                input.AsDouble = 5;
            });
            Window window = Host(input);
            // The first image button is +1 and the second is -1.
            ImageButton[] buttons = Ui.Do(() => input.GetControls().OfType<ImageButton>().ToArray());
            Rectangle plus = Ui.Do(() => ViewArea.Current.ToScreenBounds(buttons[0]));
            Rectangle minus = Ui.Do(() => ViewArea.Current.ToScreenBounds(buttons[1]));
            Assert.Equal(new Size(48, 48), plus.Size);

            Ui.Click(plus.X + 24, plus.Y + 24);
            // The 400 ms waits keep each click a separate tap.
            Ui.Wait(400);
            Ui.Click(plus.X + 24, plus.Y + 24);
            Ui.Wait(400);
            // 5 + 1 + 1 = 7, then one -1 gives 6.
            Assert.Equal(7, Ui.Do(() => input.AsDouble));
            Ui.Click(minus.X + 24, minus.Y + 24);
            Ui.Wait(400);
            Assert.Equal(6, Ui.Do(() => input.AsDouble));
            Close(window);
        }

        [Fact]
        public void TouchKeyPanelReportsTheKeyOfItsClickedButton()
        {
            Start();
            TouchKeyPanel panel = null;
            string pressed = null;
            Ui.Do(() =>
            {
                // The key panel reports the key string given to AddButton, not the label.
                panel = new TouchKeyPanel { Bounds = new Rectangle(0, 200, 480, 200) };
                panel.AddButton("1", "One");
                panel.AddButton("2", "Two");
                panel.SetSkinInfo(skins, "keys");
                panel.ButtonClick += (s, key) => pressed = key;
            });
            Window window = Host(panel);

            // three 48-pixel columns with equal gaps, one row in the middle
            Ui.Click(84 + 48 + 84 + 24, 200 + 76 + 24);
            // 4 gaps of 84 and 3 columns of 48 fill the 480 width, so the second column is centred
            // at x 240. The panel's 200 height is 76 + 48 + 76, so the row is centred at y 300.
            Ui.Wait(400);
            Assert.Equal("2", pressed);
            Close(window);
        }

        [Fact]
        public void PageHeaderGoesBackToTheParentPageOnATapOnItsLeftQuarter()
        {
            Start();
            PageHeader header = null;
            PageDescriptor root = new PageDescriptor { Title = "Root" };
            PageDescriptor child = new PageDescriptor { Title = "Child", ParentPage = root };
            // The child page has a parent, so the header offers a way back to it.
            Ui.Do(() => header = new PageHeader { Bounds = new Rectangle(0, 0, 480, 64), Page = child });
            Window window = Host(header);

            // x 200 is outside the left quarter (0 to 120), so the page stays.
            Ui.Click(200, 32); // the title: nothing
            Ui.Wait(400);
            Assert.Same(child, Ui.Do(() => header.Page));
            Ui.Click(60, 32);  // the parent's title with the back arrow
            Ui.Wait(700);
            Assert.Same(root, Ui.Do(() => header.Page));
            Close(window);
        }

        [Fact]
        public void TwoQuickTapsReachAControlAsADoubleClickAndOneTapAsAClick()
        {
            Start();
            ProgressBar bar = null; // a control that takes both (a button takes no double click)
            int clicks = 0, doubleClicks = 0;
            Ui.Do(() =>
            {
                bar = new ProgressBar { Bounds = new Rectangle(40, 40, 200, 60) };
                bar.Click += (s, e) => clicks++;
                bar.DblClick += (s, e) => doubleClicks++;
            });
            Window window = Host(bar);

            // Two clicks in a row reach the bar as one double click and no click.
            Ui.Click(100, 70);
            Ui.Click(100, 70);
            Ui.Wait(400);
            Assert.Equal(new[] { 0, 1 }, new[] { clicks, doubleClicks });
            Ui.Click(100, 70);
            Ui.Wait(400); // the click waits out the double-click period
            // A lone click comes through only after the double-click period has passed.
            Assert.Equal(new[] { 1, 1 }, new[] { clicks, doubleClicks });
            Close(window);
        }
    }
}
