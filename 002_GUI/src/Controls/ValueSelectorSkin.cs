/*
 * Supplies the value selector's skin font. The font is built on first read from the container's
 * numeric font sprite for the skin's font name, size and style, then cached in fFont for later
 * reads.
 */
using System.Drawing;

using Renderer.Visuals;
using Renderer.OGL1Engine;
using Renderer.Utils;

namespace Renderer.Controls
    {
    /// <summary>
    /// Describes ValueSelectorSkin.
    /// </summary>
    public class ValueSelectorSkin : UniversalSkin, IXMLLoadedSkin
        {
        public override OGLFont Font
            {
            get
                {
                if (fFont == null)
                    {
                    fFont = Container.GetNumericFontSprite(new Font(FontName, FontSize, FontStyle));
                    }
                return fFont;
                }
            }

        public ValueSelectorSkin()
            {
            }
        }
    }
