/*
 * Tests of the library's labels, value rows, check boxes, tab bar, slider, number input and key
 * panels. Failure checks set Enabled on controls that have no skin and set skins back to null.
 * Layout checks host a control and compare the bounds of its private visuals, read with Ui.Get,
 * against numbers worked out by hand. SetScale changes ViewArea's scale through reflection, and a
 * finally block puts it back to 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Renderer.Controls;
using Renderer.Core;
using Renderer.OGL1Engine;
using Renderer.Visuals;
using Xunit;
using Control = Renderer.Controls.Control;

namespace BReminder.Tests
{
    /// <summary>The library's labels, label-value rows, check boxes and key panels: skins, enabled state and layout.</summary>
    public class LabelTests
    {
        [Fact]
        public void ControlsTakeAnEnabledChangeBeforeTheirSkinAndASkinSetBackToNull()
        {
            ControlTests.Start();
            List<string> failures = Ui.Do(() =>
            {
                List<string> failed = new List<string>();
                // Each action's exception is recorded with its name instead of being thrown, so
                // one assertion reports every failing case together.
                Action<string, Action> check = (name, action) =>
                {
                    Exception e = Record.Exception(action);
                    if (e != null)
                        failed.Add(name + ": " + e.GetType().Name);
                };
                ImageValue image = new ImageValue();
                TouchLabelValue labelValue = new TouchLabelValue();
                TouchIconicLabel iconic = new TouchIconicLabel(1, "", "Text");
                TouchCheckBox box = new TouchCheckBox();
                TouchKeyPanel keys = new TouchKeyPanel();
                // Enabled is changed on freshly built controls, before any skin has been assigned
                // to them.
                check("ImageValue enabled", () => image.Enabled = false);
                check("TouchLabelValue enabled", () => labelValue.Enabled = false);
                check("TouchIconicLabel enabled", () => iconic.Enabled = false);
                check("TouchCheckBox enabled", () => box.Enabled = false);
                // Each skin is set and then set back to null on the same control.
                check("ImageValue skin null", () => { image.Skin = new ImageValueSkin(); image.Skin = null; });
                check("TouchLabelValue skin null", () => { labelValue.Skin = new TouchLabelValueSkin(); labelValue.Skin = null; });
                check("TouchIconicLabel skin null", () => { iconic.Skin = new TouchIconicLabelSkin(); iconic.Skin = null; });
                check("TouchCheckBox skin null", () => { box.Skin = new TouchCheckBoxSkin(); box.Skin = null; });
                check("TouchKeyPanel skin null", () => { keys.Skin = new TouchKeyPanelSkin(); keys.Skin = null; });
                TouchTabBar tabs = new TouchTabBar();
                TouchSlider slider = new TouchSlider();
                TouchNumberInput number = new TouchNumberInput();
                check("TouchTabBar skin null", () => { tabs.Skin = new TouchTabBarSkin(); tabs.Skin = null; });
                check("TouchSlider skin null", () => { slider.Skin = new TouchSliderSkin(); slider.Skin = null; });
                check("TouchNumberInput skin null", () => { number.Skin = new TouchNumberInputSkin(); number.Skin = null; });
                return failed;
            });
            Assert.True(failures.Count == 0, string.Join("; ", failures.ToArray()));
        }

        [Fact]
        public void ImageValueSkinCopiesItsValueFontToTheDestinationAndKeepsItsOwn()
        {
            ImageValueSkin source = new ImageValueSkin { FontName = "Tahoma", FontSize = 9, ValueFontName = "Courier New", ValueFontSize = 20, ValueFontStyle = FontStyle.Bold };
            ImageValueSkin dest = new ImageValueSkin();
            // CopyTo must return true and give the destination the value font's name, size and
            // style. The source must keep its own values.
            Assert.True(source.CopyTo(dest));
            Assert.Equal("Courier New", dest.ValueFontName);
            Assert.Equal(20, dest.ValueFontSize);
            Assert.Equal(FontStyle.Bold, dest.ValueFontStyle);
            Assert.Equal("Courier New", source.ValueFontName);
            Assert.Equal(20, source.ValueFontSize);
        }

        [Fact]
        public void ImageValueWithItsTextOnTheRightGivesTheValueTheSpaceLeftOfTheText()
        {
            ControlTests.Start();
            ImageValue row = null;
            Ui.Do(() =>
            {
                // TextAligment is the property's name as the library spells it. Far alignment puts
                // the 140-pixel label text on the right.
                row = new ImageValue { Bounds = new Rectangle(0, 100, 480, 72), Text = "Label", Value = "A long value", TextWidth = 140, TextAligment = Alignment.Far, ShowTextValue = true };
            });
            Window window = ControlTests.Host(row);
            Rectangle text = Ui.Do(() => ((StringVisual)Ui.Get(row, "text")).Bounds);
            Rectangle value = Ui.Do(() => ((StringVisual)Ui.Get(row, "value")).Bounds);
            // The text box is 140 wide, ending 3 pixels before the right edge: x = 480 - 140 - 3 =
            // 337. It is inset 3 pixels top and bottom.
            Assert.Equal(new Rectangle(480 - 140 - 3, 3, 140, 72 - 6), text);
            // The value runs from x = 6 to 3 pixels before the text, so its width is 337 - 3 - 6 =
            // 328.
            Assert.Equal(new Rectangle(6, 3, text.Left - 3 - 6, 72 - 6), value);
            ControlTests.Close(window);
        }

        static void SetScale(float scale)
        {
            // The setters are not public, so GetSetMethod(true) is needed. They are invoked with a
            // null target because the properties are static.
            typeof(ViewArea).GetProperty("ControlScaleFactor").GetSetMethod(true).Invoke(null, new object[] { new SizeF(scale, scale) });
            // IsScaled is true for every scale except 1.
            typeof(ViewArea).GetProperty("IsScaled").GetSetMethod(true).Invoke(null, new object[] { scale != 1F });
        }

        [Fact]
        public void CheckBoxOnAScaledDisplayPutsItsTextBesideTheBox()
        {
            ControlTests.Start();
            TouchCheckBox box = null;
            Window window = null;
            try
            {
                Ui.Do(() =>
                {
                    SetScale(2F);
                    // An empty 24 by 24 PNG gives a texture of that size, used for both the
                    // checked and unchecked states.
                    OGLImage image = new OGLImage();
                    using (Bitmap bitmap = new Bitmap(24, 24))
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                        stream.Position = 0;
                        image.LoadFromStream(stream);
                    }
                    box = new TouchCheckBox { Bounds = new Rectangle(0, 0, 200, 40), Text = "Show counter", CheckedTexture = image, UncheckedTexture = image };
                });
                window = ControlTests.Host(box);
                Rectangle text = Ui.Do(() => ((StringVisual)Ui.Get(box, "stringVisual")).Bounds);
                // the 24-pixel box and 3 pixels of spacing, scaled once: 2 * 27 from the left, 2 * (200 - 27) wide
                Assert.Equal(54, text.X);
                Assert.Equal(346, text.Width);
            }
            finally
            {
                // The scale is reset in finally so that a failed assertion cannot leave later
                // tests running scaled.
                Ui.Do(() => SetScale(1F));
            }
            ControlTests.Close(window);
        }

        [Fact]
        public void KeyPanelButtonsAddedAfterTheSkinTakeItsImageAndPlace()
        {
            ControlTests.Start();
            TouchKeyPanel panel = null;
            string pressed = null;
            Ui.Do(() =>
            {
                panel = new TouchKeyPanel { Bounds = new Rectangle(0, 200, 480, 200) };
                // The skin is applied before the buttons are added, so the buttons must take the
                // skin's size and position from it.
                panel.SetSkinInfo(UniversalSkinContainer.MainContainer, "keys");
                panel.AddButton("1", "One");
                panel.AddButton("2", "Two");
                panel.ButtonClick += (s, key) => pressed = key;
            });
            Window window = ControlTests.Host(panel);
            // Every button must be 48 by 48.
            Assert.All(Ui.Do(() => panel.GetControls().Select(c => c.Size).ToArray()), size => Assert.Equal(new Size(48, 48), size));

            // three 48-pixel columns with equal gaps, one row in the middle
            Ui.Click(84 + 48 + 84 + 24, 200 + 76 + 24);
            Ui.Wait(400);
            Assert.Equal("2", pressed);
            ControlTests.Close(window);
        }

        [Fact]
        public void KeyboardPanelKeysSetBackToNullBuildTheDefaultKeys()
        {
            ControlTests.Start();
            int keys = Ui.Do(() =>
            {
                KeyboardPanel keyboard = new KeyboardPanel();
                int defaults = keyboard.GetControls().Count;
                // A single row with one key gives a different number of controls from the default
                // set.
                keyboard.Keys = new string[][] { new string[] { "aA1!" } };
                Assert.NotEqual(defaults, keyboard.GetControls().Count);
                keyboard.Keys = null;
                Assert.Equal(defaults, keyboard.GetControls().Count);
                return defaults;
            });
            // The default key set has rows of 10, 9, 7 and 5 keys, 31 controls in all.
            Assert.Equal(10 + 9 + 7 + 5, keys);
        }
    }
}
