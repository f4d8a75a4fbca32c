/*
 * Visual style choice; Default is an alias of Plastic, value zero.
 */
namespace Renderer.Visuals
{
    public enum RenderStyle
    {
        Plastic,
        Chrome,
        Default = Plastic
    }
}
