/*
 * Skin that adds a separate value font and a set of per-button image schemas to the base skin. XML
 * loading runs the base loader first, then reads valuefontname, valuefontsize and valuefontstyle
 * attributes, case-insensitively. Any of them that is missing or fails to parse falls back to the
 * base font. Child elements named button_ plus a suffix then become schemas keyed by the
 * lowercased suffix. CopyTo passes these values to ImageValueSkin or TouchLabelValueSkin targets,
 * and ValueFont builds its font once, on first use.
 */
namespace Renderer.Controls
{
    using System;
    using System.Drawing;
    using System.Xml;
    using Renderer.OGL1Engine;
    using System.Collections.Generic;

    public class TouchLabelValueSkin : UniversalSkin, IXMLLoadedSkin
    {
        public string ValueFontName;
        public int ValueFontSize;
        public FontStyle ValueFontStyle;
        protected OGLFont fValueFont;
        public Dictionary<string, ImageSchema> Buttons = new Dictionary<string, ImageSchema>();
        /// <summary>
        /// Defaults copy the base font settings as they stand at construction; loading resets them
        /// again.
        /// </summary>
        public TouchLabelValueSkin()
        {
            ValueFontName = FontName;
            ValueFontSize = FontSize;
            ValueFontStyle = FontStyle;
        }
        public override bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            // These flags record which value-font attributes were read, so the others fall back to
            // the base font values the base loader may just have changed.
            bool valuefontnamestate = false;
            bool valuefontsizestate = false;
            bool valuefontstylestate = false;
            base.LoadFromXML(reader, ImagesPath);

            reader.MoveToElement();
            // Captured while on the element node, since walking the attributes moves the reader
            // off it.
            bool isEmptyElement = reader.IsEmptyElement;

            //attributes from string
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name.ToLower().CompareTo("valuefontsize") == 0)
                {
                    // An unparsable size is ignored, so the flag stays false and the size falls
                    // back to FontSize.
                    try
                    {
                        ValueFontSize = Convert.ToInt32(reader.Value);
                        valuefontsizestate = true;
                    }
                    catch { }
                }
                else if (reader.Name.ToLower().CompareTo("valuefontname") == 0)
                {
                    ValueFontName = reader.Value;
                    valuefontnamestate = true;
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

            // The loop ends at the first end-element node the reader reaches.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element &&
                    reader.Name.ToLower().StartsWith("button_"))
                {
                    // Drops the seven-character button_ prefix, so Button_Edit is stored as edit;
                    // a repeated name makes Add throw.
                    string name = reader.Name.ToLower().Substring(7);
                    Buttons.Add(name, new ImageSchema());
                    Buttons[name].Container = Container;
                    Buttons[name].LoadFromXML(reader, ImagesPath);
                    // A schema left with a transparent background takes the skin's background
                    // colour.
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
            if (!base.CopyTo(Dest))
                return false;

            #region ImageValue
            // Copies into ImageValueSkin targets: same-named button entries in the target are
            // overwritten, others are kept.
            ImageValueSkin image = Dest as ImageValueSkin;
            if (image != null)
            {
                image.ValueFontName = ValueFontName;
                image.ValueFontSize = ValueFontSize;
                image.ValueFontStyle = ValueFontStyle;
                foreach (string key in Buttons.Keys)
                    image.Buttons[key] = Buttons[key];
            }
            #endregion
            #region TouchLabelValue
            TouchLabelValueSkin label = Dest as TouchLabelValueSkin;
            if (label != null)
            {
                label.ValueFontName = ValueFontName;
                label.ValueFontSize = ValueFontSize;
                label.ValueFontStyle = ValueFontStyle;
                foreach (string key in Buttons.Keys)
                    label.Buttons[key] = Buttons[key];
            }
            #endregion

            return true;
        }
        public OGLFont ValueFont
        {
            get
            {
                // Built from the font fields on first access and cached; later changes to those
                // fields do not rebuild it.
                if (fValueFont == null)
                {
                    fValueFont = Container.GetFontSprite(new Font(ValueFontName, ValueFontSize, ValueFontStyle));
                }
                return fValueFont;
            }
        }
    }
}
