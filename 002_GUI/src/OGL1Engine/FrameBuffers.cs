/*
 * Buffer binding targets and usage hints, with values matching OpenGL ES constants.
 */
namespace Renderer.OGL1Engine
{
    public enum BufferTarget : uint
    {
        ArrayBuffer = 0x8892,
        ElementArrayBuffer = 0x8893
    }
    public enum BufferUsage : uint
    {
        StaticDraw = 0x88E4,
        DynamicDraw = 0x88E8
    }
}
