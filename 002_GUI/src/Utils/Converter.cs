using System.Drawing;

namespace Renderer.Utils
{
    /// <summary>
    /// Converts skin values; the code is in <see cref="Renderer.Controls.Converter"/>.
    /// </summary>
    public static class Converter
    {
        public static Color GetDisabledFontColor(Color color)
        {
            return Renderer.Controls.Converter.GetDisabledFontColor(color);
        }
    }
}
