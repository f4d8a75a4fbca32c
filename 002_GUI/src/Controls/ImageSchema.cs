/*
 * Keeps texture paths for the normal, focused and disabled looks, read from XML attributes. The
 * textures are resolved through fContainer each time a property is read. Focused and disabled fall
 * back to the normal image when their own lookup returns null. An exception from a lookup yields
 * null instead of the fallback.
 */
using System;
using Renderer.OGL1Engine;

using Renderer;


using System.Xml;


namespace Renderer.Controls
{
    //This class supports both image and enabled,
    //for back compatibility.
    public class ImageSchema : UniversalSkin, IXMLLoadedSkin
    {
        /// <summary>
        /// Each path is ImagesPath joined with the attribute value. It stays null when its
        /// attribute is missing or empty.
        /// </summary>
        internal string sFocusedBitmap;
        internal string sNormalBitmap;
        internal string sDisabledBitmap;


        public OGLImage FocusedBitmap
        {
            get
            {
                try
                {
                    OGLImage tmpImage = fContainer.GetTexture(sFocusedBitmap);
                    // A null result falls back to NormalBitmap, which can itself be null.
                    if (tmpImage != null)
                        return tmpImage;
                    else
                        return this.NormalBitmap;
                }
                catch
                {
                    // If the focused lookup throws, the result is null and the normal image is not
                    // tried.
                    return null;
                }
            }

        }
        public OGLImage NormalBitmap
        {
            get
            {
                try
                {
                    return fContainer.GetTexture(sNormalBitmap);
                }
                catch
                {
                    return null;
                }
            }
        }
        public OGLImage DisabledBitmap
        {
            get
            {
                try
                {
                    OGLImage tmpImage = fContainer.GetTexture(sDisabledBitmap);
                    if (tmpImage != null)
                        return tmpImage;
                    else
                        return this.NormalBitmap;
                }
                catch
                {
                    return null;
                }
            }
        }

        #region IXMLLoadedSkin Members

        public override bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            // The base parser may leave the reader on any attribute, so MoveToElement rewinds it
            // before this class scans the attributes itself.
            base.LoadFromXML(reader, ImagesPath);

            reader.MoveToElement();

            while (reader.MoveToNextAttribute())
            {
                // "image" and "enabled" both set the normal path. When both appear, the later
                // attribute wins, for example image="a.png" enabled="b.png" gives ImagesPath +
                // "b.png".
                if (reader.Name.CompareTo("image")==0 && !string.IsNullOrEmpty(reader.Value))
                    sNormalBitmap = ImagesPath + reader.Value;
                else if (reader.Name.CompareTo("enabled") == 0 && !string.IsNullOrEmpty(reader.Value))
                    sNormalBitmap = ImagesPath + reader.Value;
                else if (reader.Name.CompareTo("focusedimage") == 0 && !string.IsNullOrEmpty(reader.Value))
                    sFocusedBitmap = ImagesPath + reader.Value;
                else if (reader.Name.CompareTo("disabledimage") == 0 && !string.IsNullOrEmpty(reader.Value))
                    sDisabledBitmap = ImagesPath + reader.Value;
            }
            return true;
        }

        #endregion
    }
}
