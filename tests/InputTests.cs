/*
 * Input tests built on the ControlTests helpers: each test starts the UI, hosts controls in
 * windows, and sends keys, taps or drags through Ui. They then check which handlers ran, where a
 * ScrollPanel came to rest, or what height its content was given. Private members are read through
 * Ui.Get by field name, and values read on the UI side come back through Ui.Do.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Keys = System.Windows.Forms.Keys;
using Renderer.Animations;
using Renderer.Controls;
using Renderer.Core;
using Xunit;

namespace BReminder.Tests
{
    /// <summary>Keys, presses and drags reaching the library's controls, and what they lay out after them.</summary>
    public class InputTests
    {
        [Fact]
        public void KeysGoOnlyToTheWindowFocusedLast()
        {
            ControlTests.Start();
            Window first = ControlTests.Host();
            Window second = ControlTests.Host();
            List<string> keys = new List<string>();
            Ui.Do(() =>
            {
                // Making the first window the second one's parent sets up the case where focus
                // returns to the parent once the child closes.
                second.Parent = first;
                first.KeyDown += (s, e) => keys.Add("first");
                second.KeyDown += (s, e) => keys.Add("second");
            });
            Ui.Key(Keys.Down);
            // Only the window shown last receives the key, even though both windows have a
            // handler.
            Assert.Equal(new[] { "second" }, keys);

            // hiding the second window gives the focus back to its parent
            ControlTests.Close(second);
            keys.Clear();
            Ui.Key(Keys.Down);
            Assert.Equal(new[] { "first" }, keys);
            ControlTests.Close(first);
        }

        [Fact]
        public void ATapOnAButtonRaisesItsMouseDownAndMouseUp()
        {
            ControlTests.Start();
            Button button = null;
            List<string> events = new List<string>();
            Ui.Do(() =>
            {
                button = new Button { Text = "OK", Bounds = new Rectangle(100, 300, 200, 80) };
                button.MouseDown += (s, e) => events.Add("down");
                button.MouseUp += (s, e) => events.Add("up");
                button.Click += (s, e) => events.Add("click");
            });
            // The text box covers x 100 to 299, y 100 to 159, and the header covers the top 60
            // rows. Neither overlaps the button.
            Renderer.Controls.Base.TextBox text = Ui.Do(() => new Renderer.Controls.Base.TextBox { Bounds = new Rectangle(100, 100, 200, 60) });
            PageHeader header = Ui.Do(() => new PageHeader { Bounds = new Rectangle(0, 0, 480, 60) });
            Ui.Do(() => text.MouseDown += (s, e) => events.Add("text down"));
            Ui.Do(() => header.MouseDown += (s, e) => events.Add("header down"));
            Window window = ControlTests.Host(button, text, header);
            Ui.Click(200, 340);
            Ui.Wait(400);
            // A single tap must raise MouseDown, then MouseUp, then Click, in that order.
            Assert.Equal(new[] { "down", "up", "click" }, events);
            // One tap lands in the text box and one in the header. Each has only a MouseDown
            // handler, so each adds one entry.
            Ui.Click(200, 130);
            Ui.Click(20, 30);
            Ui.Wait(400);
            Assert.Equal(new[] { "down", "up", "click", "text down", "header down" }, events);
            ControlTests.Close(window);
        }

        [Fact]
        public void AFlickReleasedWithItsLastMoveRunsOnToTheEndAndStops()
        {
            ControlTests.Start();
            ScrollPanel scroll = null;
            Ui.Do(() =>
            {
                scroll = new ScrollPanel { Bounds = new Rectangle(0, 0, 480, 640) };
                for (int i = 0; i < 20; i++)
                    scroll.Controls.Add(new Panel { Bounds = new Rectangle(0, i * 100, 480, 100), Color = i % 2 == 0 ? Color.Blue : Color.Red });
            });
            Window window = ControlTests.Host(scroll);
            Ui.Press(240, 500);
            // There are five moves, from y = 470 to y = 350, 15 ms apart, before the final move to
            // 320.
            for (int y = 470; y > 320; y -= 30)
            {
                Ui.Wait(15);
                Ui.Move(240, y);
            }
            Ui.Wait(15);
            // the last move and the release come in the same millisecond: the fling runs on to the end and stops there
            Ui.Do(() =>
            {
                // This spins until TickCount changes, so the following Move and Release fall at
                // the start of one fresh tick.
                for (int tick = Environment.TickCount; tick == Environment.TickCount; ) { }
                Ui.Move(240, 320);
                Ui.Release(240, 320);
            });
            Ui.Wait(1500);
            Ui.Settle();
            // The fling must stop exactly at the largest offset, 2000 - 640 = 1360.
            Assert.Equal(2000 - 640, Ui.Do(() => scroll.TopOffset));
            // Once scrolling has stopped, the scrollbar is no longer shown.
            Assert.False(Ui.Do(() => scroll.ShowScrollbar));
            ControlTests.Close(window);
        }

        [Fact]
        public void ScrollPanelLaysOutTheHeightOfTheChildrenItHasNow()
        {
            ControlTests.Start();
            ScrollPanel scroll = null;
            Panel[] rows = new Panel[20];
            Ui.Do(() =>
            {
                scroll = new ScrollPanel { Bounds = new Rectangle(0, 0, 480, 640) };
                for (int i = 0; i < 20; i++)
                    scroll.Controls.Add(rows[i] = new Panel { Bounds = new Rectangle(0, i * 100, 480, 100), Color = Color.Blue });
            });
            Window window = ControlTests.Host(scroll);
            // Ui.Get reads the ScrollPanel's "container" member, whose Height is the laid-out
            // content height.
            Panel container = (Panel)Ui.Get(scroll, "container");

            // the last row moves up and shrinks: the content ends with the row before it
            Ui.Do(() => rows[19].Bounds = new Rectangle(0, 0, 480, 50));
            Ui.Wait(300);
            // Rows 0 to 18 end at 19 × 100 = 1900. The moved row (0 to 49) lies inside that.
            Assert.Equal(1900, Ui.Do(() => container.Height));

            // that row is removed, a row is added at the top, and the removed row grows
            Ui.Do(() =>
            {
                // With row 18 gone, the bottom-most remaining row is row 17, which ends at 1800.
                // The new top panel and the moved last row both lie above that.
                scroll.Controls.Remove(rows[18]);
                scroll.Controls.Add(new Panel { Bounds = new Rectangle(0, 0, 480, 100) });
                // Growing the removed row to 3000 must not count, since it is no longer a child.
                rows[18].Height = 3000;
            });
            Ui.Wait(300);
            Assert.Equal(1800, Ui.Do(() => container.Height));
            ControlTests.Close(window);
        }

        [Fact]
        public void AnAnimationInvokedAgainRunsToItsEndBeforeInvokeReturns()
        {
            ControlTests.Start();
            bool running = true;
            int[] values = Ui.Do(() =>
            {
                List<int> seen = new List<int>();
                Animation animation = new Animation(100, 0, 100, 0);
                // The first run has no Progress handler. The second Invoke, with the handler
                // attached, must record its own steps.
                animation.Invoke();
                animation.Progress += (s, e) => seen.Add(e.Value);
                animation.Invoke();
                // IsRunning is read right after Invoke returns, inside the same Ui.Do call.
                running = animation.IsRunning;
                return seen.ToArray();
            });
            Assert.False(running);
            Assert.True(values.Length > 1, "steps " + values.Length);
            // The last value passed to Progress must be the animation's end value.
            Assert.Equal(100, values[values.Length - 1]);
        }
    }
}
