using Renderer.Controls;

namespace Renderer.Controls.Base
{
    public class ListViewBaseSkin : UniversalSkin, IXMLLoadedSkin
    {
        public ListViewBaseSkin() { }
        public void LoadFromXML(XMLSkinLoader Loader)
        {
        }
    }
}
