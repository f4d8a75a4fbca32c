/*
 * Checks ColorUtil's blend, plastic ramp and alpha helpers on fixed colours, comparing exact
 * channel values or brightness order.
 */
using System.Drawing;
using Renderer.Utils;
using Xunit;

namespace BReminder.Tests
{
    public class ColorUtilTests
    {
        [Fact]
        public void BlendMovesEachChannelTowardTheBlendColorByAlpha()
        {
            Color back = Color.FromArgb(0, 100, 200);
            // Alpha 0 gives the background unchanged and 255 gives the blend colour.
            Assert.Equal(back.ToArgb(), ColorUtil.AlphaBlendColor(back, Color.White, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), ColorUtil.AlphaBlendColor(back, Color.White, 255).ToArgb());
            Color half = ColorUtil.AlphaBlendColor(back, Color.Black, 128);
            // Blending (0, 100, 200) toward black at 128 gives exactly half of each channel: (0,
            // 50, 100).
            Assert.Equal(Color.FromArgb(0, 50, 100), half);
        }

        [Fact]
        public void PlasticColorsRunFromLightThroughTheColorToDark()
        {
            Color c = Color.FromArgb(40, 80, 160);
            Color[] colors = ColorUtil.CreatePlasticColors(c);
            Assert.Equal(4, colors.Length);
            // Index 2 is the colour itself. Indexes 0 and 1 are lighter, with 0 the lightest, and
            // index 3 is darker.
            Assert.Equal(c, colors[2]);
            Assert.True(colors[0].GetBrightness() > colors[1].GetBrightness());
            Assert.True(colors[1].GetBrightness() > colors[2].GetBrightness());
            Assert.True(colors[3].GetBrightness() < colors[2].GetBrightness());
        }

        [Fact]
        public void AlphaColorKeepsTheRgbAndSetsTheAlpha()
        {
            Color c = ColorUtil.AlphaColor(Color.FromArgb(255, 10, 20, 30), 64);
            // ToArgb compares only the 32-bit value: alpha 64 with the RGB kept.
            Assert.Equal(Color.FromArgb(64, 10, 20, 30).ToArgb(), c.ToArgb());
        }
    }
}
