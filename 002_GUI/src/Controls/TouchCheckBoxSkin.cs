/*
 * Skin data for TouchCheckBox, holding texture paths for its four states. LoadFromXML lets the
 * base skin read its part of the element, then takes the checked, unchecked, disabled and
 * disabledchecked attributes, prefixing each value with ImagesPath. The texture properties resolve
 * their path through the container on every read and return null if that lookup throws. Child
 * elements are not read here, and the method returns true regardless.
 */
namespace Renderer.Controls
{
    using System;
    using System.Xml;
    using Renderer.OGL1Engine;

    public class TouchCheckBoxSkin : UniversalSkin, IXMLLoadedSkin
    {
        internal string sChecked;
        internal string sUnchecked;
        internal string sDisabled;
        internal string sDisabledChecked;

        public OGLImage Checked
        {
            get 
            {
                // Nothing is cached here; each read asks the container again, and any exception
                // becomes null.
                try
                {
                    return fContainer.GetTexture(sChecked);
                }
                catch{}
                return null;
            }
        }
        public OGLImage Unchecked
        {
            get
            {
                try
                {
                    return fContainer.GetTexture(sUnchecked);
                }
                catch { }
                return null;
            }
        }
        public OGLImage Disabled
        {
            get
            {
                try
                {
                    return fContainer.GetTexture(sDisabled);
                }
                catch { }
                return null;
            }
        }
        public OGLImage DisabledChecked
        {
            get
            {
                try
                {
                    return fContainer.GetTexture(sDisabledChecked);
                }
                catch { }
                return null;
            }
        }
        public override bool LoadFromXML(XmlReader reader, string ImagesPath)
        {
            base.LoadFromXML(reader, ImagesPath);
            
            reader.MoveToElement();

            //attributes
            while (reader.MoveToNextAttribute())
            {
                // Names match case-insensitively, and an empty value is skipped so an earlier path
                // stays. For example, ImagesPath "skins/" and value "on.png" store "skins/on.png".
                if ((reader.Name.ToLower().CompareTo("checked") == 0) &&
                    (!string.IsNullOrEmpty(reader.Value)))
                {
                    sChecked = ImagesPath + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("unchecked") == 0) &&
                    (!string.IsNullOrEmpty(reader.Value)))
                {
                    sUnchecked = ImagesPath + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("disabled") == 0) &&
                    (!string.IsNullOrEmpty(reader.Value)))
                {
                    sDisabled = ImagesPath + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("disabledchecked") == 0) &&
                    (!string.IsNullOrEmpty(reader.Value)))
                {
                    sDisabledChecked = ImagesPath + reader.Value.ToString();
                }
            }
            //attributes

            return true;
        }
    }
}
