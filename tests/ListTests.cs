/*
 * Tests for the library's list controls: the list view and its item collection, the tree view and
 * the value wheel. Some tests build controls and check them directly through Ui.Do. Others host a
 * control in a window through ControlTests.Host and then check what is drawn or laid out. Each
 * test starts with ControlTests.Start, and each test that opens a window closes it with
 * ControlTests.Close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Renderer.Controls;
using Xunit;

namespace BReminder.Tests
{
    /// <summary>The library's lists: the list view, its item collection, the tree's lists and the value wheels.</summary>
    public class ListTests
    {
        /// <summary>A row that sorts by its height.</summary>
        class Row : ListViewTextItem, IComparable
        {
            public Row(int height) : base("Row " + height) { Height = height; }

            /// <summary>
            /// The argument is cast to ItemBase, not Row, so a row can also be compared with the
            /// header; that is how the header with height 32 sorts between the rows with heights 20
            /// and 48.
            /// </summary>
            public int CompareTo(object obj) { return Height.CompareTo(((ItemBase)obj).Height); }
        }

        /// <summary>
        /// Counts two colours as equal when each of red, green and blue differs by less than 8, so
        /// small drawing differences don't fail the pixel check.
        /// </summary>
        static bool Near(Color a, Color b)
        {
            return Math.Abs(a.R - b.R) < 8 && Math.Abs(a.G - b.G) < 8 && Math.Abs(a.B - b.B) < 8;
        }

        [Fact]
        public void AShownListTakesANewBackgroundColor()
        {
            ControlTests.Start();
            // The list starts white, so a pixel that reads close to the new blue can only come
            // from the colour change made after the list is shown.
            ListView list = Ui.Do(() => new ListView { Color = Color.White, Bounds = new Rectangle(0, 0, 480, 640) });
            Window window = ControlTests.Host(list);

            // The colour changes only after the list is hosted, which checks that a visible list
            // takes the new colour and not only its first one.
            Ui.Do(() => list.Color = Color.FromArgb(0, 0, 200));
            // Waits so a frame with the new colour can be drawn before the screenshot.
            Ui.Wait(500);
            // The sampled point (240, 600) lies inside the list's 480 by 640 bounds.
            using (Bitmap screen = Ui.Screenshot())
                Assert.True(Near(Color.FromArgb(0, 0, 200), screen.GetPixel(240, 600)), "list colour: " + screen.GetPixel(240, 600));
            ControlTests.Close(window);
        }

        [Fact]
        public void SortedItemsKeepTheirPlacesOffsetsAndHeader()
        {
            ControlTests.Start();
            Ui.Do(() =>
            {
                ListView list = new ListView();
                list.Items.Add(new Row(64));
                list.Items.Add(new ItemHeader { Text = "Header", Height = 32 });
                list.Items.Add(new Row(20));
                list.Items.Add(new Row(48));
                // Sort relies on Row.CompareTo, which compares items by height, so the items are
                // expected in rising height order.
                list.Items.Sort();

                // Heights 64, 32, 20, 48 sort to 20, 32, 48, 64, which puts the header at index 1.
                Assert.Equal(new[] { 20, 32, 48, 64 }, new[] { list.Items[0].Height, list.Items[1].Height, list.Items[2].Height, list.Items[3].Height });
                // Each offset is the sum of the heights above the item: 20 for index 1, 20 + 32 =
                // 52 for index 2, and 52 + 48 = 100 for index 3.
                Assert.Equal(new[] { 20, 52, 100 }, new[] { list.Items.GetOffset(1), list.Items.GetOffset(2), list.Items.GetOffset(3) });
                // After the sort, the nearest header above index 3 is the header that moved to
                // index 1.
                Assert.Equal(1, list.Items.GetHeaderIndexAboveIndex(3));
            });
        }

        [Fact]
        public void AClearedListAttachesNewItemsWhenFilledAgain()
        {
            ControlTests.Start();
            Ui.Do(() =>
            {
                ListView list = new ListView();
                // Once ItemCount is set, rows are supplied on demand by this handler rather than
                // added one by one.
                list.AttachItem += (s, e) => e.Item = new ListViewTextItem("Row " + e.Index);
                list.Items.Add(new ListViewTextItem("Added"));
                // Clearing an added item and then setting ItemCount checks that a list can switch
                // from added items to attached ones.
                list.Items.Clear();
                list.ItemCount = 3;
                ItemBase first = list.Items[0];

                list.Items.Clear();
                list.ItemCount = 3;
                // The second Clear must discard the attached items; otherwise the same object
                // would be handed out again for index 0.
                Assert.NotSame(first, list.Items[0]);
            });
        }

        [Fact]
        public void RemovingTheSelectedRowMovesTheSelectionOffIt()
        {
            ControlTests.Start();
            Ui.Do(() =>
            {
                ListView list = new ListView();
                ListViewTextItem a = new ListViewTextItem("A"), b = new ListViewTextItem("B");
                list.Items.Add(a);
                list.Items.Add(b);
                list.SelectedItem = b;
                list.Items.Remove(b);
                // Removing the selected last row moves the selection to the row before it.
                Assert.Same(a, list.SelectedItem);

                // nothing selectable left: the selection is cleared
                list.Items.Insert(0, new ItemHeader { Text = "Header" });
                // With only the header left, which is not selectable, the test expects no
                // selection.
                list.Items.Remove(a);
                Assert.Null(list.SelectedItem);
            });
        }

        [Fact]
        public void FocusingAnEmptyListDoesNotFail()
        {
            ControlTests.Start();
            Ui.Do(() =>
            {
                ListView list = new ListView { Bounds = new Rectangle(0, 0, 480, 640) };
                // On an empty list there is no item to focus, so this call must leave the
                // selection null and not throw.
                list.FocusItem();
                Assert.Null(list.SelectedItem);
            });
        }

        [Fact]
        public void TreeItemsKeepTheirHeightWhenTheTreeHasNone()
        {
            ControlTests.Start();
            Ui.Do(() =>
            {
                // An item height of 0 on the tree must not overwrite the items' own heights with
                // zero.
                TreeView tree = new TreeView { ItemHeight = 0 };
                tree.AttachItem += (s, e) => e.Item = new TreeViewItem { Text = "Node" };
                tree.ItemCount = 1;
                Assert.True(tree.Items[0].Height > 0, "height " + tree.Items[0].Height);
            });
        }

        [Fact]
        public void ValueWheelEmptiedAndRefilledSelectsItsFirstValue()
        {
            ControlTests.Start();
            ValueSelector selector = Ui.Do(() => new ValueSelector { Bounds = new Rectangle(100, 100, 120, 216) });
            Ui.Do(() =>
            {
                // An empty value set must leave nothing selected, and it is the state the wheel is
                // refilled from.
                selector.SetValues(new int[0], null);
                Assert.Null(selector.SelectedValue);
                // The range is refilled before the wheel is hosted, so the selection and offset
                // checked below come from the refill and the first layout.
                selector.SetIntegerRange(1, 12, null);
            });
            Window window = ControlTests.Host(selector);

            Assert.Equal(1, Ui.Do(() => selector.SelectedValue));
            // The expected offset works out to 100 - 35 = 65.
            Assert.Equal(200 / 2 - 70 / 2, Ui.Do(() => selector.Offset));
            ControlTests.Close(window);
        }
    }
}
