/*
 * Identifies a transformation kind; Unknown is zero and the default value.
 */
namespace Renderer.Enums
{
    public enum TransformationId
    {
        Unknown = 0,
        Rotate = 1,
        Translate = 2,
        Scale = 3,
        Transparent = 4,
        Zoom = 5
    }
}
