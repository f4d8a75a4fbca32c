/*
 * Color helpers covering channel blending and interpolation, four-color gradient sets built from
 * one base color, and alpha replacement with or without swapping red and blue.
 */
using System;
using System.Drawing;

namespace Renderer.Utils
{
    public static class ColorUtil
    {
        /// <summary>
        /// alpha runs from 0 to 255: 0 gives backColor and 255 gives blendColor; the result is
        /// always fully opaque.
        /// </summary>
        public static Color AlphaBlendColor(Color backColor, Color blendColor, int alpha)
        {

            int red = Blend(blendColor.R, backColor.R, alpha);
            int green = Blend(blendColor.G, backColor.G, alpha);
            int blue = Blend(blendColor.B, backColor.B, alpha);
            return Color.FromArgb(red, green, blue);
        }


        static int Blend(int value1, int value2, int alpha)
        {
            
            // Integer weighting toward value1: value1 255, value2 100 and alpha 160 give 155 * 160
            // / 255 = 97, plus 100 = 197.
            return (((value1 - value2) * alpha) / 255) + value2;

        }

        public static Color[] CreatePlasticColors(Color color)
        {
            // Four stops go from two lightened tints through the base color to one darkened tint.
            return new Color[] {
                // Light
                AlphaBlendColor(color,Color.White ,160),
                AlphaBlendColor(color,Color.White ,60),
                color,
                // Dark
                AlphaBlendColor(color,Color.Black,54)
            };
        }



        public static Color[] CreateChromeColors(Color color)
        {
            return new Color[] {
                AlphaBlendColor(color,Color.White ,140),
                AlphaBlendColor(color,Color.White ,32),
                color,
                AlphaBlendColor(color,Color.Black,140)
            };
        }
        public static Color[] CreateFlatChromeColors(Color color)
        {
            return new Color[] {
                AlphaBlendColor(color,Color.White ,140),
                AlphaBlendColor(color,Color.White ,40),
                color,
                AlphaBlendColor(color,Color.Black,64)
            };
        }
        public static Color[] CreateGradientColor(Color color)
        {
            return new Color[] {
                AlphaBlendColor(color, Color.White, 120),
                color,
                color,
                AlphaBlendColor(color, Color.Black, 20)
            };
        }

        public static Color AlphaColor(this Color c, int alpha)
        {
            UInt32 a = (UInt32)alpha;
            // Only the low 8 bits of alpha survive the shift into the top byte; the RGB bits are
            // kept.
            a <<= 24;
            int color = (int)a;
            int newcolor = (c.ToArgb() & 0xFFFFFF) | color;

            return Color.FromArgb(newcolor);
        }

        public static Color AlphaSwapBRColor(this Color c, int alpha)
        {
            UInt32 a = (UInt32)alpha;
            a <<= 24;
            int color = (int)a;
            // Red goes to the lowest byte and blue to the third, so red and blue trade places in
            // the returned Color.
            int newcolor = (c.R | (c.G << 8) | (c.B << 16)) | color;

            return Color.FromArgb(newcolor);
        }

        public static Color[] SingleColor(Color color) { return new Color[] { color }; }

        /// <summary>
        /// proportion is out of 256: 0 gives color and 256 gives color2, and 128 takes a red of 0
        /// and 200 to 100; alpha is interpolated too.
        /// </summary>
        public static Color InterpolateColor(Color color, Color color2, int proportion)
        {
            uint r = (uint)InterpolateValue(color.R, color2.R, proportion);
            uint g = (uint)InterpolateValue(color.G, color2.G, proportion);
            uint b = (uint)InterpolateValue(color.B, color2.B, proportion);
            uint a = (uint)InterpolateValue(color.A, color2.A, proportion);

            int result = (int)(((r << 16) | (g << 8) | b | (a << 24)) & 0xFFFFFFFF);


            return Color.FromArgb(result);
        }



        private static int InterpolateValue(byte a, byte b, int proportion)
        {
            
            // Integer division truncates toward zero, so a falling channel rounds toward a: 200 to
            // 0 at proportion 100 gives 200 - 78 = 122.
            return a + (((b - a) * proportion) / 256);
        }
    }
}
