/*
 * Holds one process-wide RenderContext in a static field that any code can read or replace.
 */
namespace SharedState
{
    using ControlHooks;

    public static class SharedRenderState
    {
        public static ControlHooks.RenderContext Context;
    }
}
