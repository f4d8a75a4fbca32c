/*
 * Picks the axis a rotation turns about: X, Y or Z.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Renderer
{
    public enum RotateAxis
    { 
        XAxis,
        YAxis,
        ZAxis
    }
}
