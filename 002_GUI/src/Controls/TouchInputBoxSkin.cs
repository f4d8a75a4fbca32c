/*
 * Holds the look of a touch input box: font, colours, background textures, plus a set of named
 * button image schemas. LoadFromXML fills these from a skin element's attributes and from its
 * "button_" child elements, keeping defaults for anything missing or unreadable. The font is built
 * lazily from the loaded font fields on first use of InputFont.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Renderer.OGL1Engine;
using System.Xml;


namespace Renderer.Controls
{
    public class TouchInputBoxSkin : UniversalSkin, IXMLLoadedSkin
    {

        /// <summary>
        /// Cache for InputFont; after the first read, later changes to the font name, size or style
        /// are not picked up.
        /// </summary>
        protected OGLFont inputFont = null;
        public FontStyle InputFontStyle;
        private string sInputBackground;
        private string sInputSelectedBackground;

        /// <summary>
        /// Keyed by the element name, lowercased, with the "button_" prefix removed.
        /// </summary>
        public Dictionary<string, ImageSchema> Buttons = new Dictionary<string,ImageSchema>();



        public Color InputBackColor = Color.PapayaWhip;
        public Color InputForeColor = Color.Black;
        public string InputFontName = "Tahoma";
        public int InputFontSize = 9;


        public OGLImage InputBackground
        {
            get
            {
                try
                {
                    // Any exception from the texture lookup is swallowed and yields null.
                    return fContainer.GetTexture(sInputBackground);
                }
                catch 
                {
                }
                return null;
            }
        }

        public OGLImage InputSelectedBackground
        {
            get
            {
                try
                {
                    OGLImage inputback = fContainer.GetTexture(sInputSelectedBackground);
                    if (inputback != null)
                        return inputback;
                    // When no focused texture is found, the plain background is used instead. If
                    // the lookup throws, the result is null and this fallback is skipped.
                    return InputBackground;
                }
                catch
                {
                }
                return null;
            }
        }

        #region IXMLLoadedSkin Members

        public override bool LoadFromXML(System.Xml.XmlReader reader, string ImagesPath)
        {
            base.LoadFromXML(reader, ImagesPath);

            reader.MoveToElement();
            while (reader.MoveToNextAttribute())
            {
                // Attribute names match case-insensitively, so "InputFontSize" and "inputfontsize"
                // are treated the same.
                if (reader.Name.ToLower().CompareTo("inputfontsize") == 0)
                {
                    try
                    {
                        // A value that is not a number, such as "abc", throws a FormatException
                        // that is caught here, so the size stays at 9.
                        InputFontSize = Convert.ToInt32(reader.Value);
                    }
                    catch 
                    {
                    }
                }
                else if (reader.Name.ToLower().CompareTo("inputfontname") == 0)
                {
                    try
                    {
                        InputFontName = reader.Value;
                    }
                    catch 
                    {
                    }
                }
                else if (reader.Name.ToLower().CompareTo("inputfontstyle") == 0)
                {
                    try
                    {
                       InputFontStyle = Converter.FontStyleFromString(reader.Value);
                    }
                    catch 
                    {
                    }
                }
                else if (reader.Name.ToLower().CompareTo("inputbackgroundcolor") == 0)
                {
                    try
                    {
                       InputBackColor = Converter.ColorFromString(reader.Value);
                    }
                    catch 
                    {
                    }
                }
                else if (reader.Name.ToLower().CompareTo("inputforegroundcolor") == 0)
                {
                    try
                    {
                       InputForeColor = Converter.ColorFromString(reader.Value);
                    }
                    catch 
                    {
                    }
                }
                else if (reader.Name.ToLower().CompareTo("inputbackground") == 0)
                {
                    // Plain string concatenation, so ImagesPath must end with its own separator.
                    // For example, "skins\" plus "box.png" gives "skins\box.png".
                    sInputBackground = ImagesPath + reader.Value;
                }
                else if (reader.Name.ToLower().CompareTo("focusinputbackground") == 0)
                {
                    sInputSelectedBackground = ImagesPath + reader.Value;
                }
            }


            reader.MoveToElement();
            // An empty element has no children, so returning here avoids reading on into the
            // elements that follow it.
            if (reader.IsEmptyElement) return true;
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name.ToLower().StartsWith("button_")))
                {
                    // Removes the seven characters of "button_"; "button_ok" becomes the key "ok".
                    string buttonName = (reader.Name.ToLower().Substring(7));
                    // Dictionary.Add throws on a repeated key, so two elements with the same
                    // button name make the load fail.
                    Buttons.Add(buttonName, new ImageSchema());
                    Buttons[buttonName].Container = this.Container;
                    Buttons[buttonName].LoadFromXML(reader, ImagesPath);
                    // Buttons left transparent take on this skin's background colour.
                    if (Buttons[buttonName].BackgroundColor == Color.Transparent)
                    {
                        Buttons[buttonName].BackgroundColor = BackgroundColor;
                    }
                }
                // Reading stops at the first end tag this loop sees.
                if (reader.NodeType == XmlNodeType.EndElement) return true;
            }
            return true;
        }

        public OGLFont InputFont
        {
            get
            {
                if (inputFont == null)
                {
                    // Built from whatever font fields are set when InputFont is first read, so
                    // LoadFromXML should run before it.
                    inputFont = Container.GetFontSprite(new Font(InputFontName, InputFontSize, InputFontStyle));
                }
                return inputFont;
            }
        }


        #endregion
    }
}
