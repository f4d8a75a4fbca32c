/*
 * Skin data for ImageValue, adding to the base skin a separate font for the value text, an
 * optional fixed icon size and a set of image schemas keyed by button name. LoadFromXML lets the
 * base class read its part of the element first, then reads the value-font and icon attributes and
 * finally child elements named button_<key> into Buttons. Any value-font attribute that is absent
 * or unparsable falls back to the base font setting from the same element. The value OGLFont is
 * built from the container on first use and cached.
 */
namespace Renderer.Controls
{
    using System;
    using System.Drawing;
    using System.Xml;
    using Renderer.Visuals;
    using Renderer.OGL1Engine;
    using System.Collections.Generic;

    public class ImageValueSkin : UniversalSkin, IXMLLoadedSkin
    {
        public string ValueFontName;
        public int ValueFontSize;
        public FontStyle ValueFontStyle;
        /// <summary>
        /// IconHeight and IconWidth equal to 0 mean SetIconSize uses the image's own dimension.
        /// </summary>
        public int IconHeight;
        public int IconWidth;
        protected OGLFont fValueFont;
        public Dictionary<string, ImageSchema> Buttons = new Dictionary<string, ImageSchema>();
        public ImageValueSkin()
        {
            // These defaults are taken before any XML is read, so LoadFromXML repeats the fallback
            // after the base class has loaded its font settings.
            ValueFontName = FontName;
            ValueFontSize = FontSize;
            ValueFontStyle = FontStyle;
        }
        public override bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            // Records which value-font attributes parsed successfully, so only the missing ones
            // fall back to the base font.
            bool valuefontnamestate = false;
            bool valuefontsizestate = false;
            bool valuefontstylestate = false;
            base.LoadFromXML(reader, ImagesPath);
            
            reader.MoveToElement();
            // Read before walking the attributes. A self-closing element has no children, and the
            // method returns before trying to read any.
            bool isEmptyElement = reader.IsEmptyElement;

            //attributes from string
            while (reader.MoveToNextAttribute())
            {
                // Attribute names match case-insensitively. A value that fails to parse is
                // swallowed; for example, valuefontsize="abc" makes Convert throw, the flag stays
                // false and ValueFontSize becomes FontSize.
                if (reader.Name.ToLower().CompareTo("valuefontsize") == 0)
                {
                    try
                    {
                        ValueFontSize = Convert.ToInt32(reader.Value);
                        valuefontsizestate = true;
                    }
                    catch { }
                }
                else if (reader.Name.ToLower().CompareTo("valuefontname") == 0)
                {
                    try
                    {
                        ValueFontName = reader.Value;
                        valuefontnamestate = true;
                    }
                    catch { }
                }
                else if (reader.Name.ToLower().CompareTo("valuefontstyle") == 0)
                {
                    try
                    {
                        ValueFontStyle = Converter.FontStyleFromString(reader.Value);
                        valuefontstylestate = true;
                    }
                    catch { }
                }
                else if (reader.Name.ToLower().CompareTo("iconheight") == 0)
                {
                    try
                    {
                        IconHeight = Convert.ToInt32(reader.Value);
                    }
                    catch { }
                }
                else if (reader.Name.ToLower().CompareTo("iconwidth") == 0)
                {
                    try
                    {
                        IconWidth = Convert.ToInt32(reader.Value);
                    }
                    catch { }
                }
            }
            if (!valuefontnamestate)
                ValueFontName = FontName;
            if (!valuefontsizestate)
                ValueFontSize = FontSize;
            if (!valuefontstylestate)
                ValueFontStyle = FontStyle;
            //attributes from string

            //child elements
            if (isEmptyElement)
                return true;

            // Reads nodes until the first end-element node it meets.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element &&
                    reader.Name.ToLower().StartsWith("button_"))
                {
                    // The key is the element name after the 7-character "button_" prefix,
                    // lowercased, so Button_OK becomes "ok". A repeated key makes Dictionary.Add
                    // throw, and it is not caught here.
                    string name = reader.Name.ToLower().Substring(7);
                    Buttons.Add(name, new ImageSchema());
                    Buttons[name].Container = Container;
                    Buttons[name].LoadFromXML(reader,ImagesPath);
                    // A button schema with a transparent background inherits the skin's background
                    // color.
                    if (Buttons[name].BackgroundColor == System.Drawing.Color.Transparent)
                        Buttons[name].BackgroundColor = BackgroundColor;
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                    break;
            }
            return true;
        }
        public override bool CopyTo(UniversalSkin Dest)
        {
            // Value-font settings are copied only when the base copy succeeds and Dest is an
            // ImageValueSkin; the result otherwise follows the base copy.
            if (base.CopyTo(Dest))
            {
                ImageValueSkin dest = Dest as ImageValueSkin;
                if (dest != null)
                {
                    dest.ValueFontName = ValueFontName;
                    dest.ValueFontSize = ValueFontSize;
                    dest.ValueFontStyle = ValueFontStyle;
                }
                return true;
            }
            else
                return false;
        }
        public OGLFont ValueFont
        {
            get 
            {
                // Built once, so later changes to ValueFontName, ValueFontSize or ValueFontStyle
                // do not affect a font already obtained.
                if (fValueFont == null)
                {
                    fValueFont = Container.GetFontSprite(new Font(ValueFontName, ValueFontSize, ValueFontStyle));
                }
                return fValueFont;
            }
        }
        public void SetIconSize(ImageValue iv)
        {
            // Each dimension falls back separately to the image's source size. For example,
            // IconWidth 0 and IconHeight 24 with a 32x32 image give 32x24; with no image, zeros
            // stay 0.
            int w = IconWidth;
            int h = IconHeight;
            if(w==0 && iv.Image!=null)
                w=iv.Image.SourceImageInfo.Width;
            if(h==0 && iv.Image!=null)
                h=iv.Image.SourceImageInfo.Height;
            iv.ImageSize=new Size(w,h);
        }

    }
}
