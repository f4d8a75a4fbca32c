namespace Renderer.Controls
{
    /// <summary>
    /// Reader of a skin XML file, as the older skin API hands it to the skins
    /// (<see cref="Renderer.Controls.Base.ListViewBaseSkin.LoadFromXML(XMLSkinLoader)"/>)
    /// </summary>
    public class XMLSkinLoader
    {
    }
}
