/*
 * Checks what visuals and controls put on the screen. Each test builds its controls on the UI
 * thread, shows them through ControlTests.Host and compares pixel colours or brightness in
 * screenshots of the form at screen points. It closes the window in a finally, even when an assert
 * fails. VisualHost wraps bare visuals in a control so they can be hosted. Changes made after
 * showing are followed by an Appearance invalidation and a wait, so that a new frame is on screen
 * before the next screenshot.
 */
using System;
using System.Drawing;
using Renderer.Controls;
using Renderer.Core;
using Renderer.OGL1Engine;
using Renderer.Utils;
using Renderer.Visuals;
using Xunit;
using Control = Renderer.Controls.Control;

namespace BReminder.Tests
{
    /// <summary>What the library's visuals and its renderer draw on the screen.</summary>
    public class VisualTests
    {
        /// <summary>A control that shows the visuals it is given.</summary>
        class VisualHost : Control
        {
            public VisualHost(params Visual[] visuals)
            {
                Visuals = visuals;
            }
        }

        static bool Near(Color a, Color b)
        {
            // Colours are near when each of R, G and B differs by less than 8; alpha is ignored.
            // For example, (250, 4, 0) is near red but (247, 0, 0) is not.
            return Math.Abs(a.R - b.R) < 8 && Math.Abs(a.G - b.G) < 8 && Math.Abs(a.B - b.B) < 8;
        }

        /// <summary>Asserts that the screen shows the colour at each point, or not.</summary>
        static void AssertShows(bool shows, Color color, params Point[] points)
        {
            // One screenshot serves all points. Comparing shows with Near lets the same helper
            // assert that a colour is absent, and the message gives the pixel actually found.
            using (Bitmap shot = Ui.Screenshot())
                foreach (Point p in points)
                    Assert.True(shows == Near(color, shot.GetPixel(p.X, p.Y)), p + ": " + shot.GetPixel(p.X, p.Y));
        }

        [Fact]
        public void GradientBackgroundsMadeFlatOrColourlessDrawTheirNewColour()
        {
            ControlTests.Start();
            Color[] red = { Color.Red, Color.Red, Color.Red, Color.Red };
            BkgImageVisual image = null;
            BackgroundVisual background = null;
            VisualHost host = null;
            Ui.Do(() =>
            {
                image = new BkgImageVisual { Colors = red, Bounds = new Rectangle(0, 0, 200, 200) };
                background = new BackgroundVisual { Colors = red, Bounds = new Rectangle(240, 0, 200, 200) };
                // The host sits at y 100, so the image covers screen x 0..199, y 100..299, and the
                // background covers x 240..439. The points (100, 200) and (340, 200) are their
                // centres.
                host = new VisualHost(image, background) { Bounds = new Rectangle(0, 100, 480, 200) };
            });
            Window window = ControlTests.Host(host);
            try
            {
                AssertShows(true, Color.Red, new Point(100, 200), new Point(340, 200));
                Ui.Do(() =>
                {
                    image.Colors = background.Colors = ColorUtil.SingleColor(Color.Lime);
                    // The Appearance invalidation marks the host for redrawing, and the wait after
                    // it lets the UI thread draw that frame before the screenshot.
                    host.Invalidate(InvalidationFlag.Appearance);
                });
                Ui.Wait(300);
                AssertShows(true, Color.Lime, new Point(100, 200), new Point(340, 200));
                // no colours at all: the plain white the renderer sets
                Ui.Do(() =>
                {
                    background.Colors = null;
                    host.Invalidate(InvalidationFlag.Appearance);
                });
                Ui.Wait(300);
                AssertShows(true, Color.White, new Point(340, 200));
                // drawn by a capture, off the screen, where a throw can't stop the clock's frames
                Ui.Do(() => ViewArea.Current.Capture(new VisualHost(new BkgImageVisual { Colors = null, Bounds = new Rectangle(0, 0, 200, 200) }) { Bounds = new Rectangle(0, 0, 200, 200) }).Dispose());
            }
            finally
            {
                ControlTests.Close(window);
            }
        }

        /// <summary>The light pixels of a screen area, row by row.</summary>
        static string LightPixels(Bitmap shot, Rectangle area)
        {
            // Uses one character per pixel, row by row: index y * width + x is '#' above
            // brightness 0.5 and '.' otherwise. Two areas of equal size therefore compare equal
            // only if their light pixels match in shape.
            char[] mask = new char[area.Width * area.Height];
            for (int y = 0; y < area.Height; y++)
                for (int x = 0; x < area.Width; x++)
                    mask[y * area.Width + x] = shot.GetPixel(area.X + x, area.Y + y).GetBrightness() > 0.5f ? '#' : '.';
            return new string(mask);
        }

        [Fact]
        public void TextImageDrawsItsTextInTheFontGivenLast()
        {
            ControlTests.Start();
            ImageStringVisual changed = null, made = null;
            VisualHost host = null;
            Ui.Do(() =>
            {
                OGLFont big = new OGLFont(new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold));
                changed = new ImageStringVisual { Text = "Hello" };
                made = new ImageStringVisual { Text = "Hello", Font = big, Location = new Point(240, 0) };
                host = new VisualHost(changed, made) { Bounds = new Rectangle(0, 100, 480, 200) };
            });
            Window window = ControlTests.Host(host);
            try
            {
                Ui.Do(() =>
                {
                    // changed gets the bold font after it is shown, while made had it from
                    // creation. Both must then draw the same pixels, so assigning Font later has
                    // to redraw the text in the new font.
                    changed.Font = made.Font;
                    host.Invalidate(InvalidationFlag.Appearance);
                });
                Ui.Wait(300);
                // made's Size bounds the area compared for both visuals. Each sits at screen y
                // 100, one at x 0 and one at x 240.
                Size size = Ui.Do(() => made.Size);
                using (Bitmap shot = Ui.Screenshot())
                {
                    string drawn = LightPixels(shot, new Rectangle(new Point(0, 100), size));
                    // Splitting on '#' gives one more piece than there are '#' characters, so this
                    // counts the light pixels.
                    int light = drawn.Split('#').Length - 1;
                    // white text on the texture's black, not a white block
                    Assert.True(light > 30 && light < drawn.Length / 2, "light pixels " + light + " of " + drawn.Length);
                    Assert.Equal(LightPixels(shot, new Rectangle(new Point(240, 100), size)), drawn);
                }
            }
            finally
            {
                ControlTests.Close(window);
            }
        }

        [Fact]
        public void PictureWithAColourAndNoImageDrawsTheColour()
        {
            ControlTests.Start();
            PictureBox picture = Ui.Do(() => new PictureBox { Color = Color.Red, Bounds = new Rectangle(200, 400, 40, 24) });
            Window window = ControlTests.Host(picture);
            try
            {
                AssertShows(true, Color.Red, new Point(220, 412));
                // The picture covers x 200..239 and y 400..423, so (220, 412) is its centre and
                // (260, 412) lies 20 pixels to its right, outside it.
                AssertShows(false, Color.Red, new Point(260, 412));
            }
            finally
            {
                ControlTests.Close(window);
            }
        }

        [Fact]
        public void ClippingPanelInsideAnotherClipsItsChildrenToItsOwnClientArea()
        {
            ControlTests.Start();
            Panel outer = null;
            Ui.Do(() =>
            {
                outer = new Panel { Bounds = new Rectangle(100, 100, 300, 300), Color = Color.Blue };
                Panel inner = new Panel { Bounds = new Rectangle(50, 50, 100, 100), Color = Color.Blue, Clipping = new Margin(10) };
                inner.Controls.Add(new Panel { Bounds = new Rectangle(0, 0, 100, 100), Color = Color.Red });
                outer.Controls.Add(inner);
            });
            Window window = ControlTests.Host(outer);
            try
            {
                // the inner panel's client area is 160..240 on the screen
                AssertShows(true, Color.Red, new Point(200, 200), new Point(162, 162), new Point(237, 237));
                // 155 lies in the inner panel's 10-pixel margin and 245 past its client area,
                // still inside the blue outer panel, so neither may show the red child.
                AssertShows(false, Color.Red, new Point(155, 155), new Point(245, 245));
            }
            finally
            {
                ControlTests.Close(window);
            }
        }
    }
}
