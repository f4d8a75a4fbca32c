using System;
using System.Collections.Generic;
using System.Xml;
using Renderer.Controls;

namespace Renderer.Controls.Base
{
    /// <summary>
    /// This is a base class for toolbar skin.
    /// it defines the common things shared by all toolbars skin
    /// </summary>
    public class ToolbarBaseSkin : UniversalSkin, IXMLLoadedSkin
    {
        // A reference to the default button skin
        public ButtonBaseSkin ButtonSkin;
        // A reference to keep the skin of the keyboard button
        public ButtonBaseSkin KeyboardButton;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ToolbarBaseSkin()
        {
            ButtonSkin = new ButtonBaseSkin();
            KeyboardButton = new ButtonBaseSkin();
        }

        /// <summary>
        /// This will load the toolbar skin from XML file.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="ImagesPath"></param>
        /// <returns></returns>
        public override bool LoadFromXML(System.Xml.XmlReader reader, string ImagesPath)
        {
            // Call the base to load the basic skin
            base.LoadFromXML(reader, ImagesPath);

            // The base load may leave the reader on an attribute, so it is moved back to the
            // element before checking whether the element is empty.
            reader.MoveToElement();
            if (reader.IsEmptyElement)
                return true; // No more chidlren so just return
            // Any end tag met at this level stops the loop. An element with another name is not
            // skipped as a whole, so its own end tag also stops reading.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Reset the container
                    if (reader.Name.ToLower() == "button")
                    {
                        // The button skin uses this skin's container, and the shared values are
                        // copied before its own XML is read, so the button's attributes override
                        // the inherited ones. Names are matched ignoring case.
                        ButtonSkin.Container = this.Container;
                        // Take a copy of each skin from the base (i.e backcolor, fontsize, fontname ...)
                        this.CopyTo(ButtonSkin);
                        ButtonSkin.LoadFromXML(reader, ImagesPath);
                    }
                    if (reader.Name.ToLower() == "keyboardbutton")
                    {
                        KeyboardButton.Container = this.Container;
                        // Take a copy of each skin from the base (i.e backcolor, fontsize, fontname ...)
                        this.CopyTo(KeyboardButton);
                        KeyboardButton.LoadFromXML(reader, ImagesPath);
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }

            return true;
        }
    }
}
