/*
 * Adds highlight and highlighted-text colours to the base skin for list views, read from XML
 * attributes and copied into other skins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Renderer.Controls.Base
{
    public class ListViewBaseSkin : UniversalSkin, IXMLLoadedSkin
    {
        public Color HighlightedTextColor = Color.White;
        public Color HighlightedColor = Color.Tomato;

        public override bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            base.LoadFromXML(reader, ImagesPath);
            // Returns the reader to the element so attribute scanning starts from its first
            // attribute, wherever the base load left it.
            reader.MoveToElement();
            while (reader.MoveToNextAttribute())
            {
                // Attribute names match case-insensitively. A value that fails to parse is ignored
                // and the previous colour is kept.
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
            }
            // Success is reported even when the base load or a colour parse failed.
            return true;
        }

        /// <summary>
        /// Besides ListViewBaseSkin targets, the highlight colours are also copied into an
        /// ItemBaseSkin. Any other target gets only the base copy and still returns true.
        /// </summary>
        public override bool CopyTo(UniversalSkin Dest)
        {
            if (!base.CopyTo(Dest))
                return false;

            #region Item
            ItemBaseSkin dest = Dest as ItemBaseSkin;
            if (dest != null)
            {
                dest.HighlightedColor = HighlightedColor;
                dest.HighlightedTextColor = HighlightedTextColor;
            }
            #endregion
            #region ListViewBase
            ListViewBaseSkin list = Dest as ListViewBaseSkin;
            if (list != null)
            {
                list.HighlightedColor = HighlightedColor;
                list.HighlightedTextColor = HighlightedTextColor;
            }
            #endregion

            return true;
        }
    }
}
