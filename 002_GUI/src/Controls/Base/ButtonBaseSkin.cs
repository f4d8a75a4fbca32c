/*
 * Extends the image skin with an optional icon path. Base image attributes are parsed first. The
 * reader is then moved back to the element and its attributes are scanned again for "icon".
 */
using System;
using Renderer.OGL1Engine;

using Renderer;



using System.Xml;

namespace Renderer.Controls.Base
{
    public class ButtonBaseSkin : ImageSchema, IXMLLoadedSkin
    {
        internal string sIcon;



        public OGLImage Icon
        {
            get
            {
                try
                {
                    // Any exception from the lookup is swallowed, and Icon is then null.
                    return fContainer.GetTexture(sIcon);
                }
                catch { }
                return null;
            }
        }

        #region IXMLLoadedSkin Members

        public override bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            base.LoadFromXML(reader, ImagesPath);

            reader.MoveToElement();

            while (reader.MoveToNextAttribute())
            {
                // ImagesPath is prefixed as is, with no separator inserted. An empty value is
                // ignored.
                if (reader.Name.CompareTo("icon") == 0 && !string.IsNullOrEmpty(reader.Value))
                    sIcon = ImagesPath + reader.Value;
            }
            return true;
        }

        #endregion
    }
}
