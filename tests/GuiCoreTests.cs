/*
 * End-to-end GUI checks that build controls through Ui.Do, show them on the shared form, and check
 * the result. They check screenshots, clicks, keys and drags sent through Ui, or animation events.
 * Show and Hide wrap a window's life: Show sets up the ViewArea on first use and waits for the
 * frame, and each test calls Hide in a finally block. That way a failing assertion still removes
 * its window before the next test runs. Pixel checks go through Near, so antialiasing and colour
 * rounding do not fail a test.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Keys = System.Windows.Forms.Keys;
using Renderer.Animations;
using Renderer.Controls;
using Renderer.Core;
using Renderer.OGL1Engine;
using Xunit;
using Control = Renderer.Controls.Control;

namespace BReminder.Tests
{
    public class GuiCoreTests
    {
        /// <summary>
        /// Panels paint this colour and pixel checks compare against it through Near. Its HSL
        /// brightness (200 / 255 / 2 ≈ 0.39) stays below the 0.6 light threshold used for label
        /// text.
        /// </summary>
        private static readonly Color Blue = Color.FromArgb(0, 0, 200);

        /// <summary>Shows a control in a window on the form, as the program does, and lets it render.</summary>
        private static Window Show(Control control)
        {
            // The ViewArea is only initialized when none is current, so any number of tests can
            // call Show in one process. The window is built inside Ui.Do and returned from it.
            Window window = Ui.Do(() =>
            {
                if (ViewArea.Current == null)
                    ViewArea.Initialize(Ui.Form);
                Window w = new Window();
                w.Controls.Add(control);
                w.Show(TransitionMode.Show);
                return w;
            });
            // The 300 ms pause gives the Show transition time to draw before the caller takes a
            // screenshot or sends input.
            Ui.Wait(300);
            return window;
        }

        private static void Hide(Window window)
        {
            Ui.Do(() => window.Hide(TransitionMode.Hide));
            // Waits longer than Show does, so the hide transition has time to finish before the
            // next test uses the form.
            Ui.Wait(500);
        }

        private static bool Near(Color a, Color b)
        {
            // Alpha is ignored and every channel must differ by less than 8. For example, (0, 0,
            // 200) and (3, 2, 195) are near, but (0, 0, 200) and (0, 0, 192) are not.
            return Math.Abs(a.R - b.R) < 8 && Math.Abs(a.G - b.G) < 8 && Math.Abs(a.B - b.B) < 8;
        }

        [Fact]
        public void FrameShowsPanelColorAndLabelText()
        {
            Panel panel = null;
            Ui.Do(() =>
            {
                panel = new Panel { Bounds = new Rectangle(0, 0, 480, 640), Color = Blue };
                panel.Controls.Add(new Label { Text = "Hello World", Bounds = new Rectangle(20, 20, 300, 40), TextColor = Color.White });
            });
            Window window = Show(panel);
            try
            {
                using (Bitmap shot = Ui.Screenshot())
                {
                    // The point (400, 600) is inside the 480 by 640 panel but far from the label,
                    // so it must show the bare panel colour.
                    Assert.True(Near(Blue, shot.GetPixel(400, 600)), "panel colour: " + shot.GetPixel(400, 600));
                    int text = 0, outside = 0;
                    // from x = 10: ViewArea's hidden input TextBox (0x0 on the device) is one pixel wide at 0,0 under Mono
                    for (int y = 0; y < 100; y++)
                        for (int x = 10; x < 480; x++)
                        {
                            // Only white label text is brighter than 0.6; the blue background is
                            // about 0.39.
                            bool light = shot.GetPixel(x, y).GetBrightness() > 0.6f;
                            // This box is the label's bounds, x 20 to 319 and y 20 to 59. Light
                            // pixels inside it count as text, and any others count as stray.
                            if (light && x >= 20 && x < 320 && y >= 20 && y < 60)
                                text++;
                            else if (light)
                                outside++;
                        }
                    // More than 50 light pixels show that glyphs were actually drawn, not just a
                    // dot or two.
                    Assert.True(text > 50, "text pixels in the label: " + text);
                    Assert.True(outside == 0, "light pixels outside the label: " + outside);
                }
            }
            finally
            {
                Hide(window);
            }
        }

        /// <summary>The first and last rows of the bitmap with a light pixel.</summary>
        private static int[] LightRows(Bitmap image, Rectangle area)
        {
            // A row counts as soon as one pixel is brighter than 0.25, which also catches
            // antialiased edges. The inner loop breaks at the first hit, so each row is checked
            // once. Both values stay -1 when nothing is light. For example, text covering rows 24
            // to 37 gives { 24, 37 }.
            int first = -1, last = -1;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                    if (image.GetPixel(x, y).GetBrightness() > 0.25f)
                    {
                        if (first < 0)
                            first = y;
                        last = y;
                        break;
                    }
            return new[] { first, last };
        }

        [Fact]
        public void SmallTextShowsWholeGlyphsWithoutStrayMarks()
        {
            // Letters with descenders sit beside plain ones, so the check covers both the bottom
            // and the top edges of the glyphs.
            const string text = "counter run gjpqy";
            // the default small font: its glyphs come from the atlas, whose rows are CharHeight apart
            OGLFont font = Ui.Do(() => OGLFont.Regular);
            int[] drawn;
            using (Bitmap image = new Bitmap(300, 60))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Black);
                    // The reference is drawn with GDI+ at y = 20 on black, with the same font
                    // object the label will use.
                    g.DrawString(text, font.Font, Brushes.White, 0, 20);
                }
                drawn = LightRows(image, new Rectangle(0, 0, 300, 60));
            }
            Panel panel = null;
            Ui.Do(() =>
            {
                panel = new Panel { Bounds = new Rectangle(0, 0, 480, 640), Color = Color.Black };
                // The label sits at y = 100 with Near line alignment. Its rows can then be
                // compared with the reference once each offset is subtracted.
                panel.Controls.Add(new Label { Text = text, Font = font, LineAlignment = Alignment.Near, Bounds = new Rectangle(20, 100, 300, 40), TextColor = Color.White });
            });
            Window window = Show(panel);
            try
            {
                using (Bitmap shot = Ui.Screenshot())
                {
                    // The scan starts 20 rows above the label and runs to y = 159, so marks above
                    // the text are caught as well.
                    int[] shown = LightRows(shot, new Rectangle(20, 80, 300, 80));
                    // the same rows as Mono draws the text: descenders whole, nothing above the letters
                    Assert.Equal(new[] { drawn[0] - 20, drawn[1] - 20 }, new[] { shown[0] - 100, shown[1] - 100 });
                }
            }
            finally
            {
                Hide(window);
            }
        }

        [Fact]
        public void ClickOnTheFormReachesTheButton()
        {
            Button button = null;
            int clicks = 0;
            Ui.Do(() =>
            {
                button = new Button { Text = "OK", Bounds = new Rectangle(100, 300, 200, 80) };
                button.Click += (s, e) => clicks++;
            });
            Window window = Show(button);
            try
            {
                // The point (20, 20) is outside the button's bounds (x 100 to 299, y 300 to 379),
                // so this click must not count.
                Ui.Click(20, 20);
                Ui.Wait(400);
                Assert.Equal(0, clicks);
                // The point (150, 340) is inside the button, so exactly one Click must follow.
                Ui.Click(150, 340);
                Ui.Wait(400);
                Assert.Equal(1, clicks);
            }
            finally
            {
                Hide(window);
            }
        }

        [Fact]
        public void KeysOnTheFormReachTheFocusedWindow()
        {
            Window window = Show(new Panel { Bounds = new Rectangle(0, 0, 480, 640), Color = Blue });
            System.Collections.Generic.List<Keys> keys = new System.Collections.Generic.List<Keys>();
            try
            {
                // The handler is attached after Show. The list must hold the keys in the order
                // they were sent.
                Ui.Do(() => window.KeyDown += (s, e) => keys.Add(e.KeyCode));
                Ui.Key(Keys.Down);
                Ui.Key(Keys.Enter);
                Assert.Equal(new[] { Keys.Down, Keys.Enter }, keys.ToArray());
            }
            finally
            {
                Hide(window);
            }
        }

        [Fact]
        public void DragOnTheFormScrollsTheScrollPanel()
        {
            ScrollPanel scroll = null;
            Ui.Do(() =>
            {
                scroll = new ScrollPanel { Bounds = new Rectangle(0, 0, 480, 640) };
                for (int i = 0; i < 20; i++)
                    scroll.Controls.Add(new Panel { Bounds = new Rectangle(0, i * 100, 480, 100), Color = i % 2 == 0 ? Blue : Color.Red });
            });
            Window window = Show(scroll);
            try
            {
                // Twenty rows of 100 pixels each give the 2000-pixel content height.
                Assert.Equal(2000, Ui.Do(() => scroll.TotalHeight));
                // a slow drag: held still before the release, so no kinetic scroll follows
                Ui.Press(240, 500);
                // There are ten moves from y = 470 up to y = 200, 30 pixels apart and 15 ms apart,
                // dragging the content 300 pixels up in all.
                for (int y = 470; y >= 200; y -= 30)
                {
                    Ui.Wait(15);
                    Ui.Move(240, y);
                }
                Ui.Wait(500);
                Ui.Release(240, 200);
                Ui.Wait(600);
                int top = Ui.Do(() => scroll.TopOffset);
                // The offset must have moved at least 200 pixels and cannot pass 1360, the
                // 2000-pixel content minus the 640-pixel view.
                Assert.True(top >= 200 && top <= 2000 - 640, "top offset " + top);
                using (Bitmap shot = Ui.Screenshot())
                {
                    // the row that starts at 100 * n is blue for even n
                    int row = (top / 100 + 1) * 100;
                    Color expected = row / 100 % 2 == 0 ? Blue : Color.Red;
                    Assert.True(Near(expected, shot.GetPixel(240, row - top + 50)), "row " + row + ": " + shot.GetPixel(240, row - top + 50));
                }
            }
            finally
            {
                Hide(window);
            }
        }

        [Fact]
        public void ClockRunsAnAnimationToItsEnd()
        {
            Animation animation = null;
            int steps = 0, completed = 0, started = 0, ended = 0;
            Ui.Do(() =>
            {
                if (ViewArea.Current == null)
                    ViewArea.Initialize(Ui.Form);
                // The test expects this animation to take at least 180 ms and to end with a Value
                // of 100.
                animation = new Animation(200, 0, 100, 0);
                animation.Progress += (s, e) => steps++;
                animation.Complete += (s, e) => { completed++; ended = Environment.TickCount; };
                // The start time is taken right before InvokeAsync, in the same Ui.Do call, so the
                // measured time covers only the run.
                started = Environment.TickCount;
                animation.InvokeAsync();
            });
            // Polls every 20 ms for up to about 2 s and stops as soon as Complete has fired.
            for (int i = 0; i < 100 && completed == 0; i++)
                Ui.Wait(20);
            Assert.Equal(1, completed);
            // The 180 ms bound leaves a margin for the coarse resolution of Environment.TickCount.
            Assert.True(ended - started >= 180, "ended after " + (ended - started) + " ms");
            Assert.Equal(100, animation.Value);
            // More than two Progress events show the value moved through steps instead of jumping
            // straight to its end.
            Assert.True(steps > 2, "steps " + steps);
        }

        [Fact]
        public void TextureFromPngHasTheImageSizeAndDrawsItsColour()
        {
            MemoryStream png = new MemoryStream();
            using (Bitmap image = new Bitmap(40, 24))
            {
                using (Graphics g = Graphics.FromImage(image))
                    g.Clear(Color.Red);
                image.Save(png, ImageFormat.Png);
            }
            // The stream is rewound after Save so that LoadFromStream reads the PNG from its first
            // byte.
            png.Position = 0;
            PictureBox picture = null;
            Ui.Do(() =>
            {
                if (ViewArea.Current == null)
                    ViewArea.Initialize(Ui.Form);
                OGLImage texture = new OGLImage();
                texture.LoadFromStream(png);
                // The texture's size must come from the PNG's own 40 by 24 pixels.
                Assert.Equal(new Size(40, 24), texture.Size);
                picture = new PictureBox { Image = texture, Bounds = new Rectangle(200, 400, 40, 24) };
            });
            Window window = Show(picture);
            try
            {
                using (Bitmap shot = Ui.Screenshot())
                {
                    // The point (220, 412) is the centre of the picture's bounds (x 200 to 239, y
                    // 400 to 423). The point (260, 412) is 20 pixels to its right, so it must not
                    // be red.
                    Assert.True(Near(Color.Red, shot.GetPixel(220, 412)), "picture: " + shot.GetPixel(220, 412));
                    Assert.False(Near(Color.Red, shot.GetPixel(260, 412)), "beside the picture: " + shot.GetPixel(260, 412));
                }
            }
            finally
            {
                Hide(window);
            }
        }

        [Fact]
        public void ImageLoadedOnAWorkerThreadDrawsItsColour()
        {
            MemoryStream png = new MemoryStream();
            using (Bitmap image = new Bitmap(32, 32))
            {
                using (Graphics g = Graphics.FromImage(image))
                    g.Clear(Blue);
                image.Save(png, ImageFormat.Png);
            }
            png.Position = 0;
            Ui.Do(() =>
            {
                if (ViewArea.Current == null)
                    ViewArea.Initialize(Ui.Form);
            });
            // as OpenDialog builds its rows: on a thread without the GL context
            OGLImage texture = new OGLImage();
            // The PNG is loaded on a new thread, and Join waits for it to finish before the
            // PictureBox is created and shown.
            System.Threading.Thread worker = new System.Threading.Thread(() => texture.LoadFromStream(png));
            worker.Start();
            worker.Join();
            // Only the PictureBox is created through Ui.Do; the texture already loaded on the
            // worker is handed to it.
            Window window = Show(Ui.Do(() => new PictureBox { Image = texture, Bounds = new Rectangle(200, 400, 32, 32) }));
            try
            {
                using (Bitmap shot = Ui.Screenshot())
                    Assert.True(Near(Blue, shot.GetPixel(216, 416)), "picture: " + shot.GetPixel(216, 416));
            }
            finally
            {
                Hide(window);
            }
        }
    }
}
