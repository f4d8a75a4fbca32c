/*
 * Skin for list items that adds highlight, highlighted-text and border-line colours, loaded from
 * XML attributes and copyable to another ItemBaseSkin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;



namespace Renderer.Controls
{
    public class ItemBaseSkin : UniversalSkin, IXMLLoadedSkin
    {
        public Color HighlightedTextColor = Color.White;
        public Color HighlightedColor = Color.Blue;
        public Color ItemBorderLineColor = SystemColors.InactiveBorder;
        public override bool LoadFromXML(System.Xml.XmlReader reader, string ImagesPath)
        {
            base.LoadFromXML(reader, ImagesPath);
            reader.MoveToElement();
            // Attribute names match case-insensitively; an unparseable value keeps the previous
            // colour.
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name.ToLower().CompareTo("highlightedcolor") == 0)
                {
                    try
                    {
                        HighlightedColor = Converter.ColorFromString(reader.Value);
                    }
                    catch { }
                }
                else if (reader.Name.ToLower().CompareTo("highlightedtextcolor") == 0)
                {
                    try
                    {
                        HighlightedTextColor = Converter.ColorFromString(reader.Value);
                    }
                    catch { }
                }
                else if(reader.Name.ToLower().CompareTo("itemborderlinecolor") == 0)
                {
                    try
                    {
                        ItemBorderLineColor = Converter.ColorFromString(reader.Value);
                    }
                    catch { }
                }
            }
            // True is returned whether or not the base load or any parse succeeded.
            return true;
        }

        public override bool CopyTo(UniversalSkin Dest)
        {
            // The base copy runs first. A target that is not an ItemBaseSkin then returns false,
            // although its base fields were already copied.
            if (!base.CopyTo(Dest))
                return false;

            ItemBaseSkin dest = Dest as ItemBaseSkin;
            if (dest == null)
                return false;

            dest.HighlightedColor = HighlightedColor;
            dest.HighlightedTextColor = HighlightedTextColor;
            dest.ItemBorderLineColor = ItemBorderLineColor;

            return true;
        }
    }
}
