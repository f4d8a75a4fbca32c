/*
 * Chooses tooltip placement, above or below; Above is zero and the enum default.
 */
namespace Renderer.Controls.Base
{
    public enum ToolTipPosition
    {
        Above = 0,
        Below = 1
    }
}
