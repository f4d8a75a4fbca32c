/*
 * Tests for sliders, the tab bar and the number input: each control is built, laid out or hosted,
 * and then checked for values staying within its limits, for its layout, and for changes of focus
 * and Enabled without a skin. Controls are built and read through Ui.Do. Only the first test also
 * sets a value from another thread, so that a hang can be timed out. Tests that host a window
 * close it when they end.
 */
using System.Drawing;
using System.Linq;
using System.Threading;
using Renderer.Controls;
using Renderer.Controls.Base;
using Renderer.Core;
using Renderer.OGL1Engine;
using Renderer.Visuals;
using Xunit;

namespace BReminder.Tests
{
    /// <summary>The sliders and the number input: a slider with nothing to show, values kept within their limits, layout and skinless state changes.</summary>
    public class SliderTests
    {
        [Fact]
        public void SliderWithoutChunksOrWidthNeitherHangsNorDivides()
        {
            ControlTests.Start();
            Slider empty = null, narrow = null;
            TouchTabBar tabs = null;
            Ui.Do(() =>
            {
                // This slider has bounds but no chunks; narrow has two chunks but no bounds, and
                // the tab bar has neither.
                empty = new Slider { Bounds = new Rectangle(0, 0, 480, 400) };
                narrow = new Slider();
                narrow.Chunks.Add(new Panel());
                narrow.Chunks.Add(new Panel());
                tabs = new TouchTabBar();
            });
            // an offset given before there is anything to slide over (off the UI thread, so that a hang only fails this test)
            Thread setter = new Thread(() => { empty.Offset = 100; narrow.Offset = 100; tabs.Offset = 100; }) { IsBackground = true };
            setter.Start();
            Assert.True(setter.Join(3000), "setting the offset hangs");
            // PreLoad lays the sliders out after the offsets were set, and with zero width the
            // selected chunk must stay 0.
            Ui.Do(() => { empty.PreLoad(); narrow.PreLoad(); }); // layout
            Assert.Equal(0, Ui.Do(() => narrow.SelectedChunk));

            Window window = ControlTests.Host(empty);
            // Drags right to left from x 400 to x 100 in 6 steps, which starts a scroll over a
            // slider that has no chunks.
            Ui.Drag(400, 200, 100, 200, 6); // a swipe begins a scroll over it
            Ui.Wait(300);
            Assert.Equal(0, Ui.Do(() => empty.SelectedChunk));
            ControlTests.Close(window);
        }

        [Fact]
        public void TouchSliderKeepsItsValueAndBarWithinItsLine()
        {
            ControlTests.Start();
            TouchSlider slider = null;
            Ui.Do(() =>
            {
                // A skin is given here, unlike in the skinless test below.
                slider = new TouchSlider { Skin = new TouchSliderSkin() };
                slider.Bounds = new Rectangle(0, 200, 480, 100);
                slider.MarginFont = OGLFont.Regular;
                slider.LeftMarginText = "Low";
                slider.CaptionLineAligment = Alignment.Far;
                // Setting a maximum below the current value must pull the value down to 10.
                slider.MaxValue = 10; // below the value of 100 it starts with
            });
            Window window = ControlTests.Host(slider);
            Visual line = (Visual)Ui.Get(slider, "slidebkg"), bar = (Visual)Ui.Get(slider, "slideval"), left = (Visual)Ui.Get(slider, "leftstring");
            Assert.Equal(10, Ui.Do(() => slider.Value));
            // At the maximum the value bar fills the whole line.
            Assert.Equal(Ui.Do(() => line.Width), Ui.Do(() => bar.Width));
            // The line must start to the right of the left margin text.
            Assert.True(Ui.Do(() => line.X >= left.X + left.Width), "the line lies over the left label");

            // The maximum is raised before the minimum so the range stays valid; the value 10 is
            // then below 200 and must rise to 200.
            Ui.Do(() => { slider.MaxValue = 300; slider.MinValue = 200; });
            Ui.Wait(300);
            Assert.Equal(200, Ui.Do(() => slider.Value));
            // At the minimum the bar has no width.
            Assert.Equal(0, Ui.Do(() => bar.Width));
            ControlTests.Close(window);
        }

        [Fact]
        public void ControlsWithoutASkinTakeEnabledAndFocus()
        {
            ControlTests.Start();
            TouchSlider slider = null;
            TouchNumberInput input = null;
            Ui.Do(() =>
            {
                slider = new TouchSlider { Bounds = new Rectangle(0, 100, 480, 80) };
                input = new TouchNumberInput { Bounds = new Rectangle(0, 300, 480, 100) };
            });
            Window window = ControlTests.Host(slider, input);
            // Focus and Enabled are set with no skin attached; these calls must not throw, and the
            // flags must hold what was set.
            Ui.Do(() => slider.Focus());
            Ui.Do(() => input.Focus());
            Ui.Do(() => { slider.Enabled = false; input.Enabled = false; });
            // Waits so the change is drawn before the flags are read.
            Ui.Wait(300);
            Assert.False(Ui.Do(() => slider.Enabled || input.Enabled));
            Ui.Do(() => { slider.Enabled = true; input.Enabled = true; });
            Ui.Wait(300);
            Assert.True(Ui.Do(() => slider.Enabled && input.Enabled));
            ControlTests.Close(window);
        }

        [Fact]
        public void TouchNumberInputButtonsStopAtItsLimits()
        {
            ControlTests.Start();
            TouchNumberInput input = null;
            Ui.Do(() =>
            {
                input = new TouchNumberInput { Bounds = new Rectangle(0, 200, 480, 200) };
                // Add1 and Min1 show the plus and minus buttons; the value 5 starts between the
                // limits 4 and 6.
                input.SetSkinInfo(UniversalSkinContainer.MainContainer, "number");
                input.Add1 = true;
                input.Min1 = true;
                input.AsDouble = 5;
                input.MaxValue = 6;
                input.MinValue = 4;
            });
            Window window = ControlTests.Host(input);
            // The test treats the first image button as plus and the second as minus.
            ImageButton[] buttons = Ui.Do(() => input.GetControls().OfType<ImageButton>().ToArray());
            Rectangle plus = Ui.Do(() => ViewArea.Current.ToScreenBounds(buttons[0]));
            Rectangle minus = Ui.Do(() => ViewArea.Current.ToScreenBounds(buttons[1]));
            // the box lies on the buttons' line in the middle of the taller control
            Rectangle box = Ui.Do(() => ViewArea.Current.ToScreenBounds(input.GetControls().OfType<TextBox>().Single()));
            // The text box and the plus button must share the same top edge.
            Assert.Equal(plus.Y, box.Y);

            for (int i = 0; i < 3; i++)
            {
                // Three taps from 5 against a maximum of 6: the first reaches 6 and the other two
                // must not pass it.
                Ui.Click(plus.X + 24, plus.Y + 24);
                // Each tap is given time to be handled before the next one.
                Ui.Wait(400);
            }
            Assert.Equal(6, Ui.Do(() => input.AsDouble));
            for (int i = 0; i < 3; i++)
            {
                // Three taps down from 6 reach 4 and stop at the minimum.
                Ui.Click(minus.X + 24, minus.Y + 24);
                Ui.Wait(400);
            }
            Assert.Equal(4, Ui.Do(() => input.AsDouble));
            ControlTests.Close(window);
        }

        [Fact]
        public void TouchNumberInputReadsAnEmptyOrFractionalValue()
        {
            ControlTests.Start();
            TouchNumberInput input = Ui.Do(() => new TouchNumberInput());
            // An input with no value reads as 0 both as an integer and as a decimal.
            Assert.Equal(0, Ui.Do(() => input.AsInteger));
            Assert.Equal(0m, Ui.Do(() => input.AsDecimal));
            Ui.Do(() => input.ValueFormat = "{0:0.00}");
            Ui.Do(() => input.AsDouble = 2.75);
            // As the assertion shows, AsInteger rounds 2.75 up to 3 rather than cutting it to 2.
            Assert.Equal(3, Ui.Do(() => input.AsInteger));
        }
    }
}
