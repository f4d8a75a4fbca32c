/*
 * Skin type for the page header that adds nothing to its base classes.
 */
namespace Renderer.Controls
{
    public class PageHeaderSkin : UniversalSkin, IXMLLoadedSkin
    {
        public PageHeaderSkin() { }
    }
}
