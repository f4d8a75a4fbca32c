using System;
using System.Drawing;
using System.Xml;

namespace Renderer.Controls.Base
{
    /// <summary>
    /// Skin of a form (window or dialog): its background, its header, its labels, its buttons and its toolbar
    /// </summary>
    public class FormBaseSkin : UniversalSkin, IXMLLoadedSkin
    {
        // Skin of the caption of the form
        public TouchLabelValueSkin HeaderSkin;
        // Skin of the text labels of the form
        public ListViewBaseSkin LabelSkin;
        // Skin of the buttons of the form
        public ButtonBaseSkin ButtonSkin;
        // Skin of the bottom toolbar of the form
        public ToolbarBaseSkin MainMenuToolbarSkin;
        // Color of the area around a modal form
        public Color FogColor = Color.Black;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormBaseSkin()
        {
            HeaderSkin = new TouchLabelValueSkin();
            LabelSkin = new ListViewBaseSkin();
            ButtonSkin = new ButtonBaseSkin();
            MainMenuToolbarSkin = new ToolbarBaseSkin();
        }

        /// <summary>
        /// This will load the form skin from XML file.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="ImagesPath"></param>
        /// <returns></returns>
        public override bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            // The base class reads its own attributes first. MoveToElement brings the reader back
            // to the element so the attributes can be walked again for fogcolor.
            base.LoadFromXML(reader, ImagesPath);

            reader.MoveToElement();
            // Read while on the element node, because XmlReader reports IsEmptyElement as false on
            // an attribute node.
            bool isEmptyElement = reader.IsEmptyElement;
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name.ToLower().CompareTo("fogcolor") == 0)
                {
                    try
                    {
                        // An unparsable fogcolor is ignored and the previous value, Black by
                        // default, is kept.
                        FogColor = Converter.ColorFromString(reader.Value);
                    }
                    catch { }
                }
            }

            // An empty element has no children and no end tag, so reading further would consume
            // the parent's content.
            if (isEmptyElement)
                return true;
            // The loop stops at the first EndElement it meets. Each part loader must therefore
            // consume its own element through its end tag. Unknown child elements are skipped.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    UniversalSkin part = null;
                    switch (reader.Name.ToLower())
                    {
                        case "header":
                            part = HeaderSkin;
                            break;
                        case "label":
                            part = LabelSkin;
                            break;
                        case "button":
                            part = ButtonSkin;
                            break;
                        case "toolbar":
                            part = MainMenuToolbarSkin;
                            break;
                    }
                    if (part != null)
                    {
                        // Take a copy of each skin from the form (i.e backcolor, fontsize, fontname ...)
                        this.CopyTo(part);
                        // The form's values are copied before the part loads its own XML, so the
                        // part's attributes override the inherited ones.
                        part.Container = this.Container;
                        part.LoadFromXML(reader, ImagesPath);
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                    break;
            }
            return true;
        }
    }
}
