using System;
using System.Drawing;
using System.Globalization;
using Renderer.Utils;

namespace Renderer.Controls
{
    /// <summary>
    /// Converts skin values.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Reads a color: "#RRGGBB", "#AARRGGBB", "R,G,B", "A,R,G,B" or a color name.
        /// </summary>
        public static Color ColorFromString(string value)
        {
            value = value.Trim();
            if (value.StartsWith("#"))
            {
                // The text after '#' is parsed as hex. Strings up to 7 characters get an opaque
                // alpha: "#336699" gives 0xFF336699. "#AARRGGBB" keeps its own alpha.
                int argb = int.Parse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (value.Length <= 7)
                    argb |= unchecked((int)0xFF000000);
                return Color.FromArgb(argb);
            }
            string[] parts = value.Split(',');
            if (parts.Length == 3)
                return Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
            if (parts.Length == 4)
                return Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
            Color color = Color.FromName(value);
            // Color.FromName does not throw on an unknown name, so the IsKnownColor test turns it
            // into a FormatException.
            if (!color.IsKnownColor)
                throw new FormatException("Unknown color: " + value);
            return color;
        }

        /// <summary>
        /// Reads a font style: "Regular", "Bold", "Italic", "Underline", "Strikeout" or a comma separated list of them.
        /// </summary>
        public static FontStyle FontStyleFromString(string value)
        {
            // Parsing ignores case, and a comma separated list combines the styles as flags, e.g.
            // "Bold, Italic".
            return (FontStyle)Enum.Parse(typeof(FontStyle), value, true);
        }

        /// <summary>
        /// Returns the greyed color of a disabled text.
        /// </summary>
        public static Color GetDisabledFontColor(Color color)
        {
            return ColorUtil.AlphaBlendColor(color, Color.Gray, 160);
        }
    }
}
