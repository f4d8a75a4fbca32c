using Renderer.Controls;

namespace Renderer.Controls.Base
{
    public partial class ListViewBaseSkin : UniversalSkin, IXMLLoadedSkin
    {
        public ListViewBaseSkin() { }
        public void LoadFromXML(XMLSkinLoader Loader)
        {
        }
    }
}
