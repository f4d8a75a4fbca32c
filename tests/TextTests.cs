/*
 * Checks the glyph atlas, OGLText's line layout and the GL state the renderer sets. Each test
 * first calls ControlTests.Start and runs its library calls on the UI thread through Ui.Do. Layout
 * is read from the vertex array OGLText fills for a frame, through Drawn and Max, so the tests
 * check where glyphs are drawn and not only the reported TextSize. Screen checks use Ui.Screenshot
 * after Ui.Wait has let a frame render.
 */
using System;
using System.Drawing;
using Renderer.Controls;
using Renderer.Core;
using Renderer.OGL1Engine;
using Xunit;

namespace BReminder.Tests
{
    /// <summary>Text and fonts of the GUI library: the glyph atlas, the lines OGLText lays out in its clip, and the GL state the renderer sets.</summary>
    public class TextTests
    {
        /// <summary>The glyph quads the text draws (x, y pairs, four corners a glyph), laid out for the next frame.</summary>
        private static short[] Drawn(OGLText text)
        {
            // PreLoad runs first so that the array read next reflects the text, clip and line mode
            // just set.
            text.PreLoad();
            // Each glyph takes eight shorts (four corners, an x and a y each), so Length / 8
            // counts the glyphs drawn.
            return (short[])Ui.Get(text, "vertexPtr");
        }

        /// <summary>The largest x (first = 0) or y (first = 1) of the drawn quads.</summary>
        private static int Max(short[] corners, int first)
        {
            int max = 0;
            // Stepping by 2 from first visits only the x values (first 0) or only the y values
            // (first 1). For example, {3, 10, 7, 12} gives 7 for x and 12 for y. Because max
            // starts at 0, an empty array gives 0.
            for (int i = first; i < corners.Length; i += 2)
                max = Math.Max(max, corners[i]);
            return max;
        }

        [Fact]
        public void AFontOfFewGlyphsKeepsItsLastRowInItsTexture()
        {
            ControlTests.Start();
            OGLFont font = Ui.Do(() => new OGLFont(new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular), "ab"));
            // x, y, width a glyph: every glyph's cell lies inside the texture
            short[] glyphs = font.TextureArrayPointer;
            // The atlas array holds triples (x, y, width), so starting at index 1 and stepping by
            // 3 visits each glyph's y. A cell's bottom is y plus CharHeight, and it must not pass
            // the texture height. With only two glyphs the texture is small, so a cut-off last row
            // shows here.
            for (int i = 1; i < glyphs.Length; i += 3)
                Assert.True(glyphs[i] + font.CharHeight <= font.TextureSize.Height, "glyph row at " + glyphs[i] + ", height " + font.CharHeight + ", texture " + font.TextureSize);
        }

        [Fact]
        public void HintModesReachGlAsTheirOwnCodes()
        {
            ControlTests.Start();
            // HintTarget is cast to ParameterName so that the GL integer query reads the current
            // perspective hint. The codes 0x1101 and 0x1102 are GL's FASTEST and NICEST.
            ParameterName perspectiveHint = (ParameterName)HintTarget.PerspectiveCorrection;
            Device device = Ui.Do(() => ViewArea.Current.Device);
            // GL_DONT_CARE, as the renderer sets it up
            Assert.Equal(0x1100, Ui.Do(() => gl.GetIntegerValue(perspectiveHint)));
            Ui.Do(() => device.SetHint(HintTarget.PerspectiveCorrection, HintMode.Fastest));
            Assert.Equal(0x1101, Ui.Do(() => gl.GetIntegerValue(perspectiveHint)));
            Ui.Do(() => device.SetHint(HintTarget.PerspectiveCorrection, HintMode.Nicest));
            Assert.Equal(0x1102, Ui.Do(() => gl.GetIntegerValue(perspectiveHint)));
            Ui.Do(() => device.SetHint(HintTarget.PerspectiveCorrection, HintMode.DontCare));
        }

        [Fact]
        public void LighteningSwitchesLighting()
        {
            ControlTests.Start();
            Capabilities capabilities = Ui.Do(() => ViewArea.Current.Device.Capabilities);
            // The finally switches lighting off even when an assert fails, so later tests on the
            // same GL context don't find it on.
            try
            {
                Ui.Do(() => capabilities.Lightening = true);
                Assert.Equal(1, Ui.Do(() => (int)gl.IsEnabled(Capability.Lightening)));
                Assert.False(Ui.Do(() => capabilities.ColorLogicOp));
                Assert.True(Ui.Do(() => capabilities.Lightening));
            }
            finally
            {
                Ui.Do(() => capabilities.Lightening = false);
            }
            Assert.Equal(0, Ui.Do(() => (int)gl.IsEnabled(Capability.Lightening)));
        }

        [Fact]
        public void ALabelGivenANewScaleDrawsAndMeasuresAtIt()
        {
            ControlTests.Start();
            Label label = null;
            Panel panel = null;
            Ui.Do(() =>
            {
                panel = new Panel { Bounds = new Rectangle(0, 0, 480, 640), Color = Color.Black };
                label = new Label { Text = "Scale", Bounds = new Rectangle(20, 20, 440, 100), LineAlignment = Alignment.Near, TextColor = Color.White };
                panel.Controls.Add(label);
            });
            Window window = ControlTests.Host(panel);
            try
            {
                Size before = Ui.Do(() => label.TextSize);
                int drawnBefore = RightmostLight();
                Ui.Do(() => label.ScaleFactor = 2f);
                Ui.Wait(500);
                Size after = Ui.Do(() => label.TextSize);
                Assert.Equal(new Size(before.Width * 2, before.Height * 2), after);
                int drawnAfter = RightmostLight();
                // Extents count from the label's left edge at x 20, and the drawn width must grow
                // by more than half. For example, text reaching x 120 (100 wide) must then reach
                // past x 170.
                Assert.True(drawnAfter - 20 > (drawnBefore - 20) * 3 / 2, "drawn to x " + drawnBefore + ", then to " + drawnAfter);
            }
            finally
            {
                ControlTests.Close(window);
            }
        }

        /// <summary>The rightmost light pixel in the label's area on the screen.</summary>
        private static int RightmostLight()
        {
            using (Bitmap shot = Ui.Screenshot())
            {
                // Scans columns from the form's right edge leftwards over the label's rows 20 to
                // 119 and returns the first column with a pixel brighter than 0.6. White text
                // stands out from the black panel; 0 means nothing light was found.
                for (int x = 479; x >= 20; x--)
                    for (int y = 20; y < 120; y++)
                        if (shot.GetPixel(x, y).GetBrightness() > 0.6f)
                            return x;
            }
            return 0;
        }

        [Fact]
        public void WordWrapWithoutAClipKeepsALineWholeAndDrawsNoNewline()
        {
            ControlTests.Start();
            Ui.Do(() =>
            {
                OGLText text = new OGLText(OGLFont.Regular) { LineMode = LineMode.WordWrap, Text = "one two three" };
                Assert.Equal(OGLFont.Regular.CharHeight, text.TextSize.Height);
                text.Text = "ab\ncd";
                // "ab\ncd" has five characters but draws four quads, because the newline starts a
                // second line and gets no quad of its own.
                Assert.Equal(4, Drawn(text).Length / 8);
                Assert.Equal(2 * OGLFont.Regular.CharHeight, text.TextSize.Height);
            });
        }

        [Fact]
        public void ScaledWrappedAndMultiLineTextStaysInsideItsClip()
        {
            ControlTests.Start();
            Ui.Do(() =>
            {
                int lineHeight = 2 * OGLFont.Regular.CharHeight;
                // The clip holds two and a half lines: with a CharHeight of 20, lineHeight is 40
                // and the clip is 100 high, so a third line would only half fit.
                Size clip = new Size(200, 2 * lineHeight + lineHeight / 2);
                OGLText text = new OGLText(OGLFont.Regular) { ScaleFactor = 2f, ClipSize = clip };
                foreach (LineMode mode in new[] { LineMode.WordWrap, LineMode.MultiLine })
                {
                    text.LineMode = mode;
                    text.Text = mode == LineMode.WordWrap ? "word word word word word word word word word word" : "one\ntwo\nthree\nfour\nfive";
                    short[] drawn = Drawn(text);
                    Assert.True(drawn.Length > 0, mode + ": nothing drawn");
                    Assert.True(Max(drawn, 0) <= clip.Width, mode + ": drawn to x " + Max(drawn, 0));
                    // The lowest y drawn is exactly two lines down. The third line is left out
                    // rather than drawn cut at the clip's bottom.
                    Assert.Equal(2 * lineHeight, Max(drawn, 1));
                }
            });
        }

        [Fact]
        public void CharacterSpaceCountsWhereSingleLineTextIsCutAndMeasured()
        {
            ControlTests.Start();
            Ui.Do(() =>
            {
                // Four extra pixels per glyph make 26 letters far wider than the 120-pixel clip,
                // so both single-line modes have to cut the text.
                OGLText text = new OGLText(OGLFont.Regular) { CharacterSpace = 4, ClipSize = new Size(120, 40), Text = "abcdefghijklmnopqrstuvwxyz" };
                foreach (LineMode mode in new[] { LineMode.SingleLine, LineMode.SingleLineEndElipsis })
                {
                    text.LineMode = mode;
                    int right = Max(Drawn(text), 0);
                    Assert.True(right <= 120, mode + ": drawn to x " + right);
                    // The measured width must cover the drawn extent, so the spacing is counted
                    // when measuring as well as when cutting.
                    Assert.True(text.TextSize.Width >= right, mode + ": measured " + text.TextSize.Width + ", drawn to x " + right);
                }
            });
        }
    }
}
